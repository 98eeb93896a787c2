using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// CreateNewProjectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CreateNewProjectWindow : Window
    {
        public CreateNewProjectWindow()
        {
            InitializeComponent();
            // The name box takes the keyboard as soon as the dialog opens.
            Loaded += (s, e) => TboxProjectName.Focus();
        }
    }
}
