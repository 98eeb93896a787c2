using System;
using System.Windows;

namespace RenveLix.Common
{
    /// <summary>
    /// Attached property that closes a window from its view model: bind it to the view model's
    /// DialogResult and the window closes with that result once the value changes.
    /// </summary>
    public static class DialogCloser
    {
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached(
                "DialogResult",
                typeof(bool?),
                typeof(DialogCloser),
                new PropertyMetadata(null, DialogResultChanged));

        private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window)
            {
                try
                {
                    // Only a window shown with ShowDialog accepts a DialogResult; setting it also
                    // closes the window.
                    window.DialogResult = e.NewValue as bool?;
                }
                catch (InvalidOperationException)
                {
                    // Shown with Show: there is no dialog result to report, so just close.
                    window.Close();
                }
            }
        }

        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }

        public static bool? GetDialogResult(Window target)
        {
            return (bool?)target.GetValue(DialogResultProperty);
        }
    }
}
