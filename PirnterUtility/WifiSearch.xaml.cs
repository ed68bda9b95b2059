using System.Windows;
using PirnterUtility.Models;
using PirnterUtility.Tool;

namespace PirnterUtility
{
    public partial class WifiSearch : Window
    {
        /// <summary>
        /// The first three octets of the printer MAC, in hex, set by SetMacAddr. While they are
        /// null every host of the ARP table is listed. UDPSearch filters with them too.
        /// </summary>
        public static string Mac1;
        public static string Mac2;
        public static string Mac3;

        /// <summary>
        /// "Mac1:Mac2:Mac3", for example "00:1B:82", or null while no MAC is set.
        /// </summary>
        internal static string MacPrefix
        {
            get { return Mac1 == null ? null : Mac1 + ":" + Mac2 + ":" + Mac3; }
        }

        public WifiSearch()
        {
            InitializeComponent();
            HostList.ItemsSource = ArpTable.GetHosts(MacPrefix);
        }

        /// <summary>
        /// Reads the ARP table again. The ping sweep of the main window keeps adding hosts to it
        /// after the window opened.
        /// </summary>
        private void SearchBtn_Click(object sender, RoutedEventArgs e)
        {
            HostList.ItemsSource = ArpTable.GetHosts(MacPrefix);
        }

        /// <summary>
        /// SetMacAddr gets this window's language and the list is read again with its MAC.
        /// </summary>
        private void SetMacBtn_Click(object sender, RoutedEventArgs e)
        {
            PrinterUtility.SetMacAddr setMac = new PrinterUtility.SetMacAddr();
            setMac.Owner = this;
            foreach (ResourceDictionary dict in Resources.MergedDictionaries)
                setMac.Resources.MergedDictionaries.Add(dict);
            setMac.ShowDialog();
            HostList.ItemsSource = ArpTable.GetHosts(MacPrefix);
        }

        /// <summary>
        /// Keeps the chosen host as the Wi-Fi device that the main window lists (getWifiInfo), and
        /// closes. Nothing chosen or a port that is not a number shows a message and keeps the
        /// window open.
        /// </summary>
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            ArpTable.Host host = HostList.SelectedItem as ArpTable.Host;
            int port;
            if (host == null)
            {
                MessageBox.Show(this.FindResource("HostNotSelected") as string);
                return;
            }
            if (!int.TryParse(PortTxt.Text, out port))
            {
                MessageBox.Show(this.FindResource("ErrorFormat") as string);
                return;
            }
            Application.Current.Properties["Device"] = new Device { DeviceType = "wifi", WIFIIP = host.IP, WIFIPort = port };
            Close();
        }
    }
}
