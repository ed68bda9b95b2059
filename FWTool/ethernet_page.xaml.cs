using FWTool.Models;
using PirnterUtility.Tool;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FWTool
{
    /// <summary>
    /// ethernet_page.xaml 的互動邏輯
    /// </summary>
    public partial class ethernet_page : Page
    {
        public MainWindow ParentWindow { get; set; }

        public ethernet_page()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the ARP hosts whose MAC begins with MainWindow.MacArray (set by F9), all hosts
        /// while it is null, and hands the IP and port boxes to the main window.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            string macPrefix = null;
            if (MainWindow.MacArray != null)
            {
                macPrefix = BitConverter.ToString(MainWindow.MacArray).Replace('-', ':');   //{0x00,0x1B,0x82} => "00:1B:82"
            }

            List<Ethernet> ethList = new List<Ethernet>();
            foreach (var host in ArpTable.GetHosts(macPrefix))
            {
                ethList.Add(new Ethernet { IP = host.IP, MAC = host.MAC, Port = 9100 });
            }
            EthernetList.ItemsSource = ethList;

            setEthernet();
        }

        private void EthernetList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Ethernet eth = EthernetList.SelectedItem as Ethernet;
            if (eth != null)
            {
                IPTxt.Text = eth.IP;
                PortTxt.Text = eth.Port.ToString();
            }
        }

        private void EthernetTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            setEthernet();
        }

        //空白IP為null,無效的port為0,MainWindow會提示未設定
        private void setEthernet()
        {
            if (ParentWindow == null)
            {
                return;
            }
            int port;
            int.TryParse(PortTxt.Text, out port);
            ParentWindow.EthIP = IPTxt.Text == "" ? null : IPTxt.Text;
            ParentWindow.EthPort = port;
        }
    }
}
