/*
 * Dialog that sends test commands to a printer to save or read the gap ADC file and to assign or
 * clear a USB ID, over USB, RS232, WiFi or Ethernet. The caller sets DeviceType and the matching
 * connection properties before any button is used. Each click handler picks a transport from
 * DeviceType and builds a command whose third field (U, R, W or E) names that transport. The three
 * send helpers open the link and encode the command with Encoding.Default. For commands whose type
 * contains "Set", they then loop until the tool class reports completion. The USB ID combo box is
 * filled from ListItems.getUSBIDList, and its selected index is mapped back to a key of that same
 * list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using PirnterUtility.Tool;
using System.Linq;
using System.Text;
using System.Net.Sockets;

namespace PrinterUtility
{
    public partial class ImplicitFunction : Window
    {
        public string USBpath { get; set; }
        public string WIFIIPAddress { get; set; }
        public int WifiPortNo { get; set; }
        public string RS232PortName { get; set; }
        public string EthernetIP { get; set; }
        /// <summary>
        /// Kept as text and converted with int.Parse only when an Ethernet command is sent, so a
        /// non-numeric value throws at that point.
        /// </summary>
        public string EthernetPort { get; set; }
        /// <summary>
        /// Only "USB", "RS232", "WIFI" and "Ethernet" match a case in the click handlers; any other
        /// value, including null, makes every button send nothing.
        /// </summary>
        public string DeviceType { get; set; }
        /// <summary>
        /// Holds the result of the last USB "Set" send; the waiting loop in USBConnectAndSendCmd
        /// polls it, and a failed USB open sets it to true.
        /// </summary>
        bool isUSBFinishReceiveData = false;

        public ImplicitFunction()
        {
            InitializeComponent();
            initialUI();
        }

        /// <summary>
        /// Copies the ID dictionary's values into a list in enumeration order and selects the first
        /// entry; getUSBIDCode relies on this order matching the dictionary's key order.
        /// </summary>
        void initialUI()
        {
            Dictionary<int,string> usbIdList = new Dictionary<int, string>();
            usbIdList = ListItems.getUSBIDList();

            List<string> list = new List<string>();
            for (int i=0;i < usbIdList.Values.Count; i++)
            {
                list.Add(usbIdList.Values.ElementAt<string>(i));
            }

            PrinterModelCombo.ItemsSource = list;

            PrinterModelCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Fetches the ID dictionary again and returns the key at the combo's selected index. For
        /// example, with the third entry selected (index 2), it returns the third key. An index of
        /// -1, meaning nothing is selected, makes ElementAt throw.
        /// </summary>
        int getUSBIDCode()
        {
            Dictionary<int, string> usbIdList = new Dictionary<int, string>();
            usbIdList = ListItems.getUSBIDList();

            return usbIdList.Keys.ElementAt<int>(PrinterModelCombo.SelectedIndex);
        }

        /// <summary>
        /// Uses the "Set" type, so the helper waits for the completion flag; the window stays open
        /// afterwards.
        /// </summary>
        private void SaveADCBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                        USBConnectAndSendCmd("Set", "&TEST,WRITE,U,GAPADCFILE\r\n", null, false);
                    break;
                case "RS232":
                        SerialPortConnect("Set", "&TEST,WRITE,R,GAPADCFILE\r\n", null, false);
                    break;
                case "WIFI":
                        SocketConnectAndSendCmd("W", "Set", "&TEST,WRITE,W,GAPADCFILE\r\n", null, false);
                    break;
                case "Ethernet":
                        SocketConnectAndSendCmd("E", "Set", "&TEST,WRITE,E,GAPADCFILE\r\n", null, false);
                    break;

            }
        }

        /// <summary>
        /// Uses the "Default" type, so the helper sends without a completion loop, and the window
        /// closes as soon as the send returns.
        /// </summary>
        private void GetADCFileBtn_Click(object sender, RoutedEventArgs e)
        {

            switch (DeviceType)
            {
                case "USB":
                      USBConnectAndSendCmd("Default", "&TEST,READ,U,GAPADCFILE\r\n", null,false);
                    break;
                case "RS232":
                      SerialPortConnect("Default", "&TEST,READ,R,GAPADCFILE\r\n", null, false);
                    break;
                case "WIFI":
                      SocketConnectAndSendCmd("W", "Default", "&TEST,READ,W,GAPADCFILE\r\n", null, false);
                    break;
                case "Ethernet":
                      SocketConnectAndSendCmd("E", "Default", "&TEST,READ,E,GAPADCFILE\r\n", null, false);
                    break;

            }

            Close();
        }

        private void AssignidBtn_Click(object sender, RoutedEventArgs e)
        {
            // Looked up before the switch, so an empty selection throws even when DeviceType
            // matches no case.
            int usbIDCode = getUSBIDCode();

            switch (DeviceType)
            {
                case "USB":
                       // With key 5 selected, this sends "&TEST,WRITE,U,USBID,5\r\n"; "SetUSBID"
                       // contains "Set", so the call waits for completion.
                       USBConnectAndSendCmd("SetUSBID", "&TEST,WRITE,U,USBID," + usbIDCode.ToString() + "\r\n", null, false);
                    break;
                case "RS232":
                        SerialPortConnect("SetUSBID", "&TEST,WRITE,R,USBID," + usbIDCode.ToString() + "\r\n", null, false);
                    break;
                case "WIFI":
                        SocketConnectAndSendCmd("W", "SetUSBID", "&TEST,WRITE,W,USBID," + usbIDCode.ToString() + "\r\n", null, false);
                    break;
                case "Ethernet":
                        SocketConnectAndSendCmd("E", "SetUSBID", "&TEST,WRITE,E,USBID," + usbIDCode.ToString() + "\r\n", null, false);
                    break;

            }
        }

        /// <summary>
        /// Clears the USB ID by writing 0, using the same waiting path as AssignidBtn_Click.
        /// </summary>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                        USBConnectAndSendCmd("SetUSBID", "&TEST,WRITE,U,USBID,0\r\n", null,false);
                    break;
                case "RS232":
                        SerialPortConnect("SetUSBID", "&TEST,WRITE,R,USBID,0\r\n", null, false);
                    break;
                case "WIFI":
                        SocketConnectAndSendCmd("W", "SetUSBID", "&TEST,WRITE,W,USBID,0\r\n", null, false);
                    break;
                case "Ethernet":
                        SocketConnectAndSendCmd("E", "SetUSBID", "&TEST,WRITE,E,USBID,0\r\n", null, false);
                    break;

            }
        }

      
        void SerialPortConnect(string dataType, string sizeCmd, string dataCmd, bool isSetWifi)
        {
            // Closes any port left open so the named port is reopened from scratch.
            RS232Connect.CloseSerialPort();

            if (RS232PortName != null)
            {
                // The command is sent only when OpenSerialPort returns false; any other result
                // sends nothing.
                if (!RS232Connect.OpenSerialPort(RS232PortName, this.FindResource("CannotOpenComport") as string))
                {
                    byte[] cmdByte = Encoding.Default.GetBytes(sizeCmd);
                    if (dataType == "Default")
                    {
                        RS232Connect.SerialPortSendCMD("Default", cmdByte, null, null, null, isSetWifi);
                      
                    }
                    else if (dataType.Contains("Set"))
                    {
                        bool isFinish = RS232Connect.SerialPortSendCMD("Set", cmdByte, null, this.FindResource("GNSettingComplete") as string, this.FindResource("SetFail") as string, isSetWifi);
                        // When the send call returns false, this spins on the UI thread until
                        // RS232Connect.isSettingOK becomes true.
                        while (!isFinish)
                        {
                            if (RS232Connect.isSettingOK)
                                break;
                        }
                    }
                }
            }
            else {
                MessageBox.Show(this.FindResource("NotSettingComport") as string);
                // Exceptions from closing are swallowed, since no port was opened on this path.
                try { RS232Connect.CloseSerialPort();  } catch { }
            }
        }
        void USBConnectAndSendCmd(string dataType, string sizeCmd, string dataCmd,bool isSetWifi)
        {
            if (USBpath != null)
            {
                // A return code of 1 means the device opened; any other code shows the message and
                // releases the handle.
                int openUSBPortCode = USBConnect.ConnectUSBDevice(USBpath);
                if (openUSBPortCode == 1)
                {
                    byte[] cmdByte = Encoding.Default.GetBytes(sizeCmd);
                        if (dataType == "Default")
                    {
                        // The receive counter is reset before each read-type send.
                        USBConnect.receiveTimes = 0;
                        USBConnect.USBSendCMD("Default", cmdByte, null, null, null, isSetWifi);
                    }
                    else if (dataType.Contains("Set"))
                    {
                        isUSBFinishReceiveData = USBConnect.USBSendCMD("Set", cmdByte, null, this.FindResource("GNSettingComplete") as string, this.FindResource("SetFail") as string, isSetWifi);
                        // When the send returns false, this loops until USBConnect.isSettingOK
                        // becomes true; isUSBFinishReceiveData is not changed inside the loop.
                        while (!isUSBFinishReceiveData)
                        {
                            if (USBConnect.isSettingOK)
                                break;
                        }
                    }
                }
                else
                {
                    // Set to true so no caller waits on a device that never opened.
                    isUSBFinishReceiveData = true;
                    MessageBox.Show(this.FindResource("NotSettingUSBport") as string);
                    USBConnect.closeHandle();
                }
            }
            else {
                MessageBox.Show(this.FindResource("NotSettingUSBport") as string);
                USBConnect.closeHandle();
            }
        }
        /// <summary>
        /// channel "E" uses EthernetIP and EthernetPort, and "W" uses WIFIIPAddress and WifiPortNo.
        /// A missing address leaves connect at 0, so the failure message follows the "not set"
        /// message.
        /// </summary>
        void SocketConnectAndSendCmd(string channel, string dataType, string sizeCmd, string dataCmd,bool isSetWIFI)
        {
            int connect = 0;

            if (channel == "E")
            {
                if (EthernetIP != null && EthernetPort != null)
                {
                    // A non-numeric EthernetPort throws here before any connection attempt.
                    connect = SocketConnect.SocketConnectStatus(EthernetIP, int.Parse(EthernetPort));
                }
                else
                {
                    MessageBox.Show(this.FindResource("NotSettingEthernet") as string);
                }
            }
            else if (channel == "W")
            {
                if (WIFIIPAddress != null)
                {
                    connect = SocketConnect.SocketConnectStatus(WIFIIPAddress, WifiPortNo);
                    Console.WriteLine("wifi connect:" + connect);
                }
                else
                {
                    MessageBox.Show(this.FindResource("NotSettingEthernet") as string);
                }
            }

            // SocketConnectStatus returns 1 for connected, 0 for failure and 2 for timeout; any
            // other code shows nothing and sends nothing.
            switch (connect)
            {
                case 0:
                    MessageBox.Show(this.FindResource("ConnectEhternetFail") as string);
                    break;
                case 1:
                     byte[] cmdByte = Encoding.Default.GetBytes(sizeCmd);
                    if (dataType == "Default")
                    {
                        SocketConnect.SocketSendCmd("Default", cmdByte, null, null, null);
                      
                    }
                    else if (dataType.Contains("Set"))
                    {
                        bool isFinish = SocketConnect.SocketSendCmd("Set",cmdByte, null, this.FindResource("GNSettingComplete") as string, this.FindResource("SetFail") as string);
                        // When the send returns false, this spins until SocketConnect.isSettingOK
                        // becomes true.
                        while (!isFinish)
                        {
                            if (SocketConnect.isSettingOK)
                                break;
                        }
                    }

                    // connectStatus is read again after sending to report a failure or timeout
                    // that happened during the send.
                    switch (SocketConnect.connectStatus)
                    {
                        case 0:
                            MessageBox.Show(this.FindResource("ConnectEhternetFail") as string);
                            break;
                        case 2:
                            MessageBox.Show(this.FindResource("ConnectTimeout") as string);
                            break;

                    }

                    // Disconnect runs only on the connected path, after all sending and status
                    // checks.
                    SocketConnect.disconnect();
                    break;
                case 2:
                    MessageBox.Show(this.FindResource("ConnectTimeout") as string);

                    break;
            }

        }
    }
}
