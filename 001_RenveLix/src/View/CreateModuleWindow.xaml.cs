using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// CreateModuleWindow.xaml 的交互逻辑. DataContext is a RenveLix.View.Dialog.CreateModuleViewModel.
    /// </summary>
    public partial class CreateModuleWindow : Window
    {
        public CreateModuleWindow()
        {
            InitializeComponent();
        }
    }
}
