using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// DataContext is a RenveLix.View.Dialog.CreateModuleViewModel.
    /// </summary>
    public partial class CreateModuleWindow : Window
    {
        public CreateModuleWindow()
        {
            InitializeComponent();
        }
    }
}
