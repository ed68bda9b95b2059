/*
 * Builds the binary "&SET" commands that write edited printer settings back to the device, and
 * runs exchanges with the printer over the serial port, as part of MainWindow. Four converters
 * (general, sensor, system and device) each start from the buffer or struct last read back. They
 * overwrite the fields the user edited and wrap the payload as
 * "&SET,<group>,<interface>,<length>," followed by the payload and CRLF. General and sensor data
 * are flat arrays of four-byte integer slots written by changeToGNData and changeToSensorData,
 * while system and device data are structs serialised by StructToBytes. SerialPortConnect reopens
 * the port and picks a converter or raw command by dataType. For reads it polls RS232Connect's
 * shared flags and received data, then hands the reply to the matching column setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PirnterUtility.Struct.SystemSettings;
using PirnterUtility.Struct.GenericSettings;
using PirnterUtility.Struct.CommInterfaceSetting;
using System.IO;
using PirnterUtility.Tool;
using System.Runtime.InteropServices;
using System.IO.Ports;
using InTheHand.Net;
using System.Windows.Threading;
using Microsoft.Win32;
using Link.WPF.Toolkit;


namespace PirnterUtility
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region setting data
        /// <summary>
        /// Returns the complete GN write command for the given interface letter; SerialPortConnect
        /// passes "R". It edits the shared GNData buffer in place, so the new values stay in GNData
        /// after the call and a later call starts from them.
        /// </summary>
        private byte[] ConvertGNColumntoArray(string Interface)
        {
            // A zero DPI only shows the warning. The method carries on, and the length fields
            // below still go through ChkDPIandChangeUnitToPixel with that DPI.
            if (UnitChange.PrinterDPI == 0)
            {
                MessageBox.Show(this.FindResource("NoDPIError") as string);
            }
            if (GNData != null)
            {
                // A buffer whose decoded text contains "FB" is treated as a device reply that
                // still has its framing. The first three and last two bytes are removed so that
                // slot 0 starts at byte 0. For example, a 333-byte reply becomes 328 bytes.
                if (System.Text.Encoding.Default.GetString(GNData).Contains("FB"))
                {
                    List<byte> GNList = GNData.ToList();
                    for (int i = 0; i < 3; i++)
                    {
                        GNList.RemoveAt(0);
                    }
                    // Each removal takes the current last byte, so the two calls drop the final
                    // two bytes.
                    GNList.RemoveAt(GNList.Count - 1);
                    GNList.RemoveAt(GNList.Count - 1);
                    GNData = GNList.ToArray();
                }
            }
            else
            {
                // With nothing read back, fields start at zero. 328 bytes gives 82 four-byte
                // slots, indexes 0 to 81.
                GNData = new byte[328];
            }

            int CutNumber = 0;
            double tmpValue = 0;
            // Each block below runs only when its Config flag is set. Fields the user did not
            // touch keep the bytes read from the printer, or zero in the default buffer.
            if (Config.isSpeedChanged)
            {
                // Speed is stored one above the combo index, so index 0 is written as 1. Density,
                // thermal mode, direction and mirror store the index unchanged.
                changeToGNData(4, SpeedCom.SelectedIndex + 1);
            }
            if (Config.isDensityChanged)
            {
                changeToGNData(5, DensityCom.SelectedIndex);
            }
            if (Config.isThermalChanged)
            {
                changeToGNData(6, ThermalModeCom.SelectedIndex);
            }

            if (Config.isDirectionChanged)
            {
                changeToGNData(7, DirectionCom.SelectedIndex);
            }
            if (Config.isMirrorChanged)
            {
                changeToGNData(8, MirrorCom.SelectedIndex);
            }
            if (Config.isReferenceXChanged)
            {
                // double.Parse throws on empty or non-numeric text. Nothing in this method catches
                // it, so the exception leaves before clearGNFlag runs and every flag stays set.
                tmpValue = double.Parse(ReferenceXTxt.Text);
                // ChkDPIandChangeUnitToPixel turns the entered length into the integer stored in
                // slot 9, which is bytes 36 to 39. Slots 10 and 14 to 20 below take their lengths
                // the same way.
                changeToGNData(9, ChkDPIandChangeUnitToPixel(tmpValue));

            }
            if (Config.isReferenceYChanged)
            {
                tmpValue = double.Parse(ReferenceYTxt.Text);
                changeToGNData(10, ChkDPIandChangeUnitToPixel(tmpValue));
            }
            if (Config.isDrawReverseChanged)
            {
                changeToGNData(11, DrawReverseCom.SelectedIndex);
            }
            if (Config.isTypeComChanged)
            {
                // Only the label type write is wrapped. An exception from it is written to the
                // console, and the remaining fields are still processed.
                try
                {
                    changeToGNData(12, TypeCom.SelectedIndex);
                }
                catch(Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
            if (Config.isLabelTypeChanged)
            {
                changeToGNData(13, LabelTypeCom.SelectedIndex);
            }
            if (Config.isLabelWidthChanged)
            {
                tmpValue = double.Parse(LabelWidthTxt.Text);
                changeToGNData(14, ChkDPIandChangeUnitToPixel(tmpValue));

            }
            if (Config.isLabelHeightChanged)
            {
                tmpValue = double.Parse(LabelHeightTxt.Text);
                changeToGNData(15, ChkDPIandChangeUnitToPixel(tmpValue));

            }
            if (Config.isGapDistanceChanged)
            {
                tmpValue = double.Parse(GapDistanceTxt.Text);
                changeToGNData(16, ChkDPIandChangeUnitToPixel(tmpValue));
            }
            if (Config.isGapOffsetChanged)
            {
                tmpValue = double.Parse(GapOffsetTxt.Text);
                changeToGNData(17, ChkDPIandChangeUnitToPixel(tmpValue));

            }
            if (Config.isBlineThicknessChanged)
            {
                tmpValue = double.Parse(BLineThicknessTxt.Text);
                changeToGNData(18, ChkDPIandChangeUnitToPixel(tmpValue));

            }
            if (Config.isBlineFeedLenChanged)
            {
                tmpValue = double.Parse(BLineFeedLenTxt.Text);
                changeToGNData(19, ChkDPIandChangeUnitToPixel(tmpValue));

            }
            if (Config.isContinueOffsetChanged)
            {
                tmpValue = double.Parse(ContinueOffsetTxt.Text);
                changeToGNData(20, ChkDPIandChangeUnitToPixel(tmpValue));

            }
            if (Config.isCutNumberChanged)
            {
                // The cut count is written as entered, with no unit conversion. int.Parse throws
                // on text that is not a whole number.
                CutNumber = int.Parse(CutNumberTxt.Text);
                changeToGNData(21, CutNumber);
            }
            if (Config.isCutActionChanged)
            {
                changeToGNData(22, CutActionCom.SelectedIndex);
            }
            if (Config.isCutModeChanged)
            {
                changeToGNData(23, CutModeCom.SelectedIndex);
            }
            if (Config.isAfterPrintChanged)
            {
                // Post-print action goes into slot 25 and on-demand into slot 26. Slot 24 is not
                // written by this method.
                changeToGNData(25, PostPrintActionCom.SelectedIndex);
            }

            if (Config.isOnDemandChanged)
            {
                changeToGNData(26, OnDemandCom.SelectedIndex);
            }
            if (Config.isCoverCloseAutoFeedComChanged)
            {
                // Cover-close auto-feed sits in slot 56, at byte offset 224.
                changeToGNData(56, CoverCloseAutoFeedCom.SelectedIndex);
            }
            if (Config.isReverseSensorChanged)
            {
                // The byte offset is 81*4 = 324, the last slot of the 328-byte default buffer,
                // where SetGNColumnData reads the reverse sensor back.
                changeToGNData(81, ReverseSensorCom.SelectedIndex);
            }
            // The flags are cleared only after every field has been written. The next call
            // therefore rewrites only the fields changed after this one.
            clearGNFlag();
            int dataLenth = GNData.Length;
            // For example, a 328-byte buffer with Interface "R" gives the header "&SET,GN,R,328,".
            // The length counts the payload bytes only, not the header or the trailing CRLF.
            string sizeCmdStr = "&SET,GN," + Interface + "," + dataLenth.ToString() + ",";
            // The header and CRLF contain only ASCII characters, which Encoding.Default encodes as
            // one byte each.
            byte[] sizeCmd = Encoding.Default.GetBytes(sizeCmdStr);
            byte[] Type = Encoding.Default.GetBytes("\r\n");

            // The command is built in a fixed order: header bytes, then the raw payload, then
            // CRLF.
            List<byte> myByte = new List<byte>();
            for (int i = 0; i < sizeCmd.Length; i++)
            {
                myByte.Add(sizeCmd[i]);

            }
            for (int i = 0; i < GNData.Length; i++)
            {
                myByte.Add(GNData[i]);

            }
            for (int i = 0; i < Type.Length; i++)
            {
                myByte.Add(Type[i]);

            }
            return myByte.ToArray();
        }
        /// <summary>
        /// Writes intVALUE into the four-byte slot at index, covering bytes index*4 to index*4+3.
        /// BitConverter uses the machine's byte order, which is little-endian on usual Windows
        /// hardware, so index 5 with value 3 puts 03 00 00 00 into bytes 20 to 23. GNData must be
        /// non-null and hold at least (index+1)*4 bytes, or the write throws
        /// IndexOutOfRangeException; slot 81 needs all 328 bytes.
        /// </summary>
        public void changeToGNData(int index, int intVALUE)
        {

            byte[] temp = new byte[4];
            temp = BitConverter.GetBytes(intVALUE);
            for (int i = index * 4; i < (index + 1) * 4; i++)
            {
                GNData[i] = temp[i - index * 4];
            }

        }
        /// <summary>
        /// Unlike the GN and sensor converters, this rebuilds every system field from its control
        /// on each call, with no change flags, and serialises the SYS struct.
        /// </summary>
        private byte[] ConvertSYSColumntoArray(string Interface)
        {
            SYS.slCharBits = CharBitCom.SelectedIndex;
            // When no code page is selected (SelectedIndex is -1), zero is stored and getCodePage
            // is not called.
            if (CodePageCom.SelectedIndex != -1)
                SYS.slCodePage = getCodePage();
            else
                SYS.slCodePage = 0;
            SYS.slStorageDeviceSel = StorageDevCom.SelectedIndex;
            SYS.slEnParserAuto = AutoEmulateCom.SelectedIndex;
            SYS.slEmulationType = getEmulationType();
            SYS.slKBD_Country = getKBDCountry();
            SYS.slLCD_Language = LcdLanCom.SelectedIndex;
            SYS.assAutoRunFile = AutoRunFileTxt.Text;

            // StructToBytes marshals the struct chosen by SYSTEM_SETTING into its unmanaged
            // layout. The field order and packing of that struct therefore decide the payload
            // bytes.
            SYSData= StructToBytes(SYSTEM_SETTING);
            int dataLenth = SYSData.Length;
            // Same framing as the GN command, with the group code "SY".
            string sizeCmdStr = "&SET,SY," + Interface + "," + dataLenth.ToString() + ",";
            byte[] sizeCmd = Encoding.Default.GetBytes(sizeCmdStr);
            byte[] Type = Encoding.Default.GetBytes("\r\n");
            List<byte> myByte = new List<byte>();
            for (int i = 0; i < sizeCmd.Length; i++)
            {
                myByte.Add(sizeCmd[i]);

            }
            for (int i = 0; i < SYSData.Length; i++)
            {
                myByte.Add(SYSData[i]);

            }
            for (int i = 0; i < Type.Length; i++)
            {
                myByte.Add(Type[i]);

            }
            // SYSData is overwritten with the framed command, so after this call it holds the
            // header and CRLF as well as the struct bytes.
            SYSData = myByte.ToArray();
            return SYSData;
        }
        /// <summary>
        /// Follows the same steps as the GN converter, applied to the SensorData buffer and framed
        /// with the group code "SR".
        /// </summary>
        private byte[] ConvertSensorColumntoArray(string Interface)
        {
            #region Sensor data convert
            if (SensorData != null)
            {
                // Same framing strip as for GNData: three bytes come off the front and two off the
                // end.
                if (System.Text.Encoding.Default.GetString(SensorData).Contains("FB"))
                {
                    List<byte> SensorList = SensorData.ToList();
                    for (int i = 0; i < 3; i++)
                    {
                        SensorList.RemoveAt(0);
                    }
                    SensorList.RemoveAt(SensorList.Count - 1);
                    SensorList.RemoveAt(SensorList.Count - 1);
                    SensorData = SensorList.ToArray();
                }
            }
            else
            {
                // The 96-byte default gives 24 four-byte slots. Only slots 0 to 5 are written
                // below.
                SensorData = new byte[96];
            }
            // All sensor writes share one try block. If one throws, the writes after it are
            // skipped, but clearSensorFlag still runs afterwards.
            try
            {
                if (Config.isAutoRefLevelChanged)
                {
                    changeToSensorData(0, AutoRefLevelCom.SelectedIndex);

                }
                if (Config.isAutoSeeLevelChanged)
                {
                    changeToSensorData(1, AutoSeeLevelCom.SelectedIndex);

                }
                if (Config.isManRefEmitLevelChanged)
                {
                    // The manual emit levels are stored one above the combo index. The auto levels
                    // and read levels store the index as is.
                    changeToSensorData(2, ManRefEmitLevelCom.SelectedIndex+1);

                }
                if (Config.isManSeeEmitLevelChanged)
                {
                    changeToSensorData(3, ManSeeEmitLevelCom.SelectedIndex+1);

                }
                if (Config.isManRefReadLevelChanged)
                {
                    changeToSensorData(4, ManRefReadLevelCom.SelectedIndex);
                    Console.WriteLine("m_r_read:" + ManRefReadLevelCom.SelectedIndex);
                }
                if (Config.isManSeeReadLevelChanged)
                {

                    changeToSensorData(5, ManSeeReadLevelCom.SelectedIndex);
                    Console.WriteLine("m_s_read:" + ManSeeReadLevelCom.SelectedIndex);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            clearSensorFlag();
            #endregion

            int dataLenth = SensorData.Length;
            // For example, the default 96-byte buffer gives the header "&SET,SR,R,96,".
            string sizeCmdStr = "&SET,SR," + Interface + "," + dataLenth.ToString() + ",";
            byte[] sizeCmd = Encoding.Default.GetBytes(sizeCmdStr);
            byte[] Type = Encoding.Default.GetBytes("\r\n");

            List<byte> myByte = new List<byte>();
            for (int i = 0; i < sizeCmd.Length; i++)
            {
                myByte.Add(sizeCmd[i]);

            }
            for (int i = 0; i < SensorData.Length; i++)
            {
                myByte.Add(SensorData[i]);

            }
            for (int i = 0; i < Type.Length; i++)
            {
                myByte.Add(Type[i]);

            }
            return myByte.ToArray();
        }
        /// <summary>
        /// This is the sensor-buffer twin of changeToGNData, using the same four-byte little-endian
        /// slot layout.
        /// </summary>
        public void changeToSensorData(int index, int intVALUE)
        {

            // SensorData must hold at least (index+1)*4 bytes, so slot 5 needs 24 bytes.
            byte[] temp = new byte[4];
            temp = BitConverter.GetBytes(intVALUE);
            for (int i = index * 4; i < (index + 1) * 4; i++)
            {
                SensorData[i] = temp[i - index * 4];
            }
        }
        /// <summary>
        /// Which fields are refreshed depends on deviceSetAndRead and on whether CIFS already holds
        /// data for that interface: a non-null address or name, or a nonzero baud rate. If neither
        /// is true, CIFS is serialised unchanged.
        /// </summary>
        private byte[] ConvertDeviceColumntoArray(string Interface)
        {
            #region Net device data convert
            if (deviceSetAndRead == "ethernet" && CIFS.ausEthernet_IP != null)
            {
                // Each address text gets ".0.0.0.0" appended before
                // ConvertTool.StringToHexToByteArray turns it into the byte array stored in the
                // struct.
                CIFS.ausEthernet_IP = ConvertTool.StringToHexToByteArray(NetIPTxt.Text + ".0.0.0.0");
                CIFS.ausEthernet_NetMask = ConvertTool.StringToHexToByteArray(NetMaskTxt.Text + ".0.0.0.0");
                CIFS.ausEthernet_Gateway = ConvertTool.StringToHexToByteArray(NetGatewayTxt.Text + ".0.0.0.0");
                // ushort.Parse throws on empty, non-numeric or out-of-range text such as 70000.
                // Nothing here catches it.
                CIFS.umEthernet_PortNum = ushort.Parse(NetPortNoTxt.Text);
                CIFS.assNETName = NetPrinterNameTxt.Text;
                // Only combo indexes 0 and 1 are mapped. Any other index leaves the previous DHCP
                // value in CIFS.
                if (NetIPModeCom.SelectedIndex == 0)
                {
                    CIFS.umEthernet_EnDHCP = 0;
                }
                else if (NetIPModeCom.SelectedIndex == 1)
                {
                    CIFS.umEthernet_EnDHCP = 1;
                }
                // ulReInitialDevice is set to the InterfaceEnum value of the interface being
                // edited. The other branches set their own interface.
                CIFS.ulReInitialDevice = (uint)InterfaceEnum.Ethernet;

            }
            else if (deviceSetAndRead == "rs232" && CIFS.ulRS232_BaudRate != 0)
            {
                // The baud rate is the selected item's text parsed as a number. With nothing
                // selected, SelectedItem is null and the ToString call throws.
                CIFS.ulRS232_BaudRate = uint.Parse(BaudRateCom.SelectedItem.ToString());
                // Data bits map index 0 to 7 and index 1 to 8. Stop bits below map 0 to 1 and 1 to
                // 2. Any other index keeps the old value.
                if (DatabitsCom.SelectedIndex == 0)
                {
                    CIFS.umRS232_DataBits = 7;
                }
                else if (DatabitsCom.SelectedIndex == 1)
                {
                    CIFS.umRS232_DataBits = 8;
                }
                // Parity and flow control store the combo index directly.
                CIFS.umRS232_Parity = (ushort)ParityCom.SelectedIndex;
                if (StopBitsCom.SelectedIndex == 0)
                {
                    CIFS.umRS232_StopBits = 1;
                }
                else if (StopBitsCom.SelectedIndex == 1)
                {
                    CIFS.umRS232_StopBits = 2;
                }
                CIFS.umRS232_FlowCtrl = (ushort)FlowControlCom.SelectedIndex;
                CIFS.ulReInitialDevice = (uint)InterfaceEnum.RS232;
            }
            else if (deviceSetAndRead == "wifi" && CIFS.ausWifi_IP != null)
            {
                CIFS.ausWifi_IP = ConvertTool.StringToHexToByteArray(IPTxt.Text + ".0.0.0.0");
                CIFS.ausWifi_Gateway = ConvertTool.StringToHexToByteArray(GatewayTxt.Text + ".0.0.0.0");
                CIFS.ausWifi_NetMask = ConvertTool.StringToHexToByteArray(MaskTxt.Text + ".0.0.0.0");
                CIFS.umWifi_PortNum = ushort.Parse(PortNoTxt.Text);
                // Unlike the Ethernet branch, the Wi-Fi DHCP field takes the combo index directly,
                // without checking its range.
                CIFS.umWifi_EnDHCP = (ushort)IPModeCom.SelectedIndex;
                // Convert.ToByte throws OverflowException when nothing is selected, because the
                // index is then -1.
                CIFS.usWifi_Mode = System.Convert.ToByte(WifiModeCom.SelectedIndex);
                // Encryption index 0 is stored as 3 and index 1 as 4. Authentication index 0 is
                // stored as 2 and index 1 as 3. Other indexes leave the fields unchanged.
                if (EncryptCom.SelectedIndex == 0)
                {
                    CIFS.usWifi_EncryptAlgorithm = 3;
                }
                else if (EncryptCom.SelectedIndex == 1)
                {
                    CIFS.usWifi_EncryptAlgorithm = 4;
                }
                if (AuthCom.SelectedIndex == 0)
                {
                    CIFS.usWifi_AuthMode = 2;
                }
                else if (AuthCom.SelectedIndex == 1)
                {
                    CIFS.usWifi_AuthMode = 3;
                }
                CIFS.assWifi_AP_Name = APNameTxt.Text;
                CIFS.assAPSSID = APSSIDTxt.Text;
                CIFS.assPassword = PwdTxt.Text;
                CIFS.ulReInitialDevice = (uint)InterfaceEnum.Wifi;
            }
            else if (deviceSetAndRead == "bluetooth" && CIFS.ausBTDeviceName != null)
            {
                // The PIN buffer is fixed at 8 bytes: the encoded PIN is copied up to that length
                // and unused bytes stay zero.
                int tempLength = Math.Min(Encoding.Default.GetBytes(BluePinTxt.Text).Length, 8);
                CIFS.ausBTDeviceName = BlueNameTxt.Text;
                string instr = BluePinTxt.Text;
                byte[] PINBytes = new byte[8];
                for (int i = 0; i < tempLength; i++)
                {
                    // For example, PIN "1234" gives 31 32 33 34 followed by four zero bytes. A PIN
                    // longer than eight bytes is cut to its first eight.
                    PINBytes[i] = Encoding.Default.GetBytes(instr)[i];
                }
                CIFS.ausBTPincode = PINBytes;
                CIFS.ulReInitialDevice = (uint)InterfaceEnum.Bluetooth;
            }
            #endregion
            // The struct is serialised after the edits, so it carries the fields changed above
            // together with every other field read back earlier.
            DeviceData = StructToBytes(DEVICE_SETTING);


            int dataLenth = DeviceData.Length;

            // The header length is taken before the two zero bytes below are inserted, so it
            // equals the struct size alone.
            string sizeCmdStr = "&SET,DV," + Interface + "," + dataLenth.ToString() + ",";
            byte[] sizeCmd = Encoding.Default.GetBytes(sizeCmdStr);
            byte[] Type = Encoding.Default.GetBytes("\r\n");
            //Insert NULL for end of machine
            List<byte> myByte = new List<byte>();
            for (int i = 0; i < sizeCmd.Length; i++)
            {
                myByte.Add(sizeCmd[i]);

            }
            for (int i = 0; i < DeviceData.Length; i++)
            {
                myByte.Add(DeviceData[i]);

            }
            // With a list of N bytes, the first zero goes in at position N-4. The list then has
            // N+1 bytes, so the second zero goes in at N-3, just after the first. Both zeros end
            // up in front of the struct's last four bytes, and CRLF is appended after them.
            myByte.Insert(myByte.Count - 4, 0);
            myByte.Insert(myByte.Count - 4, 0);
            for (int i = 0; i < Type.Length; i++)
            {
                myByte.Add(Type[i]);

            }
            // DeviceData keeps the framed command after this call, not the bare struct bytes.
            DeviceData = myByte.ToArray();
            return DeviceData;
        }

        /// <summary>
        /// Copies one of three settings structs into a byte array in its marshalled layout.
        /// Selector 0 is CIFS as DEVICE_SETTING, 1 is GNS as GN_SETTING and 2 is SYS as SY_SETTING.
        /// Any other selector leaves the size at 0 and returns an empty array.
        /// </summary>
        public byte[] StructToBytes(int sendStructType)
        {  //StructToBytes
            int dataSize = 0;
            switch (sendStructType)
            {
                case 0:
                    dataSize = Marshal.SizeOf(typeof(DEVICE_SETTING));
                    break;
                case 1:
                    dataSize = Marshal.SizeOf(typeof(GN_SETTING));
                    break;
                case 2:
                    dataSize = Marshal.SizeOf(typeof(SY_SETTING));
                    break;
                default:
                    break;
            }
            byte[] structData = new byte[dataSize];
            // The unmanaged buffer is freed in the finally block, whether marshalling succeeds or
            // throws, and before the caller receives structData.
            IntPtr ptrStruct = Marshal.AllocHGlobal(dataSize);

            try
            {
                // This switch has to pick the same case as the first one, so that the struct
                // written matches the size allocated.
                switch (sendStructType)
                {
                    case 0:
                        Marshal.StructureToPtr(CIFS, ptrStruct, true);
                        Marshal.Copy(ptrStruct, structData, 0, dataSize);

                        break;
                    case 1:
                        Marshal.StructureToPtr(GNS, ptrStruct, true);
                        Marshal.Copy(ptrStruct, structData, 0, dataSize);

                        break;
                    case 2:
                        Marshal.StructureToPtr(SYS, ptrStruct, true);
                        Marshal.Copy(ptrStruct, structData, 0, dataSize);
                        break;
                    default:
                        break;
                }
                return structData;
            }
            finally
            {
                Marshal.FreeHGlobal(ptrStruct);
            }
        }
        #endregion

        #region Serial port connect
        /// <summary>
        /// Runs one exchange with the printer over the serial port named by RS232PortName, with
        /// dataType choosing the exchange. sizeCmd carries the command text for raw sends and
        /// reads, dataCmd goes out with read requests, and isSetWifi decides what follows a
        /// successful device write. The waiting loops read RS232Connect's isSettingOK, isTimeout,
        /// isReceiveData and mReceiveData, so they rely on those being changed outside this method.
        /// </summary>
        private void SerialPortConnect(string dataType, string sizeCmd, string dataCmd, bool isSetWifi)
        {
            // Closing first means each exchange starts from a new open with the current port name.
            RS232Connect.CloseSerialPort();

            if (RS232PortName != null)
            {
                // The exchange branch runs when OpenSerialPort returns false.
                if (!RS232Connect.OpenSerialPort(RS232PortName, this.FindResource("CannotOpenComport") as string))
                {
                    byte[] inBytes;
                    // The GN, sensor and system writes build their payload with interface letter
                    // "R". They pass the success and failure message resources on to
                    // SerialPortSendCMD.
                    if (dataType == "SetGN")
                    {
                        inBytes = ConvertGNColumntoArray("R");

                        RS232Connect.SerialPortSendCMD("Set", inBytes, null, this.FindResource("SettingComplete") as string, this.FindResource("SetFail") as string, isSetWifi);

                    }
                    else if (dataType == "SetSensor")
                    {
                        inBytes = ConvertSensorColumntoArray("R");
                        RS232Connect.SerialPortSendCMD("Set", inBytes, null, this.FindResource("SettingComplete") as string, this.FindResource("SetFail") as string, isSetWifi);
                    }
                    else if (dataType == "SetSys")
                    {
                        inBytes = ConvertSYSColumntoArray("R");
                        RS232Connect.SerialPortSendCMD("Set", inBytes, null, this.FindResource("SettingComplete") as string, this.FindResource("SetFail") as string, isSetWifi);
                    }
                    else if (dataType == "SetDevice")
                    {
                        inBytes = ConvertDeviceColumntoArray("R");
                        // Device writes use the GNSettingComplete message instead of
                        // SettingComplete.
                        bool temp = RS232Connect.SerialPortSendCMD("Set", inBytes, null, this.FindResource("GNSettingComplete") as string, this.FindResource("SetFail") as string, isSetWifi);
                        // temp is not reassigned inside the loop. While the send returns false,
                        // the loop leaves only once isSettingOK turns true, and it has no timeout
                        // check.
                        while (!temp)
                        {
                            // After a successful Wi-Fi change, a timer is started, the buttons are
                            // disabled and an AlertDialog is set up through windowInitial. Other
                            // device changes just re-enable the buttons.
                            if (RS232Connect.isSettingOK && isSetWifi)
                            {
                                startTimer();
                                EnableOrDisableBtn(false);
                                AlertDialog al = new AlertDialog();
                                windowInitial(al);
                                return;
                            }
                            if (RS232Connect.isSettingOK && !isSetWifi)
                            {
                                EnableOrDisableBtn(true);
                                return;
                            }
                        }
                    }
                    else if (dataType == "Default")
                    {
                        // Default sends the sizeCmd text as is, with no message resources.
                        inBytes = Encoding.Default.GetBytes(sizeCmd);
                        RS232Connect.SerialPortSendCMD("Default", inBytes, null, null, null, isSetWifi);
                    }
                    else if (dataType == "File")
                    {
                        // File sends the bytes already held in binData and ignores sizeCmd.
                        RS232Connect.SerialPortSendCMD("Default", binData, null, null, null, isSetWifi);
                    }
                    else if (dataType.Contains("ReceiveStr"))
                    {
                        // Every dataType containing "ReceiveStr" sends sizeCmd as a ReceiveString
                        // request. The exact name then picks the handler once data arrives.
                        inBytes = Encoding.Default.GetBytes(sizeCmd);
                        bool temp = RS232Connect.SerialPortSendCMD("ReceiveString", inBytes, null, null, null, isSetWifi);
                        // Polls until RS232Connect reports a timeout, which returns without
                        // calling any handler, or until mReceiveData is set.
                        while (!temp)
                        {
                            if (RS232Connect.isTimeout)
                            {
                                return;
                            }
                            if (RS232Connect.mReceiveData != null)
                            {
                                if (dataType.Equals("ReceiveString"))
                                {
                                    setEnquiryBTMacWindow(RS232Connect.mReceiveData);
                                }
                                else if (dataType.Equals("ReceiveStrAuto"))
                                {
                                    queryBASResult(System.Text.Encoding.Default.GetString(RS232Connect.mReceiveData));

                                }
                                else if (dataType.Equals("ReceiveStrMS"))
                                {
                                    // For the mass-storage and format replies, text containing
                                    // "OK" anywhere counts as success, and anything else as
                                    // failure.
                                    if (System.Text.Encoding.Default.GetString(RS232Connect.mReceiveData).Contains("OK"))
                                    {
                                        enableMStorageResult(true);
                                    }
                                    else
                                    {
                                        enableMStorageResult(false);
                                    }

                                }
                                else if (dataType.Equals("ReceiveStrFormat"))
                                {
                                    if (System.Text.Encoding.Default.GetString(RS232Connect.mReceiveData).Contains("OK"))
                                    {
                                        formatResult(true);
                                    }
                                    else
                                    {
                                        formatResult(false);
                                    }

                                }
                                else if (dataType.Equals("ReceiveStrDInfo"))
                                {
                                    string StrInfoTmp = Encoding.Default.GetString(RS232Connect.mReceiveData);
                                    setDiskInfo(StrInfoTmp);
                                }
                                else if (dataType.Equals("ReceiveStrBTName"))
                                {
                                    BTNameCompare(RS232Connect.mReceiveData);
                                }
                                // The method returns after the first non-null reply, even when
                                // dataType matches none of the names above.
                                return;
                            }
                        }
                    }
                    else if (dataType.Contains("APTest"))
                    {
                        // Polls until RS232Connect sets isReceiveData. If that flag turns true
                        // before mReceiveData is seen here, the loop ends without showing a
                        // message.
                        inBytes = Encoding.Default.GetBytes(sizeCmd);
                        RS232Connect.SerialPortSendCMD("APTest", inBytes, null, null, null, isSetWifi);
                        while (!RS232Connect.isReceiveData)
                        {
                            if (RS232Connect.mReceiveData != null)
                            {
                                // The character at offset 9 being "1" means the access point was
                                // found; a shorter reply counts as not found.
                                if (System.Text.Encoding.Default.GetString(RS232Connect.mReceiveData).PadRight(10).Substring(9, 1) == "1")
                                {
                                    MessageBox.Show(this.FindResource("SearchOK") as string);
                                }
                                else
                                {
                                    MessageBox.Show(this.FindResource("SearchFail") as string);
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Any other dataType is a read: sizeCmd goes out as a Size request
                        // together with dataCmd, and the reply is routed by dataType.
                        inBytes = Encoding.Default.GetBytes(sizeCmd);

                        bool temp = RS232Connect.SerialPortSendCMD("Size", inBytes, dataCmd, null, null, isSetWifi);
                        while (!temp)
                        {
                            if (RS232Connect.isTimeout)
                            {
                                return;
                            }
                            if (RS232Connect.mReceiveData != null)
                            {
                                Console.WriteLine("result:" + Encoding.Default.GetString(RS232Connect.mReceiveData));
                                if (dataType != null)
                                {
                                    if (dataType == "PI")
                                    {
                                        // PI, GN and SENSOR replies are parsed from the offset
                                        // held in Offset.Index.
                                        SetPIColumnData(RS232Connect.mReceiveData, (int)Offset.Index);
                                        return;
                                    }

                                    if (dataType == "GN")
                                    {
                                        SetGNColumnData(RS232Connect.mReceiveData, (int)Offset.Index);
                                        return;
                                    }

                                    if (dataType == "SENSOR")
                                    {
                                        SetSensorColumnData(RS232Connect.mReceiveData, (int)Offset.Index);
                                        return;
                                    }
                                    if (dataType == "DV")
                                    {
                                        // Device replies go to the parser for the interface named
                                        // in deviceSetAndRead. Any other value drops the reply.
                                        if (deviceSetAndRead == "rs232")
                                        {
                                            SetRS232ColumnData(RS232Connect.mReceiveData);
                                            return;
                                        }
                                        else if (deviceSetAndRead == "ethernet")
                                        {
                                            SetEthernetColumnData(RS232Connect.mReceiveData);
                                            return;
                                        }
                                        else if (deviceSetAndRead == "wifi")
                                        {
                                            SetWifiColumnData(RS232Connect.mReceiveData);
                                            return;
                                        }
                                        else if (deviceSetAndRead == "bluetooth")
                                        {
                                            SetBluetoothColumnData(RS232Connect.mReceiveData);
                                            return;
                                        }
                                        return;
                                    }
                                    if (dataType == "SYS")
                                    {
                                        setSysColumn(RS232Connect.mReceiveData);
                                        return;
                                    }
                                    if (dataType == "IP")
                                    {
                                        setEnquiryIPWindow(RS232Connect.mReceiveData);
                                        return;
                                    }
                                }
                                // An unlisted dataType also ends here, after the reply has been
                                // written to the console.
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no port chosen, the user is told, and the port is closed again with any
                // exception from the close ignored.
                MessageBox.Show(this.FindResource("NotSettingComport") as string);
                try
                {
                    RS232Connect.CloseSerialPort();
                }
                catch
                {

                }

            }

        }
        #endregion
    }
}
