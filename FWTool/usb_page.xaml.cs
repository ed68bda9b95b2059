using FWTool.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FWTool
{
    /// <summary>
    /// usb_page.xaml 的互動邏輯
    /// </summary>
    public partial class usb_page : Page
    {
        /// <summary>
        /// Left null when the page is shown without a MainWindow; the selected path then stays only
        /// in USBpath.
        /// </summary>
        public MainWindow ParentWindow { get; set; }
        RegistryKey rkLocalMachine = Registry.LocalMachine;
        List<USB> USBList = new List<USB>();
        string USBpath;
        string OSVersion;

        public usb_page()
        {
            InitializeComponent();

            var osver = Environment.OSVersion;
            // Keeps only Major.Minor, so a version 5.1.x becomes "5.1". The build number never
            // takes part in the checks below.
            OSVersion = osver.Version.Major + "." + osver.Version.Minor;
        }

        //每次顯示時重新讀取USB印表機,選最後一台
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Page_Loaded runs every time the page is shown, so the list is emptied first.
            // Otherwise each visit would append the same devices again.
            USBList.Clear();
            getUSBSNandDescription();

            // On 5.1 the link state was already set while reading the device classes.
            if (OSVersion != "5.1")
            {
                getUSBConnectStatus();
            }

            // Unlinked devices stay in USBList but are never offered. With no linked device the
            // list is empty and SelectedIndex becomes -1, so nothing is selected.
            USBDeviceList.ItemsSource = USBList.FindAll(data => data.isLinked);
            USBDeviceList.SelectedIndex = USBDeviceList.Items.Count - 1;
        }

        /// <summary>
        /// Device path of the chosen printer; Windows XP (OS 5.1) reads it here, as the page has no
        /// ParentWindow there.
        /// </summary>
        public string getUSBPath()
        {
            return USBpath;
        }

        public void getUSBSNandDescription()
        {
            // A missing key gives null and leaves USBList empty, so the page shows no devices.
            RegistryKey rkEnum = rkLocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\DeviceClasses\\{28d78fad-5a12-11d1-ae5b-0000f803a8c2}");
            if (rkEnum != null)
            {
                foreach (var deviceClasses in rkEnum.GetSubKeyNames())
                {
                    if (deviceClasses.Contains("##?#USB#VID"))
                    {
                        // DeviceInstance has the form bus\vid-pid\serial.
                        string DeviceInstance = (string)rkEnum.OpenSubKey(deviceClasses).GetValue("DeviceInstance");
                        RegistryKey rkEnumSub = rkEnum.OpenSubKey(deviceClasses + "\\#\\Device Parameters");
                        int USBPortNumber = 0;
                        // Without a Port Number value the port stays 0 and PortName is "USB000".
                        // Port 3 gives "USB003".
                        if (rkEnumSub.GetValue("Port Number") != null)
                        {
                            USBPortNumber = (int)rkEnumSub.GetValue("Port Number");
                        }
                        // Example: DeviceInstance USB\VID_1234&PID_5678\ABC123 gives VIDPID
                        // "VID_1234&PID_5678" and SN "ABC123".
                        USB device = new USB()
                        {
                            SN = DeviceInstance.Split('\\')[2],
                            VIDPID = DeviceInstance.Split('\\')[1],
                            DeviceInstance = DeviceInstance,
                            PortNumber = USBPortNumber.ToString(),
                            PortDescription = (string)rkEnumSub.GetValue("Port Description"),
                            PortName = "USB" + USBPortNumber.ToString("D3")
                        };

                        // On 5.1 only devices with a Control key are listed, linked when its Linked
                        // value is 1; elsewhere getUSBConnectStatus fills in the link state.
                        if (OSVersion == "5.1")
                        {
                            RegistryKey rkEnumFinal = rkEnum.OpenSubKey(deviceClasses + "\\#\\Control");
                            if (rkEnumFinal != null)
                            {
                                // Linked is compared as text, so only a value that prints as "1"
                                // counts as linked.
                                device.isLinked = rkEnumFinal.GetValue("Linked").ToString() == "1";
                                USBList.Add(device);
                            }
                        }
                        else
                        {
                            USBList.Add(device);
                        }
                    }
                }
            }
        }

        public void getUSBConnectStatus()
        {
            // Without this key no device is marked linked, so the page lists none.
            RegistryKey rkEnum = rkLocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\usbprint\\Enum");
            if (rkEnum != null)
            {
                // Values "0" to Count-1 hold the device instances of the linked printers.
                for (int i = 0; i < (int)rkEnum.GetValue("Count"); i++)
                {
                    // Every entry with a matching instance is marked, so duplicates are all shown
                    // as linked.
                    foreach (var data in USBList)
                    {
                        if (data.DeviceInstance == (string)rkEnum.GetValue(i.ToString()))
                        {
                            data.isLinked = true;
                        }
                    }
                }
            }
        }

        //選用的USB印表機改變(改device path)
        private void USBDeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            USB selectedDevice = USBDeviceList.SelectedItem as USB;
            if (selectedDevice == null)
            {
                return;
            }

            // The registry is scanned again to find the subkey name. The first one whose name
            // contains both VIDPID and SN is used.
            RegistryKey rkEnum = rkLocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\DeviceClasses\\{28d78fad-5a12-11d1-ae5b-0000f803a8c2}");
            if (rkEnum != null)
            {
                foreach (var deviceClasses in rkEnum.GetSubKeyNames())
                {
                    if (deviceClasses.Contains("##?#USB#VID") && deviceClasses.Contains(selectedDevice.VIDPID) && deviceClasses.Contains(selectedDevice.SN))
                    {
                        // "##?#USB#VID_..." becomes "\\?\usb#vid_...", the serial number keeps its casing.
                        USBpath = (@"\\?\" + deviceClasses.ToLower().Substring(4)).Replace(selectedDevice.SN.ToLower(), selectedDevice.SN);
                        Console.WriteLine(USBpath);
                        break;
                    }
                }
            }

            // If no subkey matched, USBpath still holds the path of the previous selection and is
            // passed on unchanged.
            if (ParentWindow != null)
            {
                ParentWindow.USBpathWIN10 = USBpath;
            }
        }
    }
}
