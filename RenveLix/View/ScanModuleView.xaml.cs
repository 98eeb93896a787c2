/*
 * Fills the window's local-IP combo box with this machine's IPv4 addresses, gathered once when the
 * window is built. Addresses come from the network adapters that are up, and the host name's DNS
 * lookup is used only when none of them has one. Both paths drop duplicates.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// ScanModuleView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanModuleView : Window
    {
        public ScanModuleView()
        {
            InitializeComponent();
            // The list is read only here, so adapters that come up later appear only in a newly
            // built window.
            CboxLocalIP.ItemsSource = GetLocalIPv4Addresses();
        }

        /// <summary>
        /// The IPv4 addresses of the adapters that are up; the host name lookup is used when no
        /// adapter reports one.
        /// </summary>
        private static string[] GetLocalIPv4Addresses()
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.ToString())
                .Distinct()
                .ToArray();
            if (addresses.Length == 0)
            {
                addresses = Dns.GetHostAddresses(Dns.GetHostName())
                    .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                    .Select(a => a.ToString())
                    .Distinct()
                    .ToArray();
            }
            // Empty when neither source yields an IPv4 address, and the combo box then has no
            // items.
            return addresses;
        }
    }
}
