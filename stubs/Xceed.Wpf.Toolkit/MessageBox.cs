// Stand-in for the Xceed.Wpf.Toolkit library: Xceed.Wpf.Toolkit.MessageBox, handing on to the
// standard WPF message box.
using System.Windows;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>Shows a message box; this stand-in uses System.Windows.MessageBox.</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText)
        {
            return System.Windows.MessageBox.Show(messageText);
        }
    }
}
