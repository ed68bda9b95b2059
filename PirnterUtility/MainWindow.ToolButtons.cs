/*
 * Event handlers for the printer utility's tool buttons, plus helpers for converting units and
 * unpacking a device-information reply. Each button handler branches on DeviceType ("USB", "WIFI",
 * "RS232" or "Ethernet") and hands a mode name and command text to the matching helper:
 * USBConnectAndSendCmd, SocketConnectAndSendCmd (with "W" or "E"), or SerialPortConnect. The
 * helpers use the mode name to decide how to treat the reply. SetPIColumnData decodes a
 * fixed-layout reply into UI text boxes and stores the printer DPI in UnitChange.PrinterDPI. The
 * two unit converters read that DPI, so they only scale values once a reply has set it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PirnterUtility.Models;
using PirnterUtility.Tool;
using System.Windows.Threading;
using PirnterUtility;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;

namespace PirnterUtility
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Sends the same "&amp;DEFAULT,w" command over whichever transport is active, in "Default"
        /// mode. Afterwards it always opens a WifiDefaultTimer window through windowInitial. That
        /// happens even when DeviceType matches no case and nothing was sent.
        /// </summary>
        private void DefaultWIFIBtn_Click(object sender, RoutedEventArgs e)
        {

            // An unrecognised DeviceType drops through to default, so nothing is sent and no
            // message is shown. Every handler in this file switches the same way.
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&DEFAULT,w\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&DEFAULT,w\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&DEFAULT,w\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&DEFAULT,w\r\n", null, false);
                    break;
                default:
                    break;
            }

            windowInitial(new WifiDefaultTimer());
        }
        /// <summary>
        /// Sends a BT_NAME query in "ReceiveStrBTName" mode. The second field of the command is the
        /// transport letter (U, W, R or E), matching the case it is sent from.
        /// </summary>
        private void CompareBTBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("ReceiveStrBTName", "&BT_NAME,U,g\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "ReceiveStrBTName", "&BT_NAME,W,g\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("ReceiveStrBTName", "&BT_NAME,R,g\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "ReceiveStrBTName", "&BT_NAME,E,g\r\n", null, false);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Sends two commands, an "s" form and a "d" form, in "DV" mode. The connection helper
        /// receives them as its first and second command arguments.
        /// </summary>
        private void LoadBlueBtn_Click(object sender, RoutedEventArgs e)
        {
            // Set before the switch so the value is already in place when the connection helper
            // runs.
            deviceSetAndRead = "bluetooth";
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("DV", "&GET,DV,U,s\r\n", "&GET,DV,U,d\r\n", false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "DV", "&GET,DV,W,s\r\n", "&GET,DV,W,d\r\n", false);
                    break;
                case "RS232":
                    SerialPortConnect("DV", "&GET,DV,R,s\r\n", "&GET,DV,R,d\r\n", false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "DV", "&GET,DV,E,s\r\n", "&GET,DV,E,d\r\n", false);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the Bluetooth settings in "SetDevice" mode, passing no command text, so the
        /// helper must build what it sends. It does this only when both the PIN and name boxes are
        /// non-empty; otherwise it shows the ColumnEmpty message.
        /// </summary>
        private void WriteBlueBtn_Click(object sender, RoutedEventArgs e)
        {
            deviceSetAndRead = "bluetooth";
            if ((BluePinTxt.Text != "" && BlueNameTxt.Text != ""))
            {
                switch (DeviceType)
                {
                    case "USB":
                        // Only the USB branch disables the buttons before sending; the other
                        // transports go straight to their helper.
                        EnableOrDisableBtn(false);
                        USBConnectAndSendCmd("SetDevice", null, null, false);
                        break;
                    case "WIFI":
                        SocketConnectAndSendCmd("W", "SetDevice", null, null, false);
                        break;
                    case "RS232":
                        SerialPortConnect("SetDevice", null, null, false);
                        break;
                    case "Ethernet":
                        SocketConnectAndSendCmd("E", "SetDevice", null, null, false);
                        break;

                    default:
                        break;
                }
            }
            else
				System.Windows.MessageBox.Show(this.FindResource("ColumnEmpty") as string);
        }

        /// <summary>
        /// Same pattern as the Wi-Fi default button but with "&amp;DEFAULT,b", and no timer window
        /// is opened afterwards.
        /// </summary>
        private void DefaultBlueBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&DEFAULT,b\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&DEFAULT,b\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&DEFAULT,b\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&DEFAULT,b\r\n", null, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Queries the Bluetooth MAC in "ReceiveString" mode. The transport letter in the command
        /// matches the branch.
        /// </summary>
        private void QueryBTMacBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {

                case "USB":
                    USBConnectAndSendCmd("ReceiveString", "&BT_MAC,U\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "ReceiveString", "&BT_MAC,W\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("ReceiveString", "&BT_MAC,R\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "ReceiveString", "&BT_MAC,E\r\n", null, false);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Restores settings from SettingFile.gns in the working directory using BinaryFormatter.
        /// On success it fills the settings panels, marks the data as read, enables WriteGNBtn and
        /// calls enableLengthColumn. A zero-length file shows GNSettingEmpty instead of attempting
        /// to deserialize.
        /// </summary>
        private void LoadFileBtn_Click(object sender, RoutedEventArgs e)
        {
            IFormatter formatter = new BinaryFormatter();
            Stream stream = null;
            try
            {
                stream = new FileStream(@"SettingFile.gns", FileMode.Open, FileAccess.Read, FileShare.Read);
                if (stream.Length != 0)
                {
                    // The cast throws InvalidCastException if the file holds a different root
                    // type. The general catch below reports that with the exception text.
                    GenricSettings obj = (GenricSettings)formatter.Deserialize(stream);
                    // The stream is closed here and again in finally; a second Close on a
                    // FileStream has no effect.
                    stream.Close();
                    LoadGNsettings(obj);
                    // The flag is set here, so the following check passes and the write button is
                    // enabled on every successful load.
                    isReadGNData = true;
                    if (isReadGNData)
                        WriteGNBtn.IsEnabled = true;
                    enableLengthColumn();
                }
                else
                    System.Windows.MessageBox.Show(this.FindResource("GNSettingEmpty") as string);
            }
            catch (FileNotFoundException)
            {
                // A missing settings file gets its own localised message rather than the raw
                // exception text.
                System.Windows.MessageBox.Show(this.FindResource("NotFoundSettingFile") as string);
            }
            //a corrupt, older or locked settings file
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            finally
            {
                // The null-conditional call covers the case where the FileStream constructor
                // itself threw and stream is still null.
                stream?.Close();
            }

        }
        /// <summary>
        /// Saves the settings panels to SettingFile.gns, but only when no text box and no combo box
        /// in GNPanelLeft or GNPanelRight is empty. FileMode.Create replaces any existing file, and
        /// FileShare.None keeps other readers out while writing. Only I/O and access errors are
        /// caught; a serialization failure is not handled here.
        /// </summary>
        private void SaveFileBtn_Click(object sender, RoutedEventArgs e)
        {
            bool isEmptyText = CheckTextBoxEmpty(GNPanelLeft, GNPanelRight);
            bool isEmptyCombo = CheckComboBoxEmpty(GNPanelLeft, GNPanelRight);
            if (!isEmptyText && !isEmptyCombo)
            {
                IFormatter formatter = new BinaryFormatter();
                //a settings file that is read-only or locked by another program
                try
                {
                    // The using block disposes the stream even if Serialize throws.
                    using (Stream stream = new FileStream(@"SettingFile.gns", FileMode.Create, FileAccess.Write, FileShare.None))
                        formatter.Serialize(stream, SaveGNsettings());
                }
                catch (IOException ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
            else
            {
                if (isEmptyText || isEmptyCombo)
                    System.Windows.MessageBox.Show(this.FindResource("ColumnEmpty") as string);
            }
        }
        /// <summary>
        /// Sends the command box text exactly as typed, in "Default" mode. Unlike the fixed
        /// commands in this file, no "\r\n" is appended, so the user must include any terminator
        /// the printer expects.
        /// </summary>
        private void SendCommandBtn_Click(object sender, RoutedEventArgs e)
        {
            String userCmd = CommandContentTxt.Text;
            // An empty box shows CommandEmpty and returns before any connection is attempted.
            if (CommandContentTxt.Text == "")
            {
                System.Windows.MessageBox.Show(this.FindResource("CommandEmpty") as string);
                return;
            }
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", userCmd, null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", userCmd, null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", userCmd, null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", userCmd, null, false);
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Lets the user pick any file and loads all of it into the binData field. It then calls
        /// the transport helper in "File" mode with no command text, so the helper sends from
        /// binData. Cancelling the dialog does nothing.
        /// </summary>
        private void SendFileBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() == true)
            {
                // FileShare.ReadWrite lets the file be read even while another program has it open
                // for writing.
                FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                BinaryReader binaryReader = new BinaryReader(fileStream);
                // Convert.ToInt32 throws OverflowException for files longer than int.MaxValue
                // bytes, so only files under about 2 GB can be sent.
                int datalength = System.Convert.ToInt32(fileStream.Length);
                binData = binaryReader.ReadBytes(datalength);
                fileStream.Close();
                binaryReader.Close();
                switch (DeviceType)
                {
                    case "USB":
                        USBConnectAndSendCmd("File", null, null, false);
                        break;
                    case "WIFI":
                        SocketConnectAndSendCmd("W", "File", null, null, false);
                        break;
                    case "RS232":
                        SerialPortConnect("File", null, null, false);
                        break;
                    case "Ethernet":
                        SocketConnectAndSendCmd("E", "File", null, null, false);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Opens the RTC window with the current DeviceType. It copies only the connection settings
        /// for that transport: the USB path, the Wi-Fi IP and port, the RS232 port name, or the
        /// Ethernet IP and port.
        /// </summary>
        private void RTCBtn_Click(object sender, RoutedEventArgs e)
        {
            RTC win = new RTC();
            win.DeviceType = DeviceType;
            switch (DeviceType)
            {
                case "USB":
                    win.USBpath = USBpath;
                    break;
                case "WIFI":
                    win.WIFIIPAddress = WIFIIPAddress;
                    win.WifiPortNo = WifiPortNo;
                    break;
                case "RS232":
                    win.RS232PortName = RS232PortName;
                    break;
                case "Ethernet":
                    win.EthernetIP = EthernetIP;
                    win.EthernetPort = EthernetPort;
                    break;
                default:
                    break;
            }
            windowInitial(win);
        }
        /// <summary>
        /// Sends "&amp;DEFAULT,f" in "Default" mode. No confirmation step exists in this handler.
        /// </summary>
        private void FactoryDefaultBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&DEFAULT,f\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&DEFAULT,f\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&DEFAULT,f\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&DEFAULT,f\r\n", null, false);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Sends the test-print command in "Default" mode. The same text is used for every
        /// transport.
        /// </summary>
        private void PrintTestPageBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&TESTPRINT,n\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&TESTPRINT,n\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&TESTPRINT,n\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&TESTPRINT,n\r\n", null, false);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Sends "&amp;CUT,1"; the backward handler below differs only in sending "&amp;CUT,0".
        /// </summary>
        private void CutForwardBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&CUT,1\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&CUT,1\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&CUT,1\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&CUT,1\r\n", null, false);
                    break;
                default:
                    break;
            }
        }
        private void CutBackwardBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&CUT,0\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&CUT,0\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&CUT,0\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&CUT,0\r\n", null, false);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Sends the AUTOBAS read in "ReceiveStrAuto" mode, with the transport letter as the third
        /// command field.
        /// </summary>
        private void QueryBasBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("ReceiveStrAuto", "&TEST,READ,U,AUTOBAS\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "ReceiveStrAuto", "&TEST,READ,W,AUTOBAS\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("ReceiveStrAuto", "&TEST,READ,R,AUTOBAS\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "ReceiveStrAuto", "&TEST,READ,E,AUTOBAS\r\n", null, false);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Sends the DISK ENABLE test command in "ReceiveStrMS" mode, with the transport letter as
        /// the third field.
        /// </summary>
        private void EnableMStorageBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("ReceiveStrMS", "&TEST,DISK,U,ENABLE\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "ReceiveStrMS", "&TEST,DISK,W,ENABLE\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("ReceiveStrMS", "&TEST,DISK,R,ENABLE\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "ReceiveStrMS", "&TEST,DISK,E,ENABLE\r\n", null, false);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the ChkFormat window first, then reads isFormat after windowInitial returns. A
        /// format command is sent only when isFormat is true at that moment.
        /// </summary>
        private void FormatDiskBtn_Click(object sender, RoutedEventArgs e)
        {
            windowInitial(new PrinterUtility.ChkFormat());
            if (isFormat)
            {
                switch (DeviceType)
                {
                    case "USB":
                        // The disk number comes from diskSelection, appended as the last field.
                        // For example, diskSelection 1 over USB gives "&TEST,DISK,U,FORMAT,1\r\n".
                        USBConnectAndSendCmd("ReceiveStrFormat", "&TEST,DISK,U,FORMAT," + diskSelection.ToString() + "\r\n", null, false);
                        break;
                    case "WIFI":
                        SocketConnectAndSendCmd("W", "ReceiveStrFormat", "&TEST,DISK,W,FORMAT," + diskSelection.ToString() + "\r\n", null, false);
                        break;
                    case "RS232":
                        SerialPortConnect("ReceiveStrFormat", "&TEST,DISK,R,FORMAT," + diskSelection.ToString() + "\r\n", null, false);
                        break;
                    case "Ethernet":
                        SocketConnectAndSendCmd("E", "ReceiveStrFormat", "&TEST,DISK,E,FORMAT," + diskSelection.ToString() + "\r\n", null, false);
                        break;

                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Asks for disk information in "ReceiveStrDInfo" mode, using the same diskSelection suffix
        /// as the format command but without any confirmation window.
        /// </summary>
        private void GetDiskInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("ReceiveStrDInfo", "&TEST,DISK,U,INFO," + diskSelection.ToString() + "\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "ReceiveStrDInfo", "&TEST,DISK,W,INFO," + diskSelection.ToString() + "\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("ReceiveStrDInfo", "&TEST,DISK,R,INFO," + diskSelection.ToString() + "\r\n", null, false);
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "ReceiveStrDInfo", "&TEST,DISK,E,INFO," + diskSelection.ToString() + "\r\n", null, false);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Converts a dot count to display text in the current unitType: mm with one decimal, cm
        /// with two, inch with three, dot unchanged. While PrinterDPI is still 0 the raw count is
        /// returned whatever the unit. An unitType outside the four cases returns null.
        /// </summary>
        private string ChkDPIandChangePixelToUnit(int pixel)
        {
            string value = null;
            if (UnitChange.PrinterDPI != 0)
            {
                switch (unitType)
                {
                    case "dot":
                        value = pixel.ToString();
                        break;
                    case "mm":
                        value = UnitChange.PixeltoMillim(pixel).ToString("0.0");
                        break;
                    case "cm":
                        value = UnitChange.PixeltoCm(pixel).ToString("0.00");
                        break;
                    case "inch":
                        value = UnitChange.PixeltoInch(pixel).ToString("0.000");
                        break;
                }
            }
            else
                value = pixel.ToString();
            return value;
        }

        /// <summary>
        /// The inverse of the method above. It turns a value in the current unit into a dot count
        /// through UnitChange. With "dot", or while PrinterDPI is 0, the double is cast to int,
        /// which truncates, so 2.7 becomes 2. An unrecognised unitType returns 0.
        /// </summary>
        private int ChkDPIandChangeUnitToPixel(double unit)
        {
            int value = 0;
            if (UnitChange.PrinterDPI != 0)
            {
                switch (unitType)
                {
                    case "dot":
                        value = (int)unit;
                        break;
                    case "mm":
                        value = UnitChange.MillimtoPixel(unit);
                        break;
                    case "cm":
                        value = UnitChange.CmtoPixel(unit);
                        break;
                    case "inch":
                        value = UnitChange.InchtoPixel(unit);
                        break;

                }
            }
            else
                value = (int)unit;
            return value;
        }

        /// <summary>
        /// Decodes one device-information reply whose fields begin at offset addFBLen. The layout
        /// is: bytes 0–13 bootstrap text, 14–15 option flags, 16–31 U-Boot text, 32–47 kernel text,
        /// 48–75 serial number, 76–107 module name, then four 32-bit little-endian values at 108,
        /// 112, 116, 120 and the DPI at 124. The buffer must hold at least 128 + addFBLen bytes, or
        /// indexing throws. Each UI update goes through Dispatcher.Invoke, which waits for the UI
        /// thread, so the boxes fill in order before the DPI is stored.
        /// </summary>
        private void SetPIColumnData(byte[] buffer, int addFBLen)
        {

            string tmp = null;
            int tmpValue = 0;
            for (int i = 0 + addFBLen; i < 14 + addFBLen; i++)
                tmp += System.Convert.ToChar(buffer[i]).ToString();
            if (tmp.Contains("B:"))
                tmp = tmp.Remove(0, 2);
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), BootstrapVersionTxt, tmp);
            tmp = null;

            tmpValue = 0;
            // Builds a little-endian value: byte j is shifted left by 8×j, so bytes 0x05, 0x01
            // give 0x0105 = 261. Only two bytes are read here, unlike the four-byte counters
            // below.
            for (int i = 14 + addFBLen, j = 0; i < 16 + addFBLen; i++, j++)
                tmpValue |= buffer[i] << j * 8;

            Console.WriteLine(tmpValue & Config.SET_OPTION_DEVICE_ETH);
            // The assembled flags go to getOptionDevice on the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new getOptionDeviceDelegate(getOptionDevice), tmpValue);
            tmpValue = 0;

            for (int i = 16 + addFBLen; i < 32 + addFBLen; i++)
                tmp += System.Convert.ToChar(buffer[i]).ToString();
            if (tmp.Contains("U:"))
                tmp = tmp.Remove(0, 2);
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), uBootVersionTxt, tmp);
            tmp = null;

            //kernelVersion
            for (int k = 32 + addFBLen; k < 48 + addFBLen; k++)
                tmp += System.Convert.ToChar(buffer[k]).ToString();
            // Every comma in the kernel text is removed, not just one.
            if (tmp.Contains(","))
                tmp = tmp.Replace(",", "");
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), KernelVersionTxt, tmp);
            tmp = null;
            //SN
            for (int i = 48 + addFBLen; i < 76 + addFBLen; i++)
                tmp += System.Convert.ToChar(buffer[i]).ToString();
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), PirnterSNTxt, tmp);
            tmp = null;
            //Printer Module name
            for (int i = 76 + addFBLen; i < 108 + addFBLen; i++)
            {
                tmp += System.Convert.ToChar(buffer[i]).ToString();
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), PirnterModuleNameTxt, tmp);
            tmp = null;
            tmpValue = 0;
            // Four bytes form a 32-bit counter. For example, 0x10, 0x27, 0x00, 0x00 gives 10000. A
            // top byte of 0x80 or more makes the int negative, and it is shown as negative.
            for (int i = 108 + addFBLen, j = 0; i < 112 + addFBLen; i++, j++)
                tmpValue |= buffer[i] << j * 8;
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), PrintedLengthTxt, tmpValue.ToString());
            tmpValue = 0;
            for (int i = 112 + addFBLen, j = 0; i < 116 + addFBLen; i++, j++)
                tmpValue |= buffer[i] << j * 8;
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), PrintedLabelsTxt, tmpValue.ToString());
            tmpValue = 0;
            for (int i = 116 + addFBLen, j = 0; i < 120 + addFBLen; i++, j++)
                tmpValue |= buffer[i] << j * 8;
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), CuttedCountTxt, tmpValue.ToString());
            tmpValue = 0;
            for (int i = 120 + addFBLen, j = 0; i < 124 + addFBLen; i++, j++)
                tmpValue |= buffer[i] << j * 8;
            // This value is not written to a text box; it goes to showPrinterStatus to be
            // interpreted.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new showPrinterStatusDelegate(showPrinterStatus), tmpValue);
            tmpValue = 0;
            for (int i = 124 + addFBLen, j = 0; i < 128 + addFBLen; i++, j++)
                tmpValue |= buffer[i] << j * 8;
            // Stores the DPI globally, which switches ChkDPIandChangePixelToUnit and
            // ChkDPIandChangeUnitToPixel from raw dot pass-through to real conversion. For
            // example, 0x2C, 0x01, 0x00, 0x00 gives 300.
            UnitChange.PrinterDPI = tmpValue;
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), DPITxt, tmpValue.ToString() + "(dpi)");
            // The buttons are re-enabled and the LoadOK message shown only after every field has
            // been written.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new EnableOrDisableBtnDelegate(EnableOrDisableBtn), true);
            this.Dispatcher.Invoke(DispatcherPriority.Background, new MessageBoxUIUpdateDelegate(MessageBoxUIUpdate), this.FindResource("LoadOK") as string);
            // On the first decoded reply over USB, it follows up with the "GN" request pair.
            // isGetDPI is then set to true, so later replies skip this request. This step also
            // runs on a worker thread without going through the dispatcher.
            if (isGetDPI == false && DeviceType == "USB")
    				USBConnectAndSendCmd("GN", "&GET,GN,U,s\r\n", "&GET,GN,U,d\r\n", false);
            isGetDPI = true;
        }
    }
}
