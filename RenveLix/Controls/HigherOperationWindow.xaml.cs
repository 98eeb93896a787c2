using System.Windows;

namespace RenveLix.Controls
{
    /// <summary>
    /// Asks for a password; the caller reads Password after ShowDialog returns true.
    /// </summary>
    public partial class HigherOperationWindow : Window
    {
        public HigherOperationWindow()
        {
            InitializeComponent();
            Loaded += (s, e) => PboxPassword.Focus();
        }

        public string Password
        {
            get { return PboxPassword.Password; }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
