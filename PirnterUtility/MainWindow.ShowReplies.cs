/*
 * Turns printer replies into what the settings window shows. The GN and sensor handlers store the
 * raw reply, read 4-byte little-endian integers at fixed offsets, and send each value to a combo
 * box or text box through Dispatcher.Invoke. The other setting handlers first pass the reply
 * through ConvertTool.removeRedundantByte when it contains "FB:", then map the bytes onto
 * SY_SETTING, DEVICE_SETTING or IP_INFO and set controls directly. The Ethernet, RS232, Wi-Fi and
 * Bluetooth handlers all overwrite the same CIFS field, so the last reply loaded replaces the
 * whole struct. Query handlers fill a new dialog and then show it with windowInitial.
 */
using GalaSoft.MvvmLight.CommandWpf;
using InTheHand.Net.Sockets;
using Microsoft.Win32;
using PirnterUtility.Struct;
using PirnterUtility.Tool;
using PrinterUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PirnterUtility.Struct.CommInterfaceSetting;
using PirnterUtility.Struct.SystemSettings;

namespace PirnterUtility
{
    public partial class MainWindow : Window
    {

        private void SetGNColumnData(byte[] buffer,int addFBLen)
        {
            // Keeps the whole reply, including any leading extra bytes, in GNData. Parsing below
            // reads from the buffer argument, not from this field.
            GNData = buffer;
            // Reused accumulator. It must be reset to 0 before each field, because each loop ORs
            // bytes in and would otherwise mix in the previous value.
            int data = 0;
            // A zero DPI only shows a warning. Parsing still goes on, so the length fields below
            // are still converted through ChkDPIandChangePixelToUnit.
            if (UnitChange.PrinterDPI == 0)
            {
                System.Windows.MessageBox.Show(FindResource("NoDPIError") as string);
            }
            
            // Each field is a 4-byte little-endian int starting at a fixed offset, shifted by
            // addFBLen leading bytes. Example with addFBLen 0: bytes 16..19 = 03 00 00 00 give 3.
            // If the top byte is 0x80 or more, the shift by 24 sets the sign bit and the result is
            // negative.
            for (int i = 16 + addFBLen, j = 0; i < 20 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }

            // The speed value is stored one higher than the combo index. A decoded 3 selects index
            // 2. Dispatcher.Invoke blocks until the UI thread has applied each update, so the
            // updates happen in field order.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), SpeedCom,new object[] {data - 1 });
            data = 0;
            for (int i = 20+addFBLen, j = 0; i < 24+addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
           
            // Density, thermal mode, direction and mirror are passed as raw combo indexes with no
            // offset.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), DensityCom,new object[] { data });
            data = 0;
            for (int i = 24 + addFBLen, j = 0; i < 28 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), ThermalModeCom,new object[] { data });
            data = 0;
            for (int i = 28 + addFBLen, j = 0; i < 32 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), DirectionCom,new object[] { data });
            data = 0;
            for (int i = 32 + addFBLen, j = 0; i < 36 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), MirrorCom, new object[] { data });
            data = 0;
            for (int i = 36 + addFBLen, j = 0; i < 40 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            // Reference X and the other length fields are pixel counts. ChkDPIandChangePixelToUnit
            // turns them into text in the current unit before they reach the text box.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), ReferenceXTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 40 + addFBLen, j = 0; i < 44 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), ReferenceYTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 44 + addFBLen, j = 0; i < 48 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), DrawReverseCom,new object[] { data });
            data = 0;
            for (int i = 48 + addFBLen, j = 0; i < 52 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), TypeCom,new object[] { data });
            data = 0;
            for (int i = 52 + addFBLen, j = 0; i < 56 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), LabelTypeCom,new object[] { data});
            data = 0;
            for (int i = 56 + addFBLen, j = 0; i < 60 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            // Writes the raw pixel width to the console before it is converted.
            Console.WriteLine("width:"+data);
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), LabelWidthTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 60 + addFBLen, j = 0; i < 64 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            Console.WriteLine("height:" + data);
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), LabelHeightTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 64 + addFBLen, j = 0; i < 68 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), GapDistanceTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 68 + addFBLen, j = 0; i < 72 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), GapOffsetTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 72 + addFBLen, j = 0; i < 76 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), BLineThicknessTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 76 + addFBLen, j = 0; i < 80 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), BLineFeedLenTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 80 + addFBLen, j = 0; i < 84 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), ContinueOffsetTxt,new object[] { ChkDPIandChangePixelToUnit(data)});
            data = 0;
            for (int i = 84 + addFBLen, j = 0; i < 88 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            // The cut count is shown as a plain number with no unit conversion, unlike the length
            // fields around it.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), CutNumberTxt,new object[] { data.ToString()});
            data = 0;
            for (int i = 88 + addFBLen, j = 0; i < 92 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), CutActionCom,new object[] {data});
            data = 0;
            for (int i = 92 + addFBLen, j = 0; i < 96 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), CutModeCom,new object[] { data});
            data = 0;
            // The layout jumps from 96 to 100 here, so bytes 96..99 (plus addFBLen) are not shown
            // in any control.
            for (int i = 100 + addFBLen, j = 0; i < 104 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), PostPrintActionCom,new object[] { data});
            data = 0;
            for (int i = 104+addFBLen, j = 0; i < 108+addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), OnDemandCom,new object[] { data});

            data = 0;
            // The cover-close auto-feed field is read far past the block above, at 224 plus
            // addFBLen. The buffer must be at least 228 plus addFBLen bytes long, or this loop
            // throws outside the try block.
            for (int i = 224+addFBLen, j = 0; i < 228+addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), CoverCloseAutoFeedCom,new object[] { data });
            data = 0;
            try
            {
                // The reverse-sensor field needs 328 plus addFBLen bytes. For a shorter reply, the
                // IndexOutOfRangeException is caught, ReverseSensorCom keeps its previous
                // selection, and loading still finishes normally.
                for (int i = 324 + addFBLen, j = 0; i < 328 + addFBLen; i++, j++)
                {
                    data |= buffer[i] << (j * 8);
                }
                this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), ReverseSensorCom, new object[] { data });
                data = 0;
            }
            catch
            {
            }
            // isReadGNData is set before enableLengthColumn runs, so that check already sees
            // the data as loaded.
            isReadGNData = true;
            // The action buttons are enabled only after every field has been sent to the UI.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new EnableOrDisableBtnDelegate(EnableOrDisableBtn), true);
            enableLengthColumn();
            // Success is reported last, after enableLengthColumn has run.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new MessageBoxUIUpdateDelegate(MessageBoxUIUpdate), FindResource("LoadOK") as string);
        }

        private void setSysColumn(byte[] data)
        {
            byte[] realData = null;
            // If the reply decoded with Encoding.Default contains "FB:", it is first passed
            // through ConvertTool.removeRedundantByte. Otherwise the bytes are mapped onto
            // SY_SETTING unchanged. This method sets controls directly, so it must run on the UI
            // thread.
            if (Encoding.Default.GetString(data).Contains("FB:"))
            {
                realData = ConvertTool.removeRedundantByte(data);
            }
            else {
                realData = data;
            }
            // BytesToStruct lays the bytes out over SY_SETTING, so realData must match that
            // struct's layout. The parsed copy stays in SYS for later use.
            SYS = (SY_SETTING)ConvertTool.BytesToStruct(realData, typeof(SY_SETTING));
            // Char bits, storage device, auto-emulate and LCD language map directly to combo
            // indexes. Code page, emulation type and keyboard country go through their own
            // helpers, which pick the matching combo entry.
            CharBitCom.SelectedIndex = SYS.slCharBits;
            setCodePage(SYS.slCodePage);
            AutoRunFileTxt.Text = SYS.assAutoRunFile;
            StorageDevCom.SelectedIndex = SYS.slStorageDeviceSel;
            AutoEmulateCom.SelectedIndex = SYS.slEnParserAuto;
            setEmulationType(SYS.slEmulationType);
            setKBDCountry(SYS.slKBD_Country);
            LcdLanCom.SelectedIndex = SYS.slLCD_Language;

            // Enabling the write button here means system settings can only be written after a
            // reply has been loaded.
            SetSysBtn.IsEnabled = true;
            MessageBoxUIUpdate(FindResource("LoadOK") as string);
        }

        private void SetSensorColumnData(byte[] buffer, int addFBLen)
        {
            // SensorData keeps the raw reply. The six fields follow at offsets 0, 4, 8, 12, 16 and
            // 20, each shifted by addFBLen.
            SensorData = buffer;
            int data = 0;
            for (int i = 0 + addFBLen, j = 0; i < 4 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }
           
            // The auto reference and see levels are used directly as combo indexes.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), AutoRefLevelCom,new object[] { data});
            Console.WriteLine("Ref_SensorLevel:" + data);
            data = 0;
            for (int i = 4 + addFBLen, j = 0; i < 8 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }

            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), AutoSeeLevelCom, new object[] { data });
            Console.WriteLine("See_SensorLevel:" + data);
            data = 0;
            for (int i = 8 + addFBLen, j = 0; i < 12 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }

            // The emit levels are stored one higher than the combo index, like the GN speed field.
            // A stored 5 selects index 4, while the console line prints the raw 5.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), ManRefEmitLevelCom, new object[] { data - 1 });
            Console.WriteLine("RefSensor_Emit_Level:" + data);
            data = 0;
            for (int i = 12 + addFBLen, j = 0; i < 16 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }

            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), ManSeeEmitLevelCom, new object[] { data-1 });
            Console.WriteLine("SeeSensor_Emit_Level:" + data);
            data = 0;
            for (int i = 16 + addFBLen, j = 0; i < 20 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }

            // The read levels have no offset, unlike the emit levels just above.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), ManRefReadLevelCom, new object[] { data });
            Console.WriteLine("RefSensor_Read_Level:" + data);
            data = 0;
            for (int i = 20 + addFBLen, j = 0; i < 24 + addFBLen; i++, j++)
            {
                data |= buffer[i] << (j * 8);
            }

            this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveComboboxUIUpdateDelegate(ReceiveComboboxUIUpdate), ManSeeReadLevelCom, new object[] { data });
            Console.WriteLine("SeeSensor_Read_Level:" + data);
            data = 0;
            // Buttons are re-enabled and success reported only after all six fields have been sent
            // to the UI.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new EnableOrDisableBtnDelegate(EnableOrDisableBtn), true);
            this.Dispatcher.Invoke(DispatcherPriority.Background, new MessageBoxUIUpdateDelegate(MessageBoxUIUpdate), FindResource("LoadOK") as string);
        }


        private void SetEthernetColumnData(byte[] data)
        {
            byte[] realData = null;
            // Same "FB:" check as the other struct handlers. The check decodes with
            // Encoding.Default, so it only finds the ASCII bytes of that marker.
            if (Encoding.Default.GetString(data).Contains("FB:"))
            {
                realData = ConvertTool.removeRedundantByte(data);
            }
            else
            {
                realData = data;
            }
                // Replaces the shared CIFS struct. The RS232, Wi-Fi and Bluetooth handlers also
                // write CIFS, so this reply overwrites any interface settings loaded before it.
                CIFS = (DEVICE_SETTING)ConvertTool.BytesToStruct(realData, typeof(DEVICE_SETTING));
            // getCombineValue builds the dotted text from the address array, tagged with the field
            // kind.
            NetIPTxt.Text = ConvertTool.getCombineValue(CIFS.ausEthernet_IP, "IP");
            NetMaskTxt.Text = ConvertTool.getCombineValue(CIFS.ausEthernet_NetMask, "MASK");
            NetGatewayTxt.Text = ConvertTool.getCombineValue(CIFS.ausEthernet_Gateway, "GATEWAY");

            NetPortNoTxt.Text = CIFS.umEthernet_PortNum.ToString();
            NetPrinterNameTxt.Text = CIFS.assNETName;
            // Only 0 and 1 change the IP-mode combo. Any other value leaves the previous selection
            // showing.
            int dhcpValue = CIFS.umEthernet_EnDHCP;
            if (dhcpValue == 0)
            {
                NetIPModeCom.SelectedIndex = 0;
            }
            else if (dhcpValue == 1)
            {
                NetIPModeCom.SelectedIndex = 1;
            }
            WriteNetBtn.IsEnabled = true;
            // isEthernetLoaded marks the Ethernet fields as loaded, alongside the now-enabled
            // write button.
            isEthernetLoaded = true;  
            MessageBoxUIUpdate(FindResource("LoadOK") as string);
        }

        private void setEnquiryIPWindow(byte[] data)
        {
            // The dialog is built and filled before windowInitial shows it, so its text boxes
            // already hold the parsed address.
            EnquiryIP enquiryIP = new EnquiryIP();
            byte[] realData = null;
            if (Encoding.Default.GetString(data).Contains("FB:"))
            {
                realData = ConvertTool.removeRedundantByte(data);
            }
            else
            {
                realData = data;
            }
            // The IP enquiry reply has its own IP_INFO layout, not DEVICE_SETTING, and is not
            // stored in CIFS.
            IPINFO.IP_INFO data_Info = (IPINFO.IP_INFO)ConvertTool.BytesToStruct(realData, typeof(IPINFO.IP_INFO));
            enquiryIP.IPTxt.Text = ConvertTool.getCombineValue(data_Info.ausAddr_IP, "IP");
            enquiryIP.MaskTxt.Text = ConvertTool.getCombineValue(data_Info.ausAddr_NetMask, "MASK");
            enquiryIP.GatewayTxt.Text = ConvertTool.getCombineValue(data_Info.ausAddr_Gateway, "GATEWAY");
            windowInitial(enquiryIP);
        }

        private void SetRS232ColumnData(byte[] data)
        {
            byte[] realData = null;
            if (Encoding.Default.GetString(data).Contains("FB:"))
            {
                realData = ConvertTool.removeRedundantByte(data);
            }
            else
            {
                realData = data;
            }
            CIFS = (DEVICE_SETTING)ConvertTool.BytesToStruct(realData, typeof(DEVICE_SETTING));
            // Maps the baud rate to its list position. For example, 9600 selects index 3. A rate
            // not listed here leaves BaudRateCom on its previous selection.
            switch (CIFS.ulRS232_BaudRate)
            {
                case 1200:
                    BaudRateCom.SelectedIndex = 0;
                    break;
                case 2400:
                    BaudRateCom.SelectedIndex = 1;
                    break;
                case 4800:
                    BaudRateCom.SelectedIndex = 2;
                    break;
                case 9600:
                    BaudRateCom.SelectedIndex = 3; ;
                    break;
                case 19200:
                    BaudRateCom.SelectedIndex = 4;
                    break;
                case 38400:
                    BaudRateCom.SelectedIndex = 5;
                    break;
                case 57600:
                    BaudRateCom.SelectedIndex = 6;
                    break;
                case 115200:
                    BaudRateCom.SelectedIndex = 7;
                    break;
            }
            // Only 7 and 8 data bits, and 1 and 2 stop bits, are mapped. Other values keep the
            // current selection.
            if (CIFS.umRS232_DataBits == 7)
            {
                DatabitsCom.SelectedIndex = 0;
            }
            else if (CIFS.umRS232_DataBits == 8)
            {
                DatabitsCom.SelectedIndex = 1;
            }
            // Parity and flow control are cast straight to combo indexes, so the combo item order
            // must match the printer's numbering.
            ParityCom.SelectedIndex = (int)CIFS.umRS232_Parity;
            if (CIFS.umRS232_StopBits == 1)
            {
                StopBitsCom.SelectedIndex = 0;
            }
            else if (CIFS.umRS232_StopBits == 2)
            {
                StopBitsCom.SelectedIndex = 1;
            }

            FlowControlCom.SelectedIndex = (int)CIFS.umRS232_FlowCtrl;
            SetRS232Btn.IsEnabled = true;
            MessageBoxUIUpdate(FindResource("LoadOK") as string);
        }

        private void SetWifiColumnData(byte[] data)
        {
            byte[] realData = null;
            if (Encoding.Default.GetString(data).Contains("FB:"))
            {
                realData = ConvertTool.removeRedundantByte(data);
            }
            else
            {
                realData = data;
            }
            CIFS = (DEVICE_SETTING)ConvertTool.BytesToStruct(realData, typeof(DEVICE_SETTING));
            // Any non-zero link value counts as connected and shows the green image. Zero shows
            // the grey one.
            if (Convert.ToInt32(CIFS.usWifi_Link) == 0)
            {
                WifiConnectLabel.Content = FindResource("Disonnected") as string;
                WifiConnectImg.Source = new BitmapImage(new Uri("Images/grey_circle.png", UriKind.Relative));
            }
            else
            {
                WifiConnectLabel.Content = FindResource("Connected") as string;
                WifiConnectImg.Source = new BitmapImage(new Uri("Images/green_circle.png", UriKind.Relative));
            }
            //设置IP
            IPTxt.Text = ConvertTool.getCombineValue(CIFS.ausWifi_IP, "IP");
            GatewayTxt.Text = ConvertTool.getCombineValue(CIFS.ausWifi_Gateway, "GATEWAY");
            PortNoTxt.Text = CIFS.umWifi_PortNum.ToString();
            //设置MASK
            MaskTxt.Text = ConvertTool.getCombineValue(CIFS.ausWifi_NetMask, "MASK");

            PrinterNameTxt.Text = CIFS.assNETName;
            //设置IP 模式
            IPModeCom.SelectedIndex = (int)CIFS.umWifi_EnDHCP;
            //设置网络模式
            WifiModeCom.SelectedIndex = Convert.ToInt32(CIFS.usWifi_Mode);
            //设置加密方式
            int encrypt = Convert.ToInt32(CIFS.usWifi_EncryptAlgorithm);
            int auth = Convert.ToInt32(CIFS.usWifi_AuthMode);
            // Encryption 3 maps to index 0 and 4 to index 1. Auth mode 2 maps to index 0 and 3 to
            // index 1. Any other value leaves that combo as it was.
            if (encrypt == 3)
            {
                EncryptCom.SelectedIndex = 0;
            }
            else if (encrypt == 4)
            {
                EncryptCom.SelectedIndex = 1 ;
            }
            //设置授权方式
            if (auth == 2)
            {
                AuthCom.SelectedIndex = 0;
            }
            else if (auth == 3)
            {
                AuthCom.SelectedIndex = 1;
            }
            // The AP name, SSID and password are copied as strings straight from the struct.
            APNameTxt.Text = CIFS.assWifi_AP_Name;
            APSSIDTxt.Text = CIFS.assAPSSID;
            PwdTxt.Text = CIFS.assPassword;
            WriteWIFIBtn.IsEnabled = true;
            // isWIFILoaded marks the Wi-Fi fields as loaded for the rest of the window.
            isWIFILoaded = true;
            MessageBoxUIUpdate(FindResource("LoadOK") as string);
        }

        private void SetBluetoothColumnData(byte[] data)
        {
            byte[] realData = null;
            if (Encoding.Default.GetString(data).Contains("FB:"))
            {
                realData = ConvertTool.removeRedundantByte(data);
            }
            else
            {
                realData = data;
            }
            CIFS = (DEVICE_SETTING)ConvertTool.BytesToStruct(realData, typeof(DEVICE_SETTING));
            BlueNameTxt.Text = CIFS.ausBTDeviceName;
            // The PIN is stored as bytes. It is decoded with Encoding.Default and stripped of line
            // breaks, tabs, spaces and NUL padding, so only the PIN characters remain.
            BluePinTxt.Text = Encoding.Default.GetString(CIFS.ausBTPincode).Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "").Replace(" ", "").Replace("\0", "") ;
            WriteBlueBtn.IsEnabled = true;
            // isBTLoaded marks the Bluetooth fields as loaded.
            isBTLoaded = true;
            MessageBoxUIUpdate(FindResource("LoadOK") as string);
        }

        private void setEnquiryBTMacWindow(byte[] data)
        {
            EnquiryBTMAC enquiryBTMAC = new EnquiryBTMAC();
            byte[] realData = null;
            if (Encoding.Default.GetString(data).Contains("FB:"))
            {
                realData = ConvertTool.removeRedundantByte(data);
            }
            else
            {
                realData = data;
            }
            // Drops the first three characters of the decoded reply. A reply shorter than three
            // characters makes Substring throw.
            string macStr = Encoding.Default.GetString(realData).Substring(3);
            // Splits the next twelve characters into six pairs joined by colons. Example:
            // "001122AABBCC" becomes "00:11:22:AA:BB:CC". With fewer than twelve characters there
            // is no match and the text is shown unchanged.
            string re = "(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})";
            string replacement = "$1:$2:$3:$4:$5:$6";
            string result = Regex.Replace(macStr, re, replacement);
            enquiryBTMAC.BtMacTxt.Text = result;
            windowInitial(enquiryBTMAC);
        }

        /// <summary>
        /// Compares the name reported by the printer with the names of the Bluetooth devices that
        /// getBTDevice returns, and reports the result in a message box.
        /// </summary>
        public void BTNameCompare(byte[] data)
        {
            string nameStr = Encoding.Default.GetString(data);
            // After CR, LF and NUL are removed, the first five characters are dropped before
            // comparing. A cleaned reply shorter than five characters makes Remove throw.
            nameStr = nameStr.Replace("\r", "").Replace("\n", "").Replace("\0", "").Remove(0,5);
            BluetoothDeviceInfo[] devices = getBTDevice();
            bool isFind = false;
            foreach (var d in devices)
            {
                // Names match only if they are exactly equal, using ordinal comparison. A
                // difference in case or trailing spaces counts as not found.
                if (nameStr == d.DeviceName)
                {
                    isFind = true;
                    break;
                }
            }
            if (isFind)
            {
                System.Windows.MessageBox.Show(FindResource("BTCompareSuccess") as string);
            }
            else
            {
                System.Windows.MessageBox.Show(FindResource("BTCompareFail") as string);
            }
        }
        private void queryBASResult(string result)
        {

            // Each storage type is reported present if its digit appears anywhere in the result: 0
            // for DRAM, 1 for Flash, 2 for NAND. Example: "02" marks DRAM and NAND as present and
            // Flash as absent.
            BasDialog bas = new BasDialog();
            if (result.Contains("0"))
            {
                bas.DramLabel.Content = FindResource("Dram") + " : " + FindResource("BasExist");
            }
            else if(!result.Contains("0"))
            {
                bas.DramLabel.Content = FindResource("Dram") + " : " + FindResource("BasNotExist");
            }
            if (result.Contains("1"))
            {
                bas.FlashLabel.Content = FindResource("Flash") + " : " + FindResource("BasExist");
            }
            else if(!result.Contains("1"))
            {
                bas.FlashLabel.Content = FindResource("Flash") + " : " + FindResource("BasNotExist");
            }
            if (result.Contains("2"))
            {
                bas.NandLabel.Content = FindResource("Nand") + " : " + FindResource("BasExist");
            }
            else if(!result.Contains("2"))
            {
                bas.NandLabel.Content = FindResource("Nand") + " : " + FindResource("BasNotExist");
            }
            windowInitial(bas);
        }
        /// <summary>
        /// Shows one of two fixed texts for enabling mass storage. The dialog is filled before
        /// windowInitial displays it.
        /// </summary>
        private void enableMStorageResult(bool isEnable)
        {
            CommonDialog dialog = new CommonDialog();
            if (isEnable)
            {
                dialog.DialogLabel.Content = FindResource("EnabelMStorageOK") as string;
            }
            else
            {
                dialog.DialogLabel.Content = FindResource("EnabelMStorageFail") as string;
            }
            windowInitial(dialog);
        }

        /// <summary>
        /// Same pattern as enableMStorageResult, for the result of a format.
        /// </summary>
        private void formatResult(bool isSuccess)
        {
            CommonDialog dialog = new CommonDialog();
            if (isSuccess)
            {
                dialog.DialogLabel.Content = FindResource("FormatOK") as string;
            }
            else
            {
                dialog.DialogLabel.Content = FindResource("FormatFail") as string;
            }
            windowInitial(dialog);
        }

        private void setDiskInfo(string info)
        {
            // A null reply shows no dialog at all.
            if (info == null)
            {
                return;
            }
            DiskInfoDialog diskInfoDialog = new DiskInfoDialog();
            // The disk label comes from the current diskSelection, not from the reply. A value
            // other than 0, 1 or 2 leaves the label at the dialog's default.
            switch (diskSelection)
            {
                case 0:
                    diskInfoDialog.DiskLabel.Content = " * " + FindResource("Dram");
                    break;
                case 1:
                    diskInfoDialog.DiskLabel.Content = " * " + FindResource("Flash");
                    break;
                case 2:
                    diskInfoDialog.DiskLabel.Content = " * " + FindResource("Nand");
                    break;
            }
            if (info.Contains("FB:"))
            {
                info = info.Replace("FB:", "");
            }
            // The reply must hold at least two comma-separated fields, or getInfo[1] throws.
            string[] getInfo = info.Split(',');

            // Each field loses its first two characters and every "B". For a reply like
            // "P:1024B,A:512B\r\n", physical becomes "1024" and available becomes "512" once the
            // trailing CRLF is removed.
            string physical = getInfo[0].Remove(0,2).Replace("B","");
            string available = getInfo[1].Remove(0,2).Replace("B", "").Replace("\r\n","");
            diskInfoDialog.PhysicalLabel.Content = FindResource("Physical") + " : " + physical + " " + FindResource("Bytes");
            diskInfoDialog.AvailableLabel.Content = FindResource("Available") + " : " + available + " " + FindResource("Bytes");

            windowInitial(diskInfoDialog);
        }


    }
}
