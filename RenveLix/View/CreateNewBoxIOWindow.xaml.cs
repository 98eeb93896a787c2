using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// DataContext is a CreateNewBoxIOWinVM.
    /// </summary>
    public partial class CreateNewBoxIOWindow : Window
    {
        public CreateNewBoxIOWindow()
        {
            InitializeComponent();
        }
    }
}
