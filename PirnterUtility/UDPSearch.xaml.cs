using System.Windows;
using PirnterUtility.Models;
using PirnterUtility.Tool;

namespace PirnterUtility
{
    public partial class UDPSearch : Window
    {
        /// <summary>
        /// Lists the ARP table hosts whose MAC begins with the one set in WifiSearch (every host
        /// while none is set).
        /// </summary>
        public UDPSearch()
        {
            InitializeComponent();
            HostList.ItemsSource = ArpTable.GetHosts(WifiSearch.MacPrefix);
        }

        private void SearchBtn_Click(object sender, RoutedEventArgs e)
        {
            HostList.ItemsSource = ArpTable.GetHosts(WifiSearch.MacPrefix);
        }

        /// <summary>
        /// Keeps the chosen host as the Ethernet device that the main window lists
        /// (getEthernetInfo), and closes. The port is kept as text, as EthernetPort is; the main
        /// window parses it when it connects, so it must be a number here.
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
            Application.Current.Properties["Device"] = new Device { DeviceType = "ethernet", EthernetIP = host.IP, EthernetPort = PortTxt.Text, EthernetMac = host.MAC };
            Close();
        }
    }
}
