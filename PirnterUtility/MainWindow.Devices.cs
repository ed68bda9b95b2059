/*
 * Finds printers for the connection type picked by radio button, collects them as Device objects
 * in deviceList and passes them to the view model. USB printers are found by reading the Windows
 * registry, then marked as linked: on OS version "5.1" from each device's Control key, otherwise
 * from the usbprint service's Enum list. COM ports come from SerialPort, and the Wi-Fi and
 * Ethernet modes show a single Device kept in the application properties. When the user picks a
 * device, its connection details are copied into the window's fields. The file also switches and
 * stores the UI language in the registry, pings every host on the gateway's subnet on a background
 * thread, and runs a Bluetooth device search.
 */
using Microsoft.Win32;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PirnterUtility.ViewModels;
using System.Threading;
using PirnterUtility.Models;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.IO.Ports;
using System.Linq;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using InTheHand.Net;
using System.Collections.Generic;
namespace PirnterUtility
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads each subkey whose name contains "##?#USB#VID" under a fixed device-class key and
        /// adds one usb Device per subkey to deviceList. It does not clear the list first, so
        /// callers clear it before calling.
        /// </summary>
        public void  getUSBSNandDescription()
        {
            RegistryKey rkEnum = rkLocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\DeviceClasses\\{28d78fad-5a12-11d1-ae5b-0000f803a8c2}");
            if (rkEnum != null)
            {
                string[] deviceClassesSUBKEYNAMES = rkEnum.GetSubKeyNames();
                foreach (var deviceClasses in deviceClassesSUBKEYNAMES)
                {

                    if (deviceClasses.Contains("##?#USB#VID"))
                    {
                        string DeviceInstance = (string)rkEnum.OpenSubKey(deviceClasses).GetValue("DeviceInstance");
                        string USBSN = null;
                        string usbVIDPID = null;
                        // DeviceInstance is split on backslashes: "USB\VID_1234&PID_5678\SN01"
                        // gives usbVIDPID "VID_1234&PID_5678" (index 1) and USBSN "SN01" (index
                        // 2).
                        usbVIDPID = DeviceInstance.Split('\\')[1];
                        USBSN = DeviceInstance.Split('\\')[2];
                        RegistryKey rkEnumSub = rkEnum.OpenSubKey(deviceClasses + "\\#\\Device Parameters");
                        string USBPortDescription = null;
                        // If there is no "Port Number" value the port stays 0, which gives the
                        // name "USB000".
                        int USBPortNumber = 0;
                        if (rkEnumSub.GetValue("Port Number") != null)
                        {
                            // Port 5 becomes "USB005" through the "D3" format below.
                            USBPortNumber = (int)rkEnumSub.GetValue("Port Number");
                        }
                        bool USBisLinked = false;
                        // On "5.1" the linked state comes from this device's Control key, and a
                        // device without that key is not added at all. On other versions
                        // getUSBConnectStatus sets it later.
                        if (OSVersion == "5.1")
                        {
                            RegistryKey rkEnumFinal = rkEnum.OpenSubKey(deviceClasses + "\\#\\Control");
                            if (rkEnumFinal != null)
                            {
                                // Only the value "1" counts as linked; any other value leaves the
                                // device unlinked.
                                if (rkEnumFinal.GetValue("Linked").ToString() == "1")
                                {
                                    USBisLinked = true;
                                }
                                else
                                {
                                    USBisLinked = false;
                                }
                                USBPortDescription = (string)rkEnumSub.GetValue("Port Description");
                                Device device = new Device()
                                {
                                    DeviceType = "usb",
                                    USBSN = USBSN,
                                    USBPortDescription = USBPortDescription,
                                    USBDeviceInstance = DeviceInstance,
                                    USBVIDPID = usbVIDPID,
                                    USBisLinked = USBisLinked,
                                    USBPortName = "USB" + USBPortNumber.ToString("D3")
                                };
                               
                                deviceList.Add(device);
                            }
                        }
                        else
                        {
                            // A missing "Port Description" and an empty one are handled the same
                            // way: the device is added with no description, so getUSBPortName
                            // never matches it.
                            if ((rkEnumSub.GetValue("Port Description")?.ToString() ?? "") == "")
                            {
                                Device device = new Device()
                                {
                                    DeviceType = "usb",
                                    USBSN = USBSN,
                                    USBDeviceInstance = DeviceInstance,
                                    USBVIDPID = usbVIDPID,
                                    USBPortName = "USB" + USBPortNumber.ToString("D3")
                                };
                                deviceList.Add(device);
                            }
                            else
                            {
                                USBPortDescription = (string)rkEnumSub.GetValue("Port Description");
                                Device device = new Device()
                                {
                                    DeviceType = "usb",
                                    USBSN = USBSN,
                                    USBPortDescription = USBPortDescription,
                                    USBDeviceInstance = DeviceInstance,
                                    USBVIDPID = usbVIDPID,
                                    USBPortName = "USB" + USBPortNumber.ToString("D3")
                                };

                               
                                deviceList.Add(device);
                            }
                            
                        }
                    }
                }
            }
      

        }
        /// <summary>
        /// Goes through the subkeys of Enum\USBPRINT, which are grouped by description and then by
        /// instance. Each instance's "PortName" value is written into every device whose
        /// description, with spaces changed to underscores, contains the group's key name. For
        /// example, the description "My Printer" becomes "My_Printer" and matches a key named
        /// "My_Printer". When several instances match, the last one read wins.
        /// </summary>
        public void getUSBPortName()
        {
          
            RegistryKey rkEnum = rkLocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\USBPRINT");
            string[] USBPortDescriptionSUBKEYNAMES = rkEnum.GetSubKeyNames();
            foreach (var USBDescription in USBPortDescriptionSUBKEYNAMES)
            {
               
                RegistryKey rkEnumSub = rkEnum.OpenSubKey(USBDescription);
                string[] USBDeviceInstanceSUBKEYNAMES = rkEnumSub.GetSubKeyNames();
                foreach (var USBDeviceInstance in USBDeviceInstanceSUBKEYNAMES)
                {
                    RegistryKey rkEnumFinal = rkEnumSub.OpenSubKey(USBDeviceInstance + "\\Device Parameters");
                    foreach (var data in deviceList)
                    {
                        // Devices with no description are skipped. The match is a case-sensitive
                        // substring test, not an equality test.
                        if (data.USBPortDescription != null && data.USBPortDescription.Replace(" ", "_").Contains(USBDescription))
                        {
                            data.USBPortName = (string)rkEnumFinal.GetValue("PortName");
                        }
                    }
                }
            }
         
        }


        /// <summary>
        /// The usbprint Enum key has a "Count" value and numbered values "0" to Count-1, each
        /// holding a device instance path. A device whose USBDeviceInstance is exactly equal to one
        /// of these paths is marked as linked. Devices are never set back to unlinked here.
        /// </summary>
        public void  getUSBConnectStatus()
        {
            RegistryKey rkEnum = rkLocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\usbprint\\Enum");
            if (rkEnum != null)
            {
                // When Count is 0 the loop is skipped and every device keeps USBisLinked false.
                if ((int)rkEnum.GetValue("Count") != 0)
                {
                    for (int i = 0; i < (int)rkEnum.GetValue("Count"); i++)
                    {
                        Console.WriteLine(rkEnum.GetValue(i.ToString()));
                        foreach (var data in deviceList)
                        {
                            if (data.USBDeviceInstance == (string)rkEnum.GetValue(i.ToString()))
                            {
                                data.USBisLinked = true;
                            }
                        }
                    }

                }
            }

        }
        /// <summary>
        /// deviceList is filled first so that the link status can then be applied to it. Only
        /// linked devices reach the view model.
        /// </summary>
        public void getUSBInfoandUpdateView()
        {
            getUSBSNandDescription();
          
            // On "5.1" getUSBSNandDescription has already set the linked state from the Control
            // key.
            if (OSVersion != "5.1")
            {
                getUSBConnectStatus();
            }
            
            foreach (var data in deviceList)
            {
                if (data.USBisLinked)
                {
                    // An exception from addDevice is ignored for that one device, so the remaining
                    // devices are still added.
                    try
                    {
                        viewmodel.addDevice(data);

                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// Adds one rs232 Device for each distinct COM port name to both deviceList and the view
        /// model. These ports get no link check.
        /// </summary>
        private void getSerialPort()
        {
          
           // GetPortNames can return the same name more than once. The loop below turns
           // ["COM1","COM3","COM1"] into ["COM1","COM3"].
           List<string> portList = SerialPort.GetPortNames().ToList();
            for (int i = 0; i < portList.Count; i++)
            {
                // Removes each later entry that equals entry i; j steps back after a removal so the
                // entry shifted into its place is compared too.
                for (int j = i+1; j < portList.Count; j++)
                {
                    if (portList[i] == portList[j])
                    {
                        portList.RemoveAt(j--);
                    }
                }
            }
            foreach (var item in portList)
            {
                Device data = new Device
                {
                    DeviceType= "rs232",
                    RS232PortName = item
                };
                deviceList.Add(data);
                viewmodel.addDevice(data);

            }
        }

        /// <summary>
        /// Ethernet mode shows only the single Device stored under the "Device" application
        /// property, if there is one.
        /// </summary>
        private void getEthernetInfo()
        {
          
            if (Application.Current.Properties["Device"]!=null)
            {
                Device device = (Device)Application.Current.Properties["Device"];
                viewmodel.addDevice(device);
            }
            
        }
        /// <summary>
        /// Uses the same "Device" property key as getEthernetInfo, so whatever Device is stored
        /// there appears in both modes.
        /// </summary>
        private void getWifiInfo()
        {
            if (Application.Current.Properties["Device"] != null)
            {
                Device device = (Device)Application.Current.Properties["Device"];
                viewmodel.addDevice(device);

            }
        }
        //切換埠 初始化並更新所有資料 refresh窗體
        private void ConnectType_Checked(object sender, RoutedEventArgs e)
        {
            // Each branch follows the same steps: set DeviceType, adjust the layout, clear
            // deviceList, fill it again for the mode, have the view model filter by the lowercase
            // type string, then select the last entry.
            if (USBRadio.IsChecked == true)
            {
                DeviceType = "USB";
                ChangeUI_AfterChangePort();
                deviceList.Clear();
                getUSBInfoandUpdateView();
                viewmodel.getDeviceObserve("usb");
                // When the view model's list is empty, Count - 1 is -1, so nothing is selected.
                DeviceSelect.SelectedIndex = viewmodel.Device.Count - 1;
               
            }
            else if (WIFIRadio.IsChecked == true)
            {
                DeviceType = "WIFI";
                ChangeUI_AfterChangePort();
               
                deviceList.Clear();
                getWifiInfo();
                viewmodel.getDeviceObserve("wifi");
                DeviceSelect.SelectedIndex = viewmodel.Device.Count - 1;
            }
            else if (RS232Radio.IsChecked == true)
            {
                DeviceType = "RS232";
                ChangeUI_AfterChangePort();
                deviceList.Clear();
                getSerialPort();
                viewmodel.getDeviceObserve("rs232");
                DeviceSelect.SelectedIndex = viewmodel.Device.Count - 1;
            }
            else if (EthernetRadio.IsChecked == true)
            {
                DeviceType = "Ethernet";
                ChangeUI_AfterChangePort();
                deviceList.Clear();
                getEthernetInfo();
                viewmodel.getDeviceObserve("ethernet");
             
                DeviceSelect.SelectedIndex = viewmodel.Device.Count - 1;
            }
        }
        //更改埠的UI
        public void ChangeUI_AfterChangePort()
        {

            // Sets the selector width for each mode (243 for USB, 153 for Wi-Fi and RS232, 193 for
            // Ethernet) and shows only that mode's button. Only the RS232 branch also makes
            // DeviceSelect visible.
            if (USBRadio.IsChecked == true)
            {
                DeviceSelect.Width = 243.0;
                ScanDeviceBtn.Visibility = Visibility.Collapsed;
                ConnectSettingBtn.Visibility = Visibility.Collapsed;
                ScanEthernetBtn.Visibility = Visibility.Collapsed;
            }
            else if (WIFIRadio.IsChecked == true)
            {
                DeviceSelect.Width = 153.0;
                ScanDeviceBtn.Visibility = Visibility.Visible;
                ConnectSettingBtn.Visibility = Visibility.Collapsed;
                ScanEthernetBtn.Visibility = Visibility.Collapsed;

            }
            else if (RS232Radio.IsChecked == true)
            {
                DeviceSelect.Width = 153.0;
                ScanDeviceBtn.Visibility = Visibility.Collapsed;
                ConnectSettingBtn.Visibility = Visibility.Visible;
                DeviceSelect.Visibility = Visibility.Visible;
                ScanEthernetBtn.Visibility = Visibility.Collapsed;
            }
            else if(EthernetRadio.IsChecked==true)
            {
                DeviceSelect.Width = 193.0;
                ScanDeviceBtn.Visibility = Visibility.Collapsed;
                ConnectSettingBtn.Visibility = Visibility.Collapsed;
                ScanEthernetBtn.Visibility = Visibility.Visible;
            }
        }
        //選用的device改變(改內部變數)
        private void Device_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the device path of the selected USB printer from the matching registry
            // subkey name and stores it in USBpath.
            if (USBRadio.IsChecked == true)
            {
                Device selectedDevice = DeviceSelect.SelectedItem as Device;
                string lastPath = null;
                RegistryKey rkEnum = rkLocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\DeviceClasses\\{28d78fad-5a12-11d1-ae5b-0000f803a8c2}");
                if (rkEnum != null)
                {
                    string[] deviceClassesSUBKEYNAMES = rkEnum.GetSubKeyNames();
                    foreach (var deviceClasses in deviceClassesSUBKEYNAMES)
                    {
                        // The first subkey that contains both the VID/PID text and the serial
                        // number wins. The test is case-sensitive.
                        if (deviceClasses.Contains("##?#USB#VID") && selectedDevice != null && deviceClasses.Contains(selectedDevice.USBVIDPID) && deviceClasses.Contains(selectedDevice.USBSN))
                        {
                            lastPath = @"\\?\" + deviceClasses.ToLower().Substring(4);
                            break;
                        }
                       
                    }
                    
                   if(lastPath != null)
                   {
                        USBpath = lastPath.Replace(selectedDevice.USBSN.ToLower(), selectedDevice.USBSN);
                        Console.WriteLine(USBpath);
                   }
                }
            }
            else if (WIFIRadio.IsChecked == true)
            {
                // The index is -1 after the list has been cleared and left empty, so this check
                // avoids using a null selection.
                if (DeviceSelect.SelectedIndex != -1)
                {
                    Device selectedDevice = DeviceSelect.SelectedItem as Device;
                    WIFIIPAddress = selectedDevice.WIFIIP;
                    WifiPortNo = (int)selectedDevice.WIFIPort;

                }

            }
            else if (RS232Radio.IsChecked == true)
            {
                if (DeviceSelect.SelectedIndex != -1)
                {
                    Device selectedDevice = DeviceSelect.SelectedItem as Device;
                    RS232PortName = selectedDevice.RS232PortName;
                }
            }
            else if(EthernetRadio.IsChecked == true)
            {
                if (DeviceSelect.SelectedIndex != -1)
                {
                    Device selectedDevice = DeviceSelect.SelectedItem as Device;
                    EthernetIP = selectedDevice.EthernetIP;
                    EthernetPort = selectedDevice.EthernetPort;
                    // Besides storing the IP and port, the selected device's MAC address is shown
                    // in the label.
                    NetMacAddLabel.Content = selectedDevice.EthernetMac;

                }
            }
        }

        //language fuction
        private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes 0, 1 and 2 map to zh-TW, zh-CN and en-US. Each one loads the dictionary and
            // then sets the unit labels again in the new language.
            switch (language.SelectedIndex)
            {
                case 0:
                    LoadLanguage("zh-TW");
                    LanguageName = "zh-TW";
                    setLabelUnitType(unitType);
                    break;
                case 1:
                    LoadLanguage("zh-CN");
                    LanguageName = "zh-CN";
                    setLabelUnitType(unitType);
                    break;
                case 2:
                    LoadLanguage("en-US");
                    LanguageName = "en-US";
                    setLabelUnitType(unitType);
                    break;
            }
            // This runs for any index, so for an index outside 0–2 the current LanguageName is
            // written back unchanged.
            setRegistry(LanguageName);

        }

        /// <summary>
        /// The gateway is looked up first, because ping builds the subnet from it. The sweep runs
        /// on a background thread so it does not keep the process alive.
        /// </summary>
        public void startPingThread()
        {

            DisplayGatewayAddresses();
            if (gateway != null)
            {
                ThreadPingIP = new Thread(ping);
                ThreadPingIP.IsBackground = true;
                ThreadPingIP.Start();
            }

        }

        /// <summary>
        /// Loads Language\&lt;name&gt;.xaml as a ResourceDictionary. If loading fails, lang stays
        /// null and the current resources are left as they are.
        /// </summary>
        private void LoadLanguage(string name)
        {

            ResourceDictionary lang = null;

            try
            {

                lang = Application.LoadComponent(new Uri(@"Language\" + name + ".xaml ", UriKind.Relative)) as ResourceDictionary;
            }
            catch { }
            if (lang != null)
            {
                int langRdCount = this.Resources.MergedDictionaries.Count;
                if (langRdCount > 0)
                {
                    // The dictionary at index 0 is kept and only the earlier language dictionaries
                    // are removed: each RemoveAt(1) shifts the next one down into index 1.
                    for (int i = 1; i < langRdCount; i++)
                    {
                        this.Resources.MergedDictionaries.RemoveAt(1);
                    }
                }
                // The new language is added after the kept dictionary at index 0. Dictionaries
                // merged later take precedence for the same key.
                this.Resources.MergedDictionaries.Add(lang);
            }
        }
        /// <summary>
        /// An empty stored value means no language has been saved yet, so the OS UI culture is used
        /// and saved. Any culture other than the three supported ones shows English, but the
        /// unsupported name stays in the registry.
        /// </summary>
        private void setDefaultLanguage()
        {
            string language = getRegistry();
            if (language == "")
            {
                language = System.Globalization.CultureInfo.CurrentUICulture.Name;
                setRegistry(language);
            }
            switch (language)
            {
                case "zh-TW":
                    this.language.SelectedIndex = 0;
                    LanguageName = language;
                    break;
                case "zh-CN":
                    this.language.SelectedIndex = 1;
                    LanguageName = language;
                    break;
                case "en-US":
                    this.language.SelectedIndex = 2;
                    LanguageName = language;
                    break;
                default:
                    this.language.SelectedIndex = 2;
                    LanguageName = "en-US";

                    break;
            }
        }

        /// <summary>
        /// Writes the language name as "Lan" under a key in HKEY_LOCAL_MACHINE, creating the key if
        /// needed.
        /// </summary>
        private void setRegistry(string lan)
        {
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\FentaTro");
            rk.SetValue("Lan", lan);
        }
        /// <summary>
        /// Returns "" rather than null when "Lan" is missing, which is what setDefaultLanguage
        /// checks for. The key is created if it does not exist.
        /// </summary>
        private string getRegistry()
        {
            RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\FentaTro");
            string lan = null;
            if (rk == null)
            {
                rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\FentaTro");
            }
            if (rk.GetValue("Lan") == null)
            {
                lan = "";
            }
            else
            {
                lan = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\FentaTro").GetValue("Lan");
            }
            return lan;


        }

        /// <summary>
        /// Every IPv4 ("InterNetwork") gateway found overwrites gateway, so the last one enumerated
        /// wins. If no adapter has one, gateway keeps its previous value.
        /// </summary>
        public void DisplayGatewayAddresses()
        {
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in interfaces)
            {
                GatewayIPAddressInformationCollection addresses = adapter.GetIPProperties().GatewayAddresses;
                if (addresses.Count > 0)
                {
                    Console.WriteLine(adapter.Description);
                    foreach (GatewayIPAddressInformation address in addresses)
                    {
                        if (address.Address.AddressFamily.ToString().Equals("InterNetwork"))
                        {


                            gateway = address.Address.ToString();

                        }

                    }
                }
            }
        }
        /// <summary>
        /// Sends one ping with a 2-byte payload and a 50 ms timeout to each address from .255 down
        /// to .1 on the gateway's /24 prefix. The replies are not checked.
        /// </summary>
        public void ping()
        {
            Ping myping = new Ping();
            //設定網路狀態
            PingOptions pingoptions = new PingOptions(); 
            pingoptions.DontFragment = true;
            string datas = "aa";
            byte[] buffer = Encoding.ASCII.GetBytes(datas);
            int timeout = 50;
            int lastIndex = gateway.LastIndexOf(".");
            string Net = gateway.Substring(0, lastIndex + 1);
            try
            {
                for (int i = 255; i > 0; i--)
                {
                    
                    myping.Send(Net + i, timeout, buffer, pingoptions);
                    if (i == 1)
                    {
                        if (ThreadPingIP != null)
                        {
                            Console.WriteLine("end");
                            // After the last address the thread aborts itself. The exception this
                            // raises goes through the catch, and the finally still disposes the
                            // Ping.
                            ThreadPingIP.Abort();
                        }

                    }

                }
            

               


            }
            catch (Exception)
            {
                

            }
            finally
            {
                myping.Dispose();
            }

            

        }

        /// <summary>
        /// Returns the devices found by a Bluetooth search.
        /// </summary>
        public BluetoothDeviceInfo[] getBTDevice()
        {


            BluetoothClient btClient = new BluetoothClient();




            // The radio is made connectable before discovery. BluetoothRadio.Default is null when no
            // supported Bluetooth radio is present, and this line then throws.
            BluetoothRadio.Default.Mode = RadioMode.Connectable;
            // The message box is modal, so the search starts only after the user closes it.
            MessageBox.Show(this.FindResource("BTSearch") as string);
            // The using block disposes the client after DiscoverDevices returns its results.
            using (btClient)
                return btClient.DiscoverDevices().ToArray();


        }


    }
}
