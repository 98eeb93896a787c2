using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// CreateNewBoxIOWindow.xaml 的交互逻辑. DataContext is a CreateNewBoxIOWinVM.
    /// </summary>
    public partial class CreateNewBoxIOWindow : Window
    {
        public CreateNewBoxIOWindow()
        {
            InitializeComponent();
        }
    }
}
