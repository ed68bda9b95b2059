using System;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using PirnterUtility.Tool;

namespace PirnterUtility
{
    public partial class RTC : Window
    {
        /// <summary>
        /// The connection of the main window, copied in before the window opens. Only the fields
        /// of the current DeviceType are set.
        /// </summary>
        public string USBpath { get; set; }
        public string WIFIIPAddress { get; set; }
        public int WifiPortNo { get; set; }
        public string RS232PortName { get; set; }
        public string EthernetIP { get; set; }
        public string EthernetPort { get; set; }
        public string DeviceType { get; set; }

        DispatcherTimer clockTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public RTC()
        {
            InitializeComponent();
            // The PC clock is shown once a second; the timer stops with the window.
            showDateTime(null, null);
            clockTimer.Tick += showDateTime;
            clockTimer.Start();
            Closed += (s, e) => clockTimer.Stop();
        }

        void showDateTime(object sender, EventArgs e)
        {
            DateTimeTxt.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// Writes the PC's date and time to the printer clock at the moment of the click. For
        /// example, 2024-03-05 14:07:09 over USB sends "&amp;TEST,WRITE,U,RTC,20240305140709\r\n".
        /// The letter after WRITE follows the transport.
        /// </summary>
        private void SetRTCBtn_Click(object sender, RoutedEventArgs e)
        {
            string now = DateTime.Now.ToString("yyyyMMddHHmmss");

            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("&TEST,WRITE,U,RTC," + now + "\r\n");
                    break;
                case "RS232":
                    SerialPortConnect("&TEST,WRITE,R,RTC," + now + "\r\n");
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "&TEST,WRITE,W,RTC," + now + "\r\n");
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "&TEST,WRITE,E,RTC," + now + "\r\n");
                    break;
            }
        }

        /// <summary>
        /// Closes any port left open first, so reopening RS232PortName does not fail because the
        /// port is busy, then sends the command as a "Set".
        /// </summary>
        void SerialPortConnect(string sizeCmd)
        {
            RS232Connect.CloseSerialPort();

            if (RS232PortName != null)
            {
                // false from OpenSerialPort means the port opened.
                if (!RS232Connect.OpenSerialPort(RS232PortName, this.FindResource("CannotOpenComport") as string))
                {
                    byte[] cmdByte = Encoding.Default.GetBytes(sizeCmd);
                    bool isFinish = RS232Connect.SerialPortSendCMD("Set", cmdByte, null, this.FindResource("GNSettingComplete") as string, this.FindResource("SetFail") as string, false);
                    // Waits on the UI thread until RS232Connect.isSettingOK turns true.
                    while (!isFinish)
                    {
                        if (RS232Connect.isSettingOK)
                            break;
                    }
                }
            }
            else {
                MessageBox.Show(this.FindResource("NotSettingComport") as string);
                try { RS232Connect.CloseSerialPort();  } catch { }
            }
        }

        /// <summary>
        /// A return code of 1 from ConnectUSBDevice means the device opened. Any other code closes
        /// the handle and reports a missing USB port.
        /// </summary>
        void USBConnectAndSendCmd(string sizeCmd)
        {
            if (USBpath != null)
            {
                int openUSBPortCode = USBConnect.ConnectUSBDevice(USBpath);
                if (openUSBPortCode == 1)
                {
                    byte[] cmdByte = Encoding.Default.GetBytes(sizeCmd);
                    bool isUSBFinishReceiveData = USBConnect.USBSendCMD("Set", cmdByte, null, this.FindResource("GNSettingComplete") as string, this.FindResource("SetFail") as string, false);
                    // Waits on the UI thread until USBConnect.isSettingOK turns true.
                    while (!isUSBFinishReceiveData)
                    {
                        if (USBConnect.isSettingOK)
                            break;
                    }
                }
                else
                {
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
        void SocketConnectAndSendCmd(string channel, string sizeCmd)
        {
            int connect = 0;

            if (channel == "E")
            {
                if (EthernetIP != null && EthernetPort != null)
                {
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
                }
                else
                {
                    MessageBox.Show(this.FindResource("NotSettingEthernet") as string);
                }
            }

            // Status values: 0 means failed, 1 means connected, and 2 means timed out.
            switch (connect)
            {
                case 0:
                    MessageBox.Show(this.FindResource("ConnectEhternetFail") as string);
                    break;
                case 1:
                    byte[] cmdByte = Encoding.Default.GetBytes(sizeCmd);
                    bool isFinish = SocketConnect.SocketSendCmd("Set", cmdByte, null, this.FindResource("GNSettingComplete") as string, this.FindResource("SetFail") as string);
                    while (!isFinish)
                    {
                        if (SocketConnect.isSettingOK)
                            break;
                    }

                    // A drop or timeout during the exchange is reported; the socket is
                    // disconnected in every case once it has connected.
                    switch (SocketConnect.connectStatus)
                    {
                        case 0:
                            MessageBox.Show(this.FindResource("ConnectEhternetFail") as string);
                            break;
                        case 2:
                            MessageBox.Show(this.FindResource("ConnectTimeout") as string);
                            break;
                    }

                    SocketConnect.disconnect();
                    break;
                case 2:
                    MessageBox.Show(this.FindResource("ConnectTimeout") as string);
                    break;
            }
        }
    }
}
