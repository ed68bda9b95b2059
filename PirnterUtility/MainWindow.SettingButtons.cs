/*
 * Turns the main window's combo boxes and text fields into printer settings and back, and sends
 * the matching read, write and reset requests over the chosen transport. Almost every button
 * handler switches on the DeviceType string and calls USBConnectAndSendCmd,
 * SocketConnectAndSendCmd (with "W" or "E") or SerialPortConnect with a task tag and up to two
 * request strings. In each request string, the letter after the request code matches the
 * transport: U for USB, W for WIFI, R for RS232, E for Ethernet. The paired helpers
 * setKBDCountry/getKBDCountry and SaveGNsettings/LoadGNsettings convert between control state and
 * device values in opposite directions, so each pair must be changed together. Shared fields such
 * as deviceSetAndRead, isGetDPI and diskSelection are written here before a request is sent.
 */
using GalaSoft.MvvmLight.Messaging;
using PirnterUtility.Models;
using PirnterUtility.Tool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace PirnterUtility
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow
    {
        //設定列表語系
        private void setKBDCountry(int countryCode)
        {


            // Maps a keyboard country code to its position in KBDLanCom, the exact inverse of
            // getKBDCountry; for example, code 44 selects index 12. A code not listed here leaves
            // the current selection unchanged rather than clearing it.
            switch (countryCode)
            {

                // The listed codes run 1, 2, 3, then 31 to 61 with gaps, then 351 and 358, giving
                // 22 entries at indices 0 to 21. Adding an item to KBDLanCom means adding a case
                // here and a mirror case in getKBDCountry.
                case 1:
                    KBDLanCom.SelectedIndex = 0;
                    break;
                case 2:
                    KBDLanCom.SelectedIndex = 1;
                    break;
                case 3:
                    KBDLanCom.SelectedIndex = 2;
                    break;
                case 31:
                    KBDLanCom.SelectedIndex = 3;
                    break;
                case 32:
                    KBDLanCom.SelectedIndex = 4;
                    break;
                case 33:
                    KBDLanCom.SelectedIndex = 5;
                    break;
                case 34:
                    KBDLanCom.SelectedIndex = 6;
                    break;
                case 36:
                    KBDLanCom.SelectedIndex = 7;
                    break;
                case 38:
                    KBDLanCom.SelectedIndex = 8;
                    break;
                case 39:
                    KBDLanCom.SelectedIndex = 9;
                    break;
                case 41:
                    KBDLanCom.SelectedIndex = 10;
                    break;
                case 42:
                    KBDLanCom.SelectedIndex = 11;
                    break;
                case 44:
                    KBDLanCom.SelectedIndex = 12;
                    break;
                case 45:
                    KBDLanCom.SelectedIndex = 13;
                    break;
                case 46:
                    KBDLanCom.SelectedIndex = 14;
                    break;
                case 47:
                    KBDLanCom.SelectedIndex = 15;
                    break;
                case 48:
                    KBDLanCom.SelectedIndex = 16;
                    break;
                case 49:
                    KBDLanCom.SelectedIndex = 17;
                    break;
                case 55:
                    KBDLanCom.SelectedIndex = 18;
                    break;
                case 61:
                    KBDLanCom.SelectedIndex = 19;
                    break;
                case 351:
                    KBDLanCom.SelectedIndex = 20;
                    break;
                case 358:
                    KBDLanCom.SelectedIndex = 21;
                    break;
            }
        }

        //取仿真模式的數值
        private int getEmulationType()
        {
            // Starts at 0, so 0 is returned whenever automatic emulation is not selected, meaning
            // AutoEmulateCom is not at index 0.
            int emulation = 0;
            // Only index 0 of AutoEmulateCom lets the manual EmulationTypeCom choice count. Any
            // other index, including -1 for no selection, skips the switch.
            if (AutoEmulateCom.SelectedIndex == 0)
            {
                // EmulationTypeCom positions 0 to 5 are cast from Device.EmulationType members in
                // this fixed order. An index outside that range, such as -1, falls through and
                // leaves the value at 0.
                switch (EmulationTypeCom.SelectedIndex)
                {
                    case 0:
                        emulation = (int)Device.EmulationType.TEC;
                        break;
                    case 1:
                        emulation = (int)Device.EmulationType.ALLGOOD;
                        break;
                    case 2:
                        emulation = (int)Device.EmulationType.DATAMAX;
                        break;
                    case 3:
                        emulation = (int)Device.EmulationType.ELTRON;
                        break;
                    case 4:
                        emulation = (int)Device.EmulationType.GENRIC;
                        break;
                    case 5:
                        emulation = (int)Device.EmulationType.PNLINK;
                        break;
                }
            }
            // Returns the enum value as an int, or 0 when no manual emulation applies.
            return emulation;
        }

        //取語系國別碼
        private int getKBDCountry()
        {
            // Stays 0 when KBDLanCom has no selection (-1) or an index above 21, so callers can
            // get 0 instead of a real country code.
            int countryCode = 0;

            // Index-to-code table mirroring setKBDCountry; for example, index 20 yields 351 and
            // index 21 yields 358.
            switch (KBDLanCom.SelectedIndex)
            {
                case 0:
                    countryCode = 1;
                    break;
                case 1:
                    countryCode = 2;
                    break;
                case 2:
                    countryCode = 3;
                    break;
                case 3:
                    countryCode = 31;
                    break;
                case 4:
                    countryCode = 32;
                    break;
                case 5:
                    countryCode = 33;
                    break;
                case 6:
                    countryCode = 34;
                    break;
                case 7:
                    countryCode = 36;
                    break;
                case 8:
                    countryCode = 38;
                    break;
                case 9:
                    countryCode = 39;
                    break;
                case 10:
                    countryCode = 41;
                    break;
                case 11:
                    countryCode = 42;
                    break;
                case 12:
                    countryCode = 44;
                    break;
                case 13:
                    countryCode = 45;
                    break;
                case 14:
                    countryCode = 46;
                    break;
                case 15:
                    countryCode = 47;
                    break;
                case 16:
                    countryCode = 48;
                    break;
                case 17:
                    countryCode = 49;
                    break;
                case 18:
                    countryCode = 55;
                    break;
                case 19:
                    countryCode = 61;
                    break;
                case 20:
                    countryCode = 351;
                    break;
                case 21:
                    countryCode = 358;
                    break;

            }
            return countryCode;
        }

        //取Code Page
        private int getCodePage()
        {
            // Starts as an empty map, so a CharBitCom index other than 0 or 1 leaves no keys.
            // ElementAt below then throws ArgumentOutOfRangeException.
            Dictionary<int, string> codeMap = new Dictionary<int, string>();

            // Index 0 of CharBitCom picks the 8-bit code-page map and index 1 the 7-bit map, so
            // CodePageCom must currently be filled from the same map.
            switch (CharBitCom.SelectedIndex)
            {
                //8位元下載
                case 0:
                    codeMap = ListItems.get8BitsList();
                    break;

                //7位元下載
                case 1:
                    codeMap = ListItems.get7BitsList();
                    
                    break;
            }
            // CodePageCom.SelectedIndex is used as a position in the map's key sequence, not as a
            // key. For example, index 2 returns the third key the map enumerates. The combo items
            // must be listed in that same order, and an index of -1 or past the end throws.
            return codeMap.Keys.ElementAt(CodePageCom.SelectedIndex);      //取map中的key值，作為code page碼
        }

        //Disk下載的資訊來源
        private void DiskCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Copies the selected index into the diskSelection field on every change, so code that
            // reads the field sees the current choice without touching the control.
            diskSelection = DiskCom.SelectedIndex;
        }

        //
        //===================Genric 相關操作==================
        //

        //將Genric Setting的設定打包
        private GenricSettings SaveGNsettings()
        {
            // Builds a GenricSettings snapshot from the Generic panel. Combo boxes contribute raw
            // SelectedIndex values, and every length text box is parsed as a double and passed
            // through ChkDPIandChangeUnitToPixel. Double.Parse and Int32.Parse throw
            // FormatException on empty or non-numeric text, which is why
            // CompleteSettingButton_Click checks the panels for empty boxes first.
            GenricSettings GNsettings = new GenricSettings()
            {
                Speed = SpeedCom.SelectedIndex,
                Density = DensityCom.SelectedIndex,
                ThermalMode = ThermalModeCom.SelectedIndex,
                LabelType = LabelTypeCom.SelectedIndex,
                LabelWidth = ChkDPIandChangeUnitToPixel(Double.Parse(LabelWidthTxt.Text)),
                LabelHeight = ChkDPIandChangeUnitToPixel(Double.Parse(LabelHeightTxt.Text)),
                GapDistance = ChkDPIandChangeUnitToPixel(Double.Parse(GapDistanceTxt.Text)),
                GapOffset = ChkDPIandChangeUnitToPixel(Double.Parse(GapOffsetTxt.Text)),
                BLineThickness = ChkDPIandChangeUnitToPixel(Double.Parse(BLineThicknessTxt.Text)),
                BLineFeedLen = ChkDPIandChangeUnitToPixel(Double.Parse(BLineFeedLenTxt.Text)),
                ContinueOffset = ChkDPIandChangeUnitToPixel(Double.Parse(ContinueOffsetTxt.Text)),
                Direction = DirectionCom.SelectedIndex,
                Mirror = MirrorCom.SelectedIndex,
                ReferenceX = ChkDPIandChangeUnitToPixel(Double.Parse(ReferenceXTxt.Text)),
                ReferenceY = ChkDPIandChangeUnitToPixel(Double.Parse(ReferenceYTxt.Text)),
                DrawReverse = DrawReverseCom.SelectedIndex,
                PostPrintAction = PostPrintActionCom.SelectedIndex,
                OnDemandCom = OnDemandCom.SelectedIndex,
                CutNumber = Int32.Parse(CutNumberTxt.Text),
                CutAction = CutActionCom.SelectedIndex,
                CutMode = CutModeCom.SelectedIndex,
                SensorType = TypeCom.SelectedIndex,
                CoverClose = CoverCloseAutoFeedCom.SelectedIndex,
                ReverseSensor = ReverseSensorCom.SelectedIndex
            };

            // Every field is set in the initializer above, so a new setting added to
            // GenricSettings must be added here and in LoadGNsettings.
            return GNsettings;
        }

        //load進來顯示在Genric setting相應的位置
        private void LoadGNsettings(GenricSettings GNSetting)
        {
            // Reverses SaveGNsettings: indices go straight back into the combo boxes, and pixel
            // values are turned back into display text by ChkDPIandChangePixelToUnit. Values read
            // back this way depend on the same conversion that produced them.
            SpeedCom.SelectedIndex = GNSetting.Speed;
            DensityCom.SelectedIndex = GNSetting.Density;
            ThermalModeCom.SelectedIndex = GNSetting.ThermalMode;
            LabelTypeCom.SelectedIndex = GNSetting.LabelType;
            LabelWidthTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.LabelWidth);
            LabelHeightTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.LabelHeight);
            GapDistanceTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.GapDistance);
            GapOffsetTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.GapOffset);
            BLineThicknessTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.BLineThickness);
            BLineFeedLenTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.BLineFeedLen);
            ContinueOffsetTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.ContinueOffset);
            DirectionCom.SelectedIndex = GNSetting.Direction;
            MirrorCom.SelectedIndex = GNSetting.Mirror;
            ReferenceXTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.ReferenceX);
            ReferenceYTxt.Text = ChkDPIandChangePixelToUnit(GNSetting.ReferenceY);
            DrawReverseCom.SelectedIndex = GNSetting.DrawReverse;
            PostPrintActionCom.SelectedIndex = GNSetting.PostPrintAction;
            OnDemandCom.SelectedIndex = GNSetting.OnDemandCom;
            // CutNumber is a plain count, so it is written as text with no unit conversion,
            // matching the Int32.Parse used when saving.
            CutNumberTxt.Text = Convert.ToString(GNSetting.CutNumber);
            CutActionCom.SelectedIndex = GNSetting.CutAction;
            CutModeCom.SelectedIndex = GNSetting.CutMode;
            // SensorType fills TypeCom and CoverClose fills CoverCloseAutoFeedCom; the property
            // and control names differ, so these pairings must stay matched with SaveGNsettings.
            TypeCom.SelectedIndex = GNSetting.SensorType;
            CoverCloseAutoFeedCom.SelectedIndex = GNSetting.CoverClose;
            ReverseSensorCom.SelectedIndex = GNSetting.ReverseSensor;
        }

        //
        //======================File Menu =====================
        //

        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            // windowInitial is used to open every helper window from this file.
            windowInitial(new AboutWindow());
        }

        /// <summary>
        /// Closes the main window through Window.Close, which raises the window's normal Closing
        /// and Closed events.
        /// </summary>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // Ends the application only to the extent that closing this window does; nothing else
            // is disposed here.
            Close();
        }

        //
        //=============== ToolStrip =================
        //

        //Search ip
        private void ScanDeviceBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the Wi-Fi search window, then switches the connection type to WIFI by calling
            // the radio button's Checked handler directly with a null event argument.
            windowInitial(new WifiSearch());
            // Runs after windowInitial returns, so the transport switch happens after the search
            // window call, not before it.
            ConnectType_Checked(WIFIRadio, null);
        }
        //Connect Setting
        private void ConnectSettingBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the connection settings window through the same windowInitial helper used by
            // the other tool buttons.
            windowInitial(new ConnectSettings());
        }

        private void UnitChangeToolBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the unit converter window; nothing else on the main window is changed here.
            windowInitial(new UnitConverter());
        }
        //ip工具
        private void ScanEthernetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as ScanDeviceBtn_Click, but for the UDP search window, and it selects
            // the Ethernet radio button afterwards.
            windowInitial(new UDPSearch());
            ConnectType_Checked(EthernetRadio, null);
        }


        //
        //=============== 設備初始化 =================
        //

        private void UpdatePIBtn_Click(object sender, RoutedEventArgs e)
        {
            // All four update-PI buttons (UpdatePIBtn, UpdatePI_W, UpdatePI_B, UpdatePI_E) route
            // to sendPICMD, so the transport comes from DeviceType, not from which button was
            // clicked.
            sendPICMD();
        }


        private void UpdatePI_W_Click(object sender, RoutedEventArgs e)
        {
            // Same call as the other PI handlers; the _W suffix does not force a Wi-Fi request.
            sendPICMD();
        }

        private void UpdatePI_B_Click(object sender, RoutedEventArgs e)
        {
            // Same call as the other PI handlers.
            sendPICMD();
        }

        private void UpdatePI_E_Click(object sender, RoutedEventArgs e)
        {
            // Same call as the other PI handlers.
            sendPICMD();
        }
        //搜尋硬體按鈕
        private void sendPICMD()
        {

            // DeviceType is matched case-sensitively against four exact strings. Any other value
            // sends nothing and gives no feedback.
            switch (DeviceType)
            {
                case "USB":
                    // Only the USB path sets isGetDPI and disables the buttons before sending; the
                    // other transports send the same PI request without touching either.
                    isGetDPI = true;
                    EnableOrDisableBtn(false);
                    // Sends the PI request as two strings ending in s and d, with the "PI" tag and
                    // false as the final flag.
                    USBConnectAndSendCmd("PI", "&GET,PI,U,s\r\n", "&GET,PI,U,d\r\n", false);
                    break;
                case "WIFI":
                    // The first argument "W" selects the Wi-Fi socket path in
                    // SocketConnectAndSendCmd.
                    SocketConnectAndSendCmd("W", "PI", "&GET,PI,W,s\r\n", "&GET,PI,W,d\r\n", false);
                    break;
                case "RS232":
                    // The serial path takes no transport letter argument; the R inside the strings
                    // marks the transport instead.
                    SerialPortConnect("PI", "&GET,PI,R,s\r\n", "&GET,PI,R,d\r\n", false);
                    break;
                case "Ethernet":
                    // "E" selects the Ethernet path of the same socket method used for Wi-Fi.
                    SocketConnectAndSendCmd("E", "PI", "&GET,PI,E,s\r\n", "&GET,PI,E,d\r\n", false);
                    break;
            }
        }

        //列印機設定讀取鍵
        private void ReadConfigurationButton_Click(object sender, RoutedEventArgs e)
        {

            // Reads the Generic settings (GN). While UnitChange.PrinterDPI is still 0, a PI
            // request is sent first.
            switch (DeviceType)
            {
                case "USB":
                    // Disables the buttons for USB before either request, as in the other USB
                    // write and read paths.
                    EnableOrDisableBtn(false);
                    // A PrinterDPI of 0 means no PI reading has set it yet. For USB this click
                    // then sends only PI, and the break skips GN, so the user must click again to
                    // read GN.
                    if (UnitChange.PrinterDPI == 0)
                    {
                        USBConnectAndSendCmd("PI", "&GET,PI,U,s\r\n", "&GET,PI,U,d\r\n", false);
                        break;
                    }
                    USBConnectAndSendCmd("GN", "&GET,GN,U,s\r\n", "&GET,GN,U,d\r\n", false);
                    break;
                case "WIFI":
                    // Unlike USB, the socket paths send PI and then GN in the same click, one call
                    // after the other.
                    if (UnitChange.PrinterDPI == 0) { SocketConnectAndSendCmd("W", "PI", "&GET,PI,W,s\r\n", "&GET,PI,W,d\r\n", false); }
                    SocketConnectAndSendCmd("W", "GN", "&GET,GN,W,s\r\n", "&GET,GN,W,d\r\n", false);
                    break;
                case "RS232":
                    // The serial path follows the socket pattern: PI first when DPI is 0, then GN.
                    if (UnitChange.PrinterDPI == 0) { SerialPortConnect("PI", "&GET,PI,R,s\r\n", "&GET,PI,R,d\r\n", false); }
                    SerialPortConnect("GN", "&GET,GN,R,s\r\n", "&GET,GN,R,d\r\n", false);
                    break;
                case "Ethernet":
                    // Ethernet repeats the Wi-Fi pattern with the "E" letter and E-coded strings.
                    if (UnitChange.PrinterDPI == 0) { SocketConnectAndSendCmd("E", "PI", "&GET,PI,E,s\r\n", "&GET,PI,E,d\r\n", false); }
                    SocketConnectAndSendCmd("E", "GN", "&GET,GN,E,s\r\n", "&GET,GN,E,d\r\n", false);
                    break;
            }
        }


        //列印機設定更新鍵
        private void CompleteSettingButton_Click(object sender, RoutedEventArgs e)
        {
            // CheckTextBoxEmpty returns true when it finds an empty box in either Generic panel.
            // Nothing is sent in that case, which keeps the parse calls in SaveGNsettings from
            // meeting empty text.
            bool found = CheckTextBoxEmpty(GNPanelLeft, GNPanelRight);  //填檢查textbox有無填寫
            // Write requests pass the "SetGN" tag with both request strings null, so no literal
            // command text is supplied by this handler.
            if (!found)
            {
                switch (DeviceType)
                {
                    case "USB":
                        EnableOrDisableBtn(false);
                        USBConnectAndSendCmd("SetGN", null, null, false);
                        break;
                    case "WIFI":
                        SocketConnectAndSendCmd("W", "SetGN", null, null, false);
                        break;
                    case "RS232":
                        SerialPortConnect("SetGN", null, null, false);

                        break;
                    case "Ethernet":
                        SocketConnectAndSendCmd("E", "SetGN", null, null, false);
                        break;
                }
            }
            else if (found)
            {
                // Shows the localized "ColumnEmpty" resource string. FindResource throws if the
                // key is missing, and the "as string" cast gives null if the resource is not a
                // string.
                MessageBox.Show(FindResource("ColumnEmpty") as string);
            }
        }

        private void DefaultGNBtn_Click(object sender, RoutedEventArgs e)
        {
            // Sends a single "&DEFAULT,n" request with no second string. Each reset button in this
            // file differs only in the letter after the comma: n here, y for system, s for sensor,
            // e for network and r for RS232.
            switch (DeviceType)
            {
                case "USB":
                    // The USB reset does not call EnableOrDisableBtn, unlike the USB write paths.
                    USBConnectAndSendCmd("Default", "&DEFAULT,n\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&DEFAULT,n\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&DEFAULT,n\r\n", null, false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&DEFAULT,n\r\n", null, false);
                    break;
            }
        }

        //
        //============================系統設定===============================
        //

        private void SetSysBtn_Click(object sender, RoutedEventArgs e)
        {
            // Writes system settings with the "SetSys" tag. There is no empty-field check here,
            // unlike the Generic, sensor, network, RS232 and Wi-Fi writes.
            switch (DeviceType)
            {
                case "USB":
                    // Buttons are disabled only on the USB path before the write.
                    EnableOrDisableBtn(false);
                    USBConnectAndSendCmd("SetSys",null, null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "SetSys", null, null, false);
                    break;
                case "RS232":
                    SerialPortConnect("SetSys", null, null, false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "SetSys", null, null, false);
                    break;
            }
        }

        private void ReadSysBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reads system settings with the SY request code; no buttons are disabled for USB
            // here.
            switch (DeviceType)
            {
                case "USB":
                    // Uses the "SYS" tag while the request code in the strings is SY; the tag and
                    // the code are separate values.
                    USBConnectAndSendCmd("SYS", "&GET,SY,U,s\r\n", "&GET,SY,U,d\r\n", false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "SYS", "&GET,SY,W,s\r\n", "&GET,SY,W,d\r\n", false);
                    break;
                case "RS232":
                    SerialPortConnect("SYS", "&GET,SY,R,s\r\n", "&GET,SY,R,d\r\n", false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "SYS", "&GET,SY,E,s\r\n", "&GET,SY,E,d\r\n", false);
                    break;
            }
        }

        private void DefaultSysBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same reset pattern as DefaultGNBtn_Click, with the letter y.
            switch (DeviceType)
            {
                case "USB":
                    // The second request string is null, so only one string is passed.
                    USBConnectAndSendCmd("Default", "&DEFAULT,y\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&DEFAULT,y\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&DEFAULT,y\r\n", null, false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&DEFAULT,y\r\n", null, false);
                    break;
            }
        }

        //
        //================== 傳感器設定 ====================
        //

        private void ReadSensorBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reads sensor settings using the SR request code and the "SENSOR" tag.
            switch (DeviceType)
            {
                case "USB":
                    // The USB path disables the buttons first, as in
                    // ReadConfigurationButton_Click.
                    EnableOrDisableBtn(false);
                    USBConnectAndSendCmd("SENSOR", "&GET,SR,U,s\r\n", "&GET,SR,U,d\r\n", false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "SENSOR", "&GET,SR,W,s\r\n", "&GET,SR,W,d\r\n", false);
                    break;
                case "RS232":
                    SerialPortConnect("SENSOR", "&GET,SR,R,s\r\n", "&GET,SR,R,d\r\n", false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "SENSOR", "&GET,SR,E,s\r\n", "&GET,SR,E,d\r\n", false);
                    break;
            }
        }

        private void SetSensorBtn_Click(object sender, RoutedEventArgs e)
        {
            // Sensor fields are checked with a dedicated method that takes no panel arguments,
            // unlike the panel-based checks used by the other writes.
            bool found = CheckSensorComboBoxEmpty();  //填檢查textbox有無填寫
            // Sends "SetSensor" with null request strings only when no empty field was found.
            if (!found)
            {
                switch (DeviceType)
                {
                    case "USB":
                        EnableOrDisableBtn(false);
                        USBConnectAndSendCmd("SetSensor", null, null, false);
                        break;
                    case "WIFI":
                        SocketConnectAndSendCmd("W", "SetSensor", null, null, false);
                        break;
                    case "RS232":
                        SerialPortConnect("SetSensor", null, null, false);
                        break;
                    case "Ethernet":
                        SocketConnectAndSendCmd("E", "SetSensor", null, null, false);
                        break;
                }
            }
            else if (found == true)
            {
                // Uses the same "ColumnEmpty" message as the other write handlers.
                MessageBox.Show(FindResource("ColumnEmpty") as string);
            }
        }

        private void DefaultSensorBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same reset pattern, with the letter s.
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&DEFAULT,s\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&DEFAULT,s\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&DEFAULT,s\r\n", null, false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&DEFAULT,s\r\n", null, false);
                    break;
            }
        }

        //
        //================== Web Server 設定 ====================
        //

        private void SearchDHCPIPBtn_Click(object sender, RoutedEventArgs e)
        {
            // Requests the IP reading with the IP code and "IP" tag. It does not set
            // deviceSetAndRead, unlike the other network-page handlers.
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("IP", "&GET,IP,U,s\r\n", "&GET,IP,U,d\r\n", false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "IP", "&GET,IP,W,s\r\n", "&GET,IP,W,d\r\n", false);
                    break;
                case "RS232":
                    SerialPortConnect("IP", "&GET,IP,R,s\r\n", "&GET,IP,R,d\r\n", false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "IP", "&GET,IP,E,s\r\n", "&GET,IP,E,d\r\n", false);
                    break;
            }
        }

        private void ReadNetBtn_Click(object sender, RoutedEventArgs e)
        {
            // ReadNetBtn, ReadRS232Btn and LoadWIFIBtn send the identical DV request. The value
            // written to deviceSetAndRead just before the call is the only thing in this file that
            // tells them apart, so it must be set before sending.
            deviceSetAndRead = "ethernet";
            switch (DeviceType)
            {
                case "USB":
                    // "DV" tag with the DV request code, the same on every transport.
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
            }
        }

        private void WriteNetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Set before the empty check, so the field changes even when validation fails and
            // nothing is sent.
            deviceSetAndRead = "ethernet";
            // CheckNetSettingTextBoxEmpty takes no arguments; a true result blocks the write.
            bool found = CheckNetSettingTextBoxEmpty();  //填檢查textbox有無填寫
            if (!found)
            {
                switch (DeviceType)
                {
                    case "USB":
                        EnableOrDisableBtn(false);
                        // "SetDevice" is shared by the network, RS232 and Wi-Fi writes;
                        // deviceSetAndRead set above is what distinguishes this one as "ethernet".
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
                }
            }
            else if (found == true)
            {
                // Same "ColumnEmpty" message as the other write handlers.
                MessageBox.Show(FindResource("ColumnEmpty") as string);
            }
        }

        private void DefaultNetSettingBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same reset pattern, with the letter e.
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&DEFAULT,e\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&DEFAULT,e\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&DEFAULT,e\r\n", null, false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&DEFAULT,e\r\n", null, false);
                    break;
            }
        }


        //
        //================== RS232 設定 ====================
        //
        private void ReadRS232Btn_Click(object sender, RoutedEventArgs e)
        {
            // Marks the coming DV read as belonging to the RS232 page ("rs232").
            deviceSetAndRead = "rs232";
            switch (DeviceType)
            {
                case "USB":
                    // Identical DV request to ReadNetBtn_Click; only deviceSetAndRead differs.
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
            }
        }

        private void SetRS232Btn_Click(object sender, RoutedEventArgs e)
        {
            // Set before validation, as in WriteNetBtn_Click.
            deviceSetAndRead = "rs232";
            // RS232 fields are combo boxes, so a combo-box check over the two RS232 panels is used
            // instead of a text-box check.
            bool found = CheckComboBoxEmpty(RS232PanelLeft, RS232PanelRight);
            if (!found)
            {
                switch (DeviceType)
                {
                    case "USB":
                        EnableOrDisableBtn(false);
                        // Shares the "SetDevice" tag with the network and Wi-Fi writes;
                        // deviceSetAndRead is "rs232" here.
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
                }
            }
            else if (found == true)
            {
                MessageBox.Show(FindResource("ColumnEmpty") as string);
            }
        }

        //取別機預設值
        private void DefaultRS232Btn_Click(object sender, RoutedEventArgs e)
        {
            // Same reset pattern, with the letter r.
            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("Default", "&DEFAULT,r\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "Default", "&DEFAULT,r\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("Default", "&DEFAULT,r\r\n", null, false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "Default", "&DEFAULT,r\r\n", null, false);
                    break;
            }
        }

        //
        //================== Wifi 設定 ====================
        //
        //搜尋AP
        private void SearchAPBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reads the SSID typed by the user for an access-point test.
            string aPSSID = APSSIDTxt.Text;
            // An empty box returns silently, with no message and no request.
            if (aPSSID.Equals(""))
            {
                return;
            }
            // Removes carriage returns and line feeds so the SSID cannot end the line-terminated
            // command early. This runs after the empty check, so text made only of line breaks
            // still goes out as an empty quoted SSID.
            aPSSID = aPSSID.Replace("\r", "").Replace("\n", "");
            // MessageBox.Show is modal, so the "Testing" notice must be dismissed before the scan
            // request is sent.
            System.Windows.MessageBox.Show(FindResource("Testing") as string);
            switch (DeviceType)
            {
                case "USB":
                    // Builds the request with the SSID in double quotes. For example, the input
                    // "Office\r\n" becomes &WIFI_WSCAN,U,"Office" followed by CRLF. Only one
                    // string is passed, with the "APTest" tag.
                    USBConnectAndSendCmd("APTest", "&WIFI_WSCAN,U,\"" + aPSSID + "\"\r\n", null, false);
                    break;
                case "WIFI":
                    SocketConnectAndSendCmd("W", "APTest", "&WIFI_WSCAN,W,\"" + aPSSID + "\"\r\n", null, false);
                    break;
                case "RS232":
                    SerialPortConnect("APTest", "&WIFI_WSCAN,R,\"" + aPSSID + "\"\r\n", null, false);

                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("E", "APTest", "&WIFI_WSCAN,E,\"" + aPSSID + "\"\r\n", null, false);
                    break;
            }
        }

        private void LoadWIFIBtn_Click(object sender, RoutedEventArgs e)
        {
            // Marks the DV read as belonging to the Wi-Fi page ("wifi"); the request itself
            // matches the network and RS232 reads.
            deviceSetAndRead = "wifi";
            switch (DeviceType)
            {
                case "USB":
                    // Same DV strings as ReadNetBtn_Click and ReadRS232Btn_Click.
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
            }
        }

        private void WriteWIFIBtn_Click(object sender, RoutedEventArgs e)
        {
            // Set before validation, so it changes even when the check fails.
            deviceSetAndRead = "wifi";
            // The Wi-Fi check covers both Wi-Fi panels; a true result means an empty field was
            // found.
            bool found = CheckWifiTextBoxEmpty(WifiPanelLeft, WifiPanelRight);
            if (!found)
            {
                switch (DeviceType)
                {
                    case "USB":
                        EnableOrDisableBtn(false);
                        // This is the only call in this file that passes true as the last
                        // argument; every other request passes false.
                        USBConnectAndSendCmd("SetDevice", null, null, true);
                        break;
                    case "WIFI":
                        // The socket paths also pass true for the Wi-Fi write.
                        SocketConnectAndSendCmd("W", "SetDevice", null, null, true);
                        break;
                    case "RS232":
                        SerialPortConnect("SetDevice", null, null, true);
                        break;
                    case "Ethernet":
                        SocketConnectAndSendCmd("E", "SetDevice", null, null, true);
                        break;
                }

            }
            else if (found == true)
            {
                // Same "ColumnEmpty" message shown by the other write handlers when a field is
                // empty.
                MessageBox.Show(FindResource("ColumnEmpty") as string);
            }
        }


    }
}
