/*
 * Builds the main window's whole control tree in code: a header with printer-info boxes and
 * connection controls, then a tab control with General, System, Sensor, Wi-Fi, Bluetooth, RS232,
 * Ethernet and Tools pages. Most controls are kept in internal fields so handlers in other parts
 * of the partial class can fill and read them. Small helpers add an element to a panel and wire
 * its event in one step, and CreateTab arranges each page from an optional top row, a bottom
 * button row and side-by-side columns. The fields are null until InitializeComponent has run, so
 * it must run before any handler touches them.
 */
using System.IO.Ports;
using System.Windows;
using Link.WPF.Toolkit;
using System.Windows.Input;
using System.Windows.Controls;

namespace PirnterUtility
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Read-only looking printer details and counters shown in the header; nothing here fills
        /// them, and UpdatePIBtn_Click is wired as their refresh.
        /// </summary>
        internal TextBox PirnterModuleNameTxt;
        internal TextBox PirnterSNTxt;
        internal TextBox KernelVersionTxt;
        internal TextBox PirnterStatusTxt;
        internal TextBox uBootVersionTxt;
        internal TextBox BootstrapVersionTxt;
        internal TextBox PrintedLengthTxt;
        internal TextBox PrintedLabelsTxt;
        internal TextBox CuttedCountTxt;
        internal TextBox DPITxt;
        internal Button UpdatePIBtn;
        internal RadioButton USBRadio;
        internal RadioButton RS232Radio;
        internal RadioButton EthernetRadio;
        internal RadioButton WIFIRadio;
        internal ComboBox DeviceSelect;
        internal Button ConnectSettingBtn;
        internal Button ScanDeviceBtn;
        internal Button ScanEthernetBtn;
        internal ComboBox UnitCom;
        internal Button UnitChangeToolBtn;
        internal ComboBox language;

        /// <summary>
        /// Unlike the literal captions beside them, these labels get no Content here, so their text
        /// is left to other code.
        /// </summary>
        internal Label LabelWidthLab;
        internal Label LabelHeightLab;
        internal Label GapDistanceLab;
        internal Label GapOffsetLab;
        internal Label BLineThicknessLab;
        internal Label BLineFeedLenLab;
        internal Label ContinueOffsetLab;
        /// <summary>
        /// Each control here lines up with the label at the same position in gnLabels only by
        /// order, so a control added here needs a label added at the same index.
        /// </summary>
        internal StackPanel GNPanelLeft;
        internal ComboBox SpeedCom;
        internal ComboBox DensityCom;
        internal ComboBox ThermalModeCom;
        internal ComboBox LabelTypeCom;
        internal TextBox LabelWidthTxt;
        internal TextBox LabelHeightTxt;
        internal TextBox GapDistanceTxt;
        internal TextBox GapOffsetTxt;
        internal TextBox BLineThicknessTxt;
        internal TextBox BLineFeedLenTxt;
        internal TextBox ContinueOffsetTxt;
        internal ComboBox CoverCloseAutoFeedCom;
        internal Label ReferenceXLab;
        internal Label ReferenceYLab;
        internal StackPanel GNPanelRight;
        internal ComboBox DirectionCom;
        internal ComboBox MirrorCom;
        internal TextBox ReferenceXTxt;
        internal TextBox ReferenceYTxt;
        internal ComboBox DrawReverseCom;
        internal ComboBox PostPrintActionCom;
        internal ComboBox OnDemandCom;
        internal TextBox CutNumberTxt;
        internal ComboBox CutActionCom;
        internal ComboBox CutModeCom;
        internal ComboBox TypeCom;
        internal ComboBox ReverseSensorCom;
        internal Button DefaultGNBtn;
        internal Button ReadGNBtn;
        internal Button WriteGNBtn;

        internal Label AutoEmulateLab;
        internal Label EmulateTypeLab;
        internal Label StorageDevLab;
        internal Label AutoRunFileLab;
        internal StackPanel SysPanelLeft;
        internal ComboBox AutoEmulateCom;
        internal ComboBox EmulationTypeCom;
        internal ComboBox StorageDevCom;
        internal TextBox AutoRunFileTxt;
        internal Label CharBitLab;
        internal Label CodePageLab;
        internal Label KbdLanLab;
        internal Label LcdLanLab;
        internal StackPanel SysPanelRight;
        internal ComboBox CharBitCom;
        internal ComboBox CodePageCom;
        internal ComboBox KBDLanCom;
        internal ComboBox LcdLanCom;
        internal Button DefaultSysBtn;
        internal Button ReadSysBtn;
        internal Button SetSysBtn;

        internal Label AutoSeeLevelLab;
        internal Label ManSeeReadLevelLab;
        internal Label ManSeeEmitLevelLab;
        internal StackPanel SensorPanelLeft;
        internal ComboBox AutoSeeLevelCom;
        internal ComboBox ManSeeReadLevelCom;
        internal ComboBox ManSeeEmitLevelCom;
        internal Label AutoRefLevelLab;
        internal Label ManRefReadLevelLab;
        internal Label ManRefEmitLevelLab;
        internal StackPanel SensorPanelRight;
        internal ComboBox AutoRefLevelCom;
        internal ComboBox ManRefReadLevelCom;
        internal ComboBox ManRefEmitLevelCom;
        internal Button DefaultSensorBtn;
        internal Button ReadSensorBtn;
        internal Button SetSensorBtn;

        internal Image WifiDeviceImg;
        internal Label WifiStatusLabel;
        internal Button UpdatePI_W;
        internal ComboBox WifiModeCom;
        internal Image WifiConnectImg;
        internal Label WifiConnectLabel;
        internal Label SSIDNoteLabel;
        internal Button SearchAPBtn;
        internal Label APNameLabel;
        internal Label APSSIDLabel;
        internal Label AuthLabel;
        internal Label IPModeLabel;
        internal Label PrinterNameLabel;
        internal Label PortNumberLabel;
        internal StackPanel WifiPanelLeft;
        internal TextBox APNameTxt;
        internal TextBox APSSIDTxt;
        internal ComboBox AuthCom;
        internal ComboBox IPModeCom;
        internal TextBox PrinterNameTxt;
        internal TextBox PortNoTxt;
        internal Label EncryptLabel;
        internal Label PwdLabel;
        internal Label IPAddressLabel;
        internal Label GatewayLabel;
        internal Label MaskLabel;
        internal StackPanel WifiPanelRight;
        internal ComboBox EncryptCom;
        internal TextBox PwdTxt;
        /// <summary>
        /// IPAddrBox comes from Link.WPF.Toolkit; it is added like any other element, with no event
        /// wired here.
        /// </summary>
        internal IPAddrBox IPTxt;
        internal IPAddrBox GatewayTxt;
        internal IPAddrBox MaskTxt;
        internal Button DefaultWIFIBtn;
        internal Button LoadWIFIBtn;
        internal Button WriteWIFIBtn;

        internal Image BlueDeviceImg;
        internal Label BluetoothStatusLabel;
        internal Button UpdatePI_B;
        internal TextBox BlueNameTxt;
        internal TextBox BluePinTxt;
        internal Button QueryBTMacBtn;
        internal Button CompareBTBtn;
        internal Button DefaultBlueBtn;
        internal Button LoadBlueBtn;
        internal Button WriteBlueBtn;

        /// <summary>
        /// The RS232 page has no caption columns: CreateTab receives just these two panels of combo
        /// boxes.
        /// </summary>
        internal StackPanel RS232PanelLeft;
        internal ComboBox BaudRateCom;
        internal ComboBox ParityCom;
        internal ComboBox FlowControlCom;
        internal StackPanel RS232PanelRight;
        internal ComboBox DatabitsCom;
        internal ComboBox StopBitsCom;
        internal Button DefaultRS232Btn;
        internal Button ReadRS232Btn;
        internal Button SetRS232Btn;

        internal Image EtherDeviceImg;
        internal Label EthernetStatusLabel;
        internal Button UpdatePI_E;
        internal Label NetMacAddLabel;
        internal Button SearchDHCPIPBtn;
        internal StackPanel EthernetPanelLeft;
        internal ComboBox NetIPModeCom;
        internal TextBox NetPrinterNameTxt;
        internal TextBox NetPortNoTxt;
        internal Label NetIPLabel;
        internal Label NetGatewayLabel;
        internal Label NetMaskLabel;
        internal StackPanel EthernetPanelRight;
        internal IPAddrBox NetIPTxt;
        internal IPAddrBox NetGatewayTxt;
        internal IPAddrBox NetMaskTxt;
        internal Button DefaultNetSettingBtn;
        internal Button ReadNetBtn;
        internal Button WriteNetBtn;

        internal Button LoadFileBtn;
        internal Button SaveFileBtn;
        internal Button FactoryDefaultBtn;
        internal Button PrintTestPageBtn;
        internal Button RTCBtn;
        internal Button CutForwardBtn;
        internal Button CutBackwardBtn;
        internal Button QueryBasBtn;
        internal Button EnableMStorageBtn;
        internal ComboBox DiskCom;
        internal Button FormatDiskBtn;
        internal Button GetDiskInfoBtn;
        internal TextBox CommandContentTxt;
        internal Button SendCommandBtn;
        internal Button SendFileBtn;

        /// <summary>
        /// Builds every tab in a fixed order and then names the controls. The final loop reads all
        /// non-public instance fields, which includes these internal ones, and copies each field's
        /// name into Name for every value that is a FrameworkElement; null fields fail the type
        /// test and are skipped. Controls never stored in a field, such as the literal caption
        /// labels and the About and Exit buttons, get no Name. ScanDeviceBtn and ScanEthernetBtn
        /// share the caption "Search", so only their Names tell them apart.
        /// </summary>
        private void InitializeComponent()
        {
            var root = new DockPanel();

            var header = new StackPanel();
            var infoPanel = new WrapPanel();
            PirnterModuleNameTxt = AddTo(infoPanel, new TextBox());
            PirnterSNTxt = AddTo(infoPanel, new TextBox());
            KernelVersionTxt = AddTo(infoPanel, new TextBox());
            PirnterStatusTxt = AddTo(infoPanel, new TextBox());
            uBootVersionTxt = AddTo(infoPanel, new TextBox());
            BootstrapVersionTxt = AddTo(infoPanel, new TextBox());
            PrintedLengthTxt = AddTo(infoPanel, new TextBox());
            PrintedLabelsTxt = AddTo(infoPanel, new TextBox());
            CuttedCountTxt = AddTo(infoPanel, new TextBox());
            DPITxt = AddTo(infoPanel, new TextBox());
            UpdatePIBtn = AddButton(infoPanel, UpdatePIBtn_Click);
            UpdatePIBtn.Content = "Update";
            header.Children.Add(infoPanel);

            var connectPanel = Row();
            USBRadio = AddRadio(connectPanel);
            USBRadio.Content = "USB";
            RS232Radio = AddRadio(connectPanel);
            RS232Radio.Content = "RS232";
            EthernetRadio = AddRadio(connectPanel);
            EthernetRadio.Content = "Ethernet";
            WIFIRadio = AddRadio(connectPanel);
            WIFIRadio.Content = "Wi-Fi";
            DeviceSelect = AddComboBox(connectPanel, Device_SelectionChanged);
            ConnectSettingBtn = AddButton(connectPanel, ConnectSettingBtn_Click);
            ConnectSettingBtn.Content = "Port Settings";
            ScanDeviceBtn = AddButton(connectPanel, ScanDeviceBtn_Click);
            ScanDeviceBtn.Content = "Search";
            ScanEthernetBtn = AddButton(connectPanel, ScanEthernetBtn_Click);
            ScanEthernetBtn.Content = "Search";
            UnitCom = AddComboBox(connectPanel, UnitCom_SelectionChanged);
            UnitChangeToolBtn = AddButton(connectPanel, UnitChangeToolBtn_Click);
            UnitChangeToolBtn.Content = "Unit Converter";
            language = AddComboBox(connectPanel, Language_SelectionChanged);
            language.ItemsSource = PirnterUtility.Tool.ListItems.getLanguageList();
            AddButton(connectPanel, AboutButton_Click).Content = "About";
            AddButton(connectPanel, ExitButton_Click).Content = "Exit";
            header.Children.Add(connectPanel);

            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);

            var tabs = new TabControl();

            // General settings
            var gnLabels = new StackPanel();
            AddTo(gnLabels, new Label()).Content = "Speed";
            AddTo(gnLabels, new Label()).Content = "Density";
            AddTo(gnLabels, new Label()).Content = "Print Mode";
            AddTo(gnLabels, new Label()).Content = "Label Type";
            LabelWidthLab = AddTo(gnLabels, new Label());
            LabelHeightLab = AddTo(gnLabels, new Label());
            GapDistanceLab = AddTo(gnLabels, new Label());
            GapOffsetLab = AddTo(gnLabels, new Label());
            BLineThicknessLab = AddTo(gnLabels, new Label());
            BLineFeedLenLab = AddTo(gnLabels, new Label());
            ContinueOffsetLab = AddTo(gnLabels, new Label());
            AddTo(gnLabels, new Label()).Content = "Cover Close Feed";
            GNPanelLeft = new StackPanel();
            SpeedCom = AddComboBox(GNPanelLeft, GNCombobox_SelectionChanged);
            DensityCom = AddComboBox(GNPanelLeft, GNCombobox_SelectionChanged);
            ThermalModeCom = AddComboBox(GNPanelLeft, GNCombobox_SelectionChanged);
            LabelTypeCom = AddComboBox(GNPanelLeft, GNCombobox_SelectionChanged);
            LabelWidthTxt = AddLimitedTextBox(GNPanelLeft, NumberValidationTextBox, true);
            LabelHeightTxt = AddLimitedTextBox(GNPanelLeft, NumberValidationTextBox, true);
            GapDistanceTxt = AddLimitedTextBox(GNPanelLeft, NumberValidationTextBox, true);
            GapOffsetTxt = AddLimitedTextBox(GNPanelLeft, NumberValidationTextBox, true);
            BLineThicknessTxt = AddLimitedTextBox(GNPanelLeft, NumberValidationTextBox, true);
            BLineFeedLenTxt = AddLimitedTextBox(GNPanelLeft, NumberValidationTextBox, true);
            ContinueOffsetTxt = AddLimitedTextBox(GNPanelLeft, NumberValidationTextBox, true);
            CoverCloseAutoFeedCom = AddComboBox(GNPanelLeft, GNCombobox_SelectionChanged);
            var gnRightLabels = new StackPanel();
            AddTo(gnRightLabels, new Label()).Content = "Direction";
            AddTo(gnRightLabels, new Label()).Content = "Mirror";
            ReferenceXLab = AddTo(gnRightLabels, new Label());
            ReferenceYLab = AddTo(gnRightLabels, new Label());
            AddTo(gnRightLabels, new Label()).Content = "Draw Reverse";
            AddTo(gnRightLabels, new Label()).Content = "Post-Print Action";
            AddTo(gnRightLabels, new Label()).Content = "On Demand";
            AddTo(gnRightLabels, new Label()).Content = "Cut Number";
            AddTo(gnRightLabels, new Label()).Content = "Cut Action";
            AddTo(gnRightLabels, new Label()).Content = "Cut Mode";
            AddTo(gnRightLabels, new Label()).Content = "Sensor Type";
            AddTo(gnRightLabels, new Label()).Content = "Reverse Sensor";
            GNPanelRight = new StackPanel();
            DirectionCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            MirrorCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            ReferenceXTxt = AddLimitedTextBox(GNPanelRight, NumberValidationTextBox, true);
            ReferenceYTxt = AddLimitedTextBox(GNPanelRight, NumberValidationTextBox, true);
            DrawReverseCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            PostPrintActionCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            OnDemandCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            CutNumberTxt = AddLimitedTextBox(GNPanelRight, NumberValidationTextBox, true);
            CutActionCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            CutModeCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            TypeCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            ReverseSensorCom = AddComboBox(GNPanelRight, GNCombobox_SelectionChanged);
            var gnButtons = Row();
            DefaultGNBtn = AddButton(gnButtons, DefaultGNBtn_Click);
            DefaultGNBtn.Content = "Default";
            ReadGNBtn = AddButton(gnButtons, ReadConfigurationButton_Click);
            ReadGNBtn.Content = "Read";
            WriteGNBtn = AddButton(gnButtons, CompleteSettingButton_Click);
            WriteGNBtn.Content = "Write";
            tabs.Items.Add(CreateTab("General", null, gnButtons, gnLabels, GNPanelLeft, gnRightLabels, GNPanelRight));

            // System settings
            var sysLabels = new StackPanel();
            AutoEmulateLab = AddTo(sysLabels, new Label());
            AutoEmulateLab.Content = "Auto Emulation";
            EmulateTypeLab = AddTo(sysLabels, new Label());
            EmulateTypeLab.Content = "Emulation";
            StorageDevLab = AddTo(sysLabels, new Label());
            StorageDevLab.Content = "Storage Device";
            AutoRunFileLab = AddTo(sysLabels, new Label());
            AutoRunFileLab.Content = "Auto Run File";
            SysPanelLeft = new StackPanel();
            AutoEmulateCom = AddComboBox(SysPanelLeft, AutoEmulateCom_SelectionChanged);
            EmulationTypeCom = AddComboBox(SysPanelLeft, null);
            StorageDevCom = AddComboBox(SysPanelLeft, null);
            AutoRunFileTxt = AddTo(SysPanelLeft, new TextBox());
            var sysRightLabels = new StackPanel();
            CharBitLab = AddTo(sysRightLabels, new Label());
            CharBitLab.Content = "Character Bits";
            CodePageLab = AddTo(sysRightLabels, new Label());
            CodePageLab.Content = "Code Page";
            KbdLanLab = AddTo(sysRightLabels, new Label());
            KbdLanLab.Content = "Keyboard Language";
            LcdLanLab = AddTo(sysRightLabels, new Label());
            LcdLanLab.Content = "LCD Language";
            SysPanelRight = new StackPanel();
            CharBitCom = AddComboBox(SysPanelRight, CharBitCom_SelectionChanged);
            CodePageCom = AddComboBox(SysPanelRight, null);
            KBDLanCom = AddComboBox(SysPanelRight, null);
            LcdLanCom = AddComboBox(SysPanelRight, null);
            var sysButtons = Row();
            DefaultSysBtn = AddButton(sysButtons, DefaultSysBtn_Click);
            DefaultSysBtn.Content = "Default";
            ReadSysBtn = AddButton(sysButtons, ReadSysBtn_Click);
            ReadSysBtn.Content = "Read";
            SetSysBtn = AddButton(sysButtons, SetSysBtn_Click);
            SetSysBtn.Content = "Set";
            tabs.Items.Add(CreateTab("System", null, sysButtons, sysLabels, SysPanelLeft, sysRightLabels, SysPanelRight));

            // Sensor settings
            var sensorLabels = new StackPanel();
            AutoSeeLevelLab = AddTo(sensorLabels, new Label());
            AutoSeeLevelLab.Content = "See-through Sensor";
            ManSeeReadLevelLab = AddTo(sensorLabels, new Label());
            ManSeeReadLevelLab.Content = "See-through Read Level";
            ManSeeEmitLevelLab = AddTo(sensorLabels, new Label());
            ManSeeEmitLevelLab.Content = "See-through Emit Level";
            SensorPanelLeft = new StackPanel();
            AutoSeeLevelCom = AddComboBox(SensorPanelLeft, SensorCombobox_SelectionChanged);
            ManSeeReadLevelCom = AddComboBox(SensorPanelLeft, SensorCombobox_SelectionChanged);
            ManSeeEmitLevelCom = AddComboBox(SensorPanelLeft, SensorCombobox_SelectionChanged);
            var sensorRightLabels = new StackPanel();
            AutoRefLevelLab = AddTo(sensorRightLabels, new Label());
            AutoRefLevelLab.Content = "Reflective Sensor";
            ManRefReadLevelLab = AddTo(sensorRightLabels, new Label());
            ManRefReadLevelLab.Content = "Reflective Read Level";
            ManRefEmitLevelLab = AddTo(sensorRightLabels, new Label());
            ManRefEmitLevelLab.Content = "Reflective Emit Level";
            SensorPanelRight = new StackPanel();
            AutoRefLevelCom = AddComboBox(SensorPanelRight, SensorCombobox_SelectionChanged);
            ManRefReadLevelCom = AddComboBox(SensorPanelRight, SensorCombobox_SelectionChanged);
            ManRefEmitLevelCom = AddComboBox(SensorPanelRight, SensorCombobox_SelectionChanged);
            var sensorButtons = Row();
            DefaultSensorBtn = AddButton(sensorButtons, DefaultSensorBtn_Click);
            DefaultSensorBtn.Content = "Default";
            ReadSensorBtn = AddButton(sensorButtons, ReadSensorBtn_Click);
            ReadSensorBtn.Content = "Read";
            SetSensorBtn = AddButton(sensorButtons, SetSensorBtn_Click);
            SetSensorBtn.Content = "Set";
            tabs.Items.Add(CreateTab("Sensor", null, sensorButtons, sensorLabels, SensorPanelLeft, sensorRightLabels, SensorPanelRight));

            // Wi-Fi settings
            var wifiTop = Row();
            WifiDeviceImg = AddTo(wifiTop, new Image());
            WifiStatusLabel = AddTo(wifiTop, new Label());
            WifiStatusLabel.Content = "Not ready";
            UpdatePI_W = AddButton(wifiTop, UpdatePI_W_Click);
            UpdatePI_W.Content = "Update";
            WifiModeCom = AddComboBox(wifiTop, WifiMode_SelectionChanged);
            WifiConnectImg = AddTo(wifiTop, new Image());
            WifiConnectLabel = AddTo(wifiTop, new Label());
            WifiConnectLabel.Content = "Disconnected";
            SSIDNoteLabel = AddTo(wifiTop, new Label());
            SSIDNoteLabel.Content = "Test the AP SSID:";
            SearchAPBtn = AddButton(wifiTop, SearchAPBtn_Click);
            SearchAPBtn.Content = "Test AP";
            var wifiLabels = new StackPanel();
            APNameLabel = AddTo(wifiLabels, new Label());
            APNameLabel.Content = "AP Name";
            APSSIDLabel = AddTo(wifiLabels, new Label());
            APSSIDLabel.Content = "AP SSID";
            AuthLabel = AddTo(wifiLabels, new Label());
            AuthLabel.Content = "Authentication";
            IPModeLabel = AddTo(wifiLabels, new Label());
            IPModeLabel.Content = "IP Mode";
            PrinterNameLabel = AddTo(wifiLabels, new Label());
            PrinterNameLabel.Content = "Printer Name";
            PortNumberLabel = AddTo(wifiLabels, new Label());
            PortNumberLabel.Content = "Port Number";
            WifiPanelLeft = new StackPanel();
            APNameTxt = AddTo(WifiPanelLeft, new TextBox());
            APSSIDTxt = AddTo(WifiPanelLeft, new TextBox());
            AuthCom = AddComboBox(WifiPanelLeft, null);
            IPModeCom = AddComboBox(WifiPanelLeft, IPModeCom_SelectionChanged);
            PrinterNameTxt = AddTo(WifiPanelLeft, new TextBox());
            PortNoTxt = AddLimitedTextBox(WifiPanelLeft, NumberWithoutDotValidationTextBox, false);
            var wifiRightLabels = new StackPanel();
            EncryptLabel = AddTo(wifiRightLabels, new Label());
            EncryptLabel.Content = "Encryption";
            PwdLabel = AddTo(wifiRightLabels, new Label());
            PwdLabel.Content = "Password";
            IPAddressLabel = AddTo(wifiRightLabels, new Label());
            IPAddressLabel.Content = "IP Address";
            GatewayLabel = AddTo(wifiRightLabels, new Label());
            GatewayLabel.Content = "Gateway";
            MaskLabel = AddTo(wifiRightLabels, new Label());
            MaskLabel.Content = "Subnet Mask";
            WifiPanelRight = new StackPanel();
            EncryptCom = AddComboBox(WifiPanelRight, null);
            PwdTxt = AddTo(WifiPanelRight, new TextBox());
            IPTxt = AddTo(WifiPanelRight, new IPAddrBox());
            GatewayTxt = AddTo(WifiPanelRight, new IPAddrBox());
            MaskTxt = AddTo(WifiPanelRight, new IPAddrBox());
            var wifiButtons = Row();
            DefaultWIFIBtn = AddButton(wifiButtons, DefaultWIFIBtn_Click);
            DefaultWIFIBtn.Content = "Default";
            LoadWIFIBtn = AddButton(wifiButtons, LoadWIFIBtn_Click);
            LoadWIFIBtn.Content = "Load";
            WriteWIFIBtn = AddButton(wifiButtons, WriteWIFIBtn_Click);
            WriteWIFIBtn.Content = "Write";
            tabs.Items.Add(CreateTab("Wi-Fi", wifiTop, wifiButtons, wifiLabels, WifiPanelLeft, wifiRightLabels, WifiPanelRight));

            // Bluetooth settings
            var blueTop = Row();
            BlueDeviceImg = AddTo(blueTop, new Image());
            BluetoothStatusLabel = AddTo(blueTop, new Label());
            BluetoothStatusLabel.Content = "Not ready";
            UpdatePI_B = AddButton(blueTop, UpdatePI_B_Click);
            UpdatePI_B.Content = "Update";
            var bluePanel = new StackPanel();
            BlueNameTxt = AddLimitedTextBox(bluePanel, NumberAndLetterValidationTextBox, false);
            BluePinTxt = AddLimitedTextBox(bluePanel, NumberWithoutDotValidationTextBox, false);
            QueryBTMacBtn = AddButton(bluePanel, QueryBTMacBtn_Click);
            QueryBTMacBtn.Content = "Query MAC";
            CompareBTBtn = AddButton(bluePanel, CompareBTBtn_Click);
            CompareBTBtn.Content = "Compare Name";
            var blueButtons = Row();
            DefaultBlueBtn = AddButton(blueButtons, DefaultBlueBtn_Click);
            DefaultBlueBtn.Content = "Default";
            LoadBlueBtn = AddButton(blueButtons, LoadBlueBtn_Click);
            LoadBlueBtn.Content = "Load";
            WriteBlueBtn = AddButton(blueButtons, WriteBlueBtn_Click);
            WriteBlueBtn.Content = "Write";
            tabs.Items.Add(CreateTab("Bluetooth", blueTop, blueButtons, bluePanel));

            // Serial port settings
            RS232PanelLeft = new StackPanel();
            BaudRateCom = AddComboBox(RS232PanelLeft, null);
            ParityCom = AddComboBox(RS232PanelLeft, null);
            FlowControlCom = AddComboBox(RS232PanelLeft, null);
            RS232PanelRight = new StackPanel();
            DatabitsCom = AddComboBox(RS232PanelRight, null);
            StopBitsCom = AddComboBox(RS232PanelRight, null);
            var rs232Buttons = Row();
            DefaultRS232Btn = AddButton(rs232Buttons, DefaultRS232Btn_Click);
            DefaultRS232Btn.Content = "Default";
            ReadRS232Btn = AddButton(rs232Buttons, ReadRS232Btn_Click);
            ReadRS232Btn.Content = "Read";
            SetRS232Btn = AddButton(rs232Buttons, SetRS232Btn_Click);
            SetRS232Btn.Content = "Set";
            tabs.Items.Add(CreateTab("RS232", null, rs232Buttons, RS232PanelLeft, RS232PanelRight));

            // Ethernet settings
            var etherTop = Row();
            EtherDeviceImg = AddTo(etherTop, new Image());
            EthernetStatusLabel = AddTo(etherTop, new Label());
            EthernetStatusLabel.Content = "Not ready";
            UpdatePI_E = AddButton(etherTop, UpdatePI_E_Click);
            UpdatePI_E.Content = "Update";
            NetMacAddLabel = AddTo(etherTop, new Label());
            NetMacAddLabel.Content = "MAC Address";
            SearchDHCPIPBtn = AddButton(etherTop, SearchDHCPIPBtn_Click);
            SearchDHCPIPBtn.Content = "Query IP";
            EthernetPanelLeft = new StackPanel();
            NetIPModeCom = AddComboBox(EthernetPanelLeft, NetIPModeCom_SelectionChanged);
            NetPrinterNameTxt = AddTo(EthernetPanelLeft, new TextBox());
            NetPortNoTxt = AddLimitedTextBox(EthernetPanelLeft, NumberWithoutDotValidationTextBox, false);
            var etherRightLabels = new StackPanel();
            NetIPLabel = AddTo(etherRightLabels, new Label());
            NetIPLabel.Content = "IP Address";
            NetGatewayLabel = AddTo(etherRightLabels, new Label());
            NetGatewayLabel.Content = "Gateway";
            NetMaskLabel = AddTo(etherRightLabels, new Label());
            NetMaskLabel.Content = "Subnet Mask";
            EthernetPanelRight = new StackPanel();
            NetIPTxt = AddTo(EthernetPanelRight, new IPAddrBox());
            NetGatewayTxt = AddTo(EthernetPanelRight, new IPAddrBox());
            NetMaskTxt = AddTo(EthernetPanelRight, new IPAddrBox());
            var etherButtons = Row();
            DefaultNetSettingBtn = AddButton(etherButtons, DefaultNetSettingBtn_Click);
            DefaultNetSettingBtn.Content = "Default";
            ReadNetBtn = AddButton(etherButtons, ReadNetBtn_Click);
            ReadNetBtn.Content = "Read";
            WriteNetBtn = AddButton(etherButtons, WriteNetBtn_Click);
            WriteNetBtn.Content = "Write";
            tabs.Items.Add(CreateTab("Ethernet", etherTop, etherButtons, EthernetPanelLeft, etherRightLabels, EthernetPanelRight));

            // Tools
            var toolsPanel = new WrapPanel();
            LoadFileBtn = AddButton(toolsPanel, LoadFileBtn_Click);
            LoadFileBtn.Content = "Load Settings";
            SaveFileBtn = AddButton(toolsPanel, SaveFileBtn_Click);
            SaveFileBtn.Content = "Save Settings";
            FactoryDefaultBtn = AddButton(toolsPanel, FactoryDefaultBtn_Click);
            FactoryDefaultBtn.Content = "Factory Default";
            PrintTestPageBtn = AddButton(toolsPanel, PrintTestPageBtn_Click);
            PrintTestPageBtn.Content = "Print Test Page";
            RTCBtn = AddButton(toolsPanel, RTCBtn_Click);
            RTCBtn.Content = "Set Clock";
            CutForwardBtn = AddButton(toolsPanel, CutForwardBtn_Click);
            CutForwardBtn.Content = "Cut Forward";
            CutBackwardBtn = AddButton(toolsPanel, CutBackwardBtn_Click);
            CutBackwardBtn.Content = "Cut Backward";
            QueryBasBtn = AddButton(toolsPanel, QueryBasBtn_Click);
            QueryBasBtn.Content = "Query BAS";
            EnableMStorageBtn = AddButton(toolsPanel, EnableMStorageBtn_Click);
            EnableMStorageBtn.Content = "Enable Mass Storage";
            DiskCom = AddComboBox(toolsPanel, DiskCom_SelectionChanged);
            FormatDiskBtn = AddButton(toolsPanel, FormatDiskBtn_Click);
            FormatDiskBtn.Content = "Format Disk";
            GetDiskInfoBtn = AddButton(toolsPanel, GetDiskInfoBtn_Click);
            GetDiskInfoBtn.Content = "Disk Info";
            var commandPanel = Row();
            CommandContentTxt = AddTo(commandPanel, new TextBox());
            CommandContentTxt.AcceptsReturn = true;
            SendCommandBtn = AddButton(commandPanel, SendCommandBtn_Click);
            SendCommandBtn.Content = "Send Command";
            SendFileBtn = AddButton(commandPanel, SendFileBtn_Click);
            SendFileBtn.Content = "Send File";
            tabs.Items.Add(CreateTab("Tools", toolsPanel, commandPanel));

            root.Children.Add(tabs);
            Content = root;

            // The handlers tell controls apart by Name, which XAML would set from x:Name.
            foreach (var field in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (field.GetValue(this) is FrameworkElement element)
                    element.Name = field.Name;
        }

        /// <summary>
        /// Horizontal StackPanel used for button rows, top rows and the connection bar.
        /// </summary>
        private static StackPanel Row()
        {
            return new StackPanel { Orientation = Orientation.Horizontal };
        }

        /// <summary>
        /// Returns the same element typed as T, so a caller can add and store, or add and set
        /// Content, in one expression.
        /// </summary>
        private static T AddTo<T>(Panel panel, T element) where T : UIElement
        {
            panel.Children.Add(element);
            return element;
        }

        private RadioButton AddRadio(Panel panel)
        {
            // The shared GroupName makes the four connection radios mutually exclusive, even
            // though they sit among other controls in the same panel.
            var radio = AddTo(panel, new RadioButton { GroupName = "ConnectType" });
            // Every connection radio reports to the one ConnectType_Checked handler, which must
            // tell them apart from the sender.
            radio.Checked += ConnectType_Checked;
            return radio;
        }

        private static Button AddButton(Panel panel, RoutedEventHandler handler)
        {
            var button = AddTo(panel, new Button());
            button.Click += handler;
            return button;
        }

        private static ComboBox AddComboBox(Panel panel, SelectionChangedEventHandler handler)
        {
            var combo = AddTo(panel, new ComboBox());
            // A null handler is allowed and simply leaves SelectionChanged unwired, as for the
            // serial and encryption combo boxes.
            if (handler != null)
                combo.SelectionChanged += handler;
            return combo;
        }

        private TextBox AddLimitedTextBox(Panel panel, TextCompositionEventHandler inputHandler, bool trackChanges)
        {
            var box = AddTo(panel, new TextBox());
            // LimitChk_LostFocus runs on every limited box, whatever input filter it uses.
            box.LostFocus += LimitChk_LostFocus;
            // PreviewTextInput fires before typed text reaches the box, so the given filter can
            // reject characters before Text changes.
            box.PreviewTextInput += inputHandler;
            // True only for the General tab's numeric boxes; the Wi-Fi, Ethernet and Bluetooth
            // boxes pass false and skip GNTextbox_TextChanged.
            if (trackChanges)
                box.TextChanged += GNTextbox_TextChanged;
            return box;
        }

        private static TabItem CreateTab(string header, UIElement top, UIElement bottom, params UIElement[] columns)
        {
            // DockPanel lays children out in the order added and, by default, lets the last child
            // fill what remains, so top and bottom must be added before the body.
            var page = new DockPanel();
            // Pages without a status row pass null, and then the body starts at the top of the
            // page.
            if (top != null)
            {
                DockPanel.SetDock(top, Dock.Top);
                page.Children.Add(top);
            }
            // The button row is required; a null bottom would fail at SetDock.
            DockPanel.SetDock(bottom, Dock.Bottom);
            page.Children.Add(bottom);
            var body = Row();
            // Columns sit left to right in argument order, for example captions, controls,
            // captions, controls on the General page. With no columns, as for Tools, the body is
            // an empty row and the page shows only top and bottom.
            foreach (var column in columns)
                body.Children.Add(column);
            page.Children.Add(body);
            return new TabItem { Header = header, Content = page };
        }
    }
}
