/*
 * Code-behind of the properties window; it only loads the XAML.
 */
using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// PropertiesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PropertiesWindow : Window
    {
        public PropertiesWindow()
        {
            InitializeComponent();
        }
    }
}
