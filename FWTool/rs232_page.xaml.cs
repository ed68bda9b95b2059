using FWTool.Models;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FWTool
{
    /// <summary>
    /// rs232_page.xaml 的互動邏輯
    /// </summary>
    public partial class rs232_page : Page
    {
        public MainWindow ParentWindow { get; set; }

        public rs232_page()
        {
            InitializeComponent();
        }

        //每次顯示時重新讀取序列埠,選最後一個
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            List<RS232> portList = new List<RS232>();
            foreach (var item in SerialPort.GetPortNames().Distinct())
            {
                portList.Add(new RS232 { connectPort = item });
            }
            RS232PortList.ItemsSource = portList;
            RS232PortList.SelectedIndex = portList.Count - 1;
        }

        private void RS232PortList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RS232 port = RS232PortList.SelectedItem as RS232;
            if (port != null && ParentWindow != null)
            {
                ParentWindow.comPort = port.connectPort;
            }
        }
    }
}
