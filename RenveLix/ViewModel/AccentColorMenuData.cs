/*
 * One accent colour entry of a menu; its command switches the whole application's MahApps accent
 * to the one named by Name.
 */
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro;

namespace RenveLix.ViewModel
{
    /// <summary>
    /// 主题色选项
    /// </summary>
    public class AccentColorMenuData
    {
        public AccentColorMenuData()
        {
            ChangeAccentCommand = new RelayCommand(ChangeAccent);
        }

        public string Name { get; set; }

        public Brush ColorBrush { get; set; }

        public RelayCommand ChangeAccentCommand { get; }

        private void ChangeAccent()
        {
            // Name must match an accent name known to ThemeManager.
            ThemeManager.ChangeAppStyle(Application.Current, ThemeManager.GetAccent(Name));
        }
    }
}
