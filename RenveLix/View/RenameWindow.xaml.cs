/*
 * Rename dialog that, once loaded, focuses the name box and selects its text so typing replaces
 * the old name.
 */
using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// RenameWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RenameWindow : Window
    {
        public RenameWindow()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                TboxNewName.Focus();
                TboxNewName.SelectAll();
            };
        }
    }
}
