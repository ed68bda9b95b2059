/*
 * Provides the main WPF window for reading and editing printer settings. The constructor checks
 * the registry for .NET Framework 4, fills the option combo boxes with fixed value lists and binds
 * the device list through a DeviceViewModel. After the first render it hooks key handling and
 * writes default serial-port settings into the application properties. When the unit combo box
 * changes, the label-length fields are converted in place, and unitType keeps the previous unit as
 * the source of each conversion. Helpers scan the direct children of pairs of StackPanels for
 * blank text boxes or unselected combo boxes, and preview handlers filter what the user types.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Link.WPF.Toolkit;
using Microsoft.Win32;
using PirnterUtility.Models;
using PirnterUtility.Struct;
using PirnterUtility.Struct.CommInterfaceSetting;
using PirnterUtility.Struct.GenericSettings;
using PirnterUtility.Struct.SystemSettings;
using PirnterUtility.Tool;
using PirnterUtility.ViewModels;

namespace PirnterUtility {        
    public partial class MainWindow : Window {

        /// <summary>
        /// The view model's Device collection is the DeviceSelect item source, and the same object
        /// is the window's DataContext, so XAML bindings and the device list share one instance.
        /// </summary>
        private DeviceViewModel viewmodel { get; set; }

        /// <summary>
        /// Static, so it is shared by every MainWindow instance and is false until something sets
        /// it.
        /// </summary>
        public static bool isFormat { get; set; }  

        /// <summary>
        /// The order of steps matters here. DetectFramework runs before InitializeComponent and can
        /// call Close before any control exists. Every named control touched after
        /// InitializeComponent is created by that call.
        /// </summary>
        public MainWindow() {
            //check .NET Framework 4.0 is installed
            DetectFramework();
            // Called before InitializeComponent, so it cannot depend on any XAML control being
            // created yet.
            startPingThread();
            InitializeComponent();
            setDefaultLanguage();
            // The view model is created before the combo boxes are filled, so DataContext is in
            // place when initialCombobox sets the item sources.
            viewmodel = new DeviceViewModel();
            DeviceSelect.ItemsSource = viewmodel.Device;
            DataContext = viewmodel;

            // OSVersion keeps only major and minor joined by a dot. For example, a version of
            // 6.1.7601 is stored as "6.1".
            OperatingSystem osInfo = System.Environment.OSVersion;
            OSVersion = osInfo.Version.Major.ToString() + "." +
                        osInfo.Version.Minor.ToString();

            // USB is the connection choice selected by default at startup.
            USBRadio.IsChecked = true;

            initialCombobox();

            // The key handler, USB registration and serial defaults wait until the window content
            // has first rendered, rather than running inside the constructor.
            ContentRendered += WindowThd_ContentRendered;  
      
            // Writing the GN settings stays disabled at startup, and the device option buttons are
            // switched off with three false flags.
            WriteGNBtn.IsEnabled = false;            
            setOptionDeviceBtnEnabled(false, false, false);    
        }

        /// <summary>
        /// Runs on ContentRendered. The KeyDown subscription is added inside this handler, so
        /// keyboard shortcuts only work after the first render.
        /// </summary>
        private void WindowThd_ContentRendered(object sender, EventArgs e) {
            KeyDown += MainWindow_KeyDown;
            registerUSBdetect();
            RS232Initial();
        }

        /// <summary>
        /// The check reads the live keyboard state on every key press, so Ctrl+Alt+M fires no
        /// matter which of the three keys is pressed last. Only the left Ctrl and left Alt keys
        /// count.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e) {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt) &&
                Keyboard.IsKeyDown(Key.M)) {
                // Only the connection fields for the current DeviceType are copied. Any value
                // other than the four listed cases, including null, passes just the type to
                // windowInitial.
                PrinterUtility.ImplicitFunction imf = new PrinterUtility.ImplicitFunction();
                imf.DeviceType = DeviceType;
                switch (DeviceType) {
                    case "USB":                                           
                        imf.USBpath = USBpath;
                        break;
                    case "WIFI":
                        imf.WIFIIPAddress = WIFIIPAddress;
                        imf.WifiPortNo = WifiPortNo;
                        break;
                    case "RS232":
                        imf.RS232PortName = RS232PortName;
                        break;
                    case "Ethernet":
                        imf.EthernetIP = EthernetIP;
                        imf.EthernetPort = EthernetPort;
                        break;
                }                
                windowInitial(imf);
            }
        }

        /// <summary>
        /// Looks for a subkey named exactly "v4" under the NDP key, and the comparison is
        /// case-sensitive. Subkeys such as "v4.0" or "v3.5" do not match. The key is closed once
        /// the names are read, because only the string array is used after that.
        /// </summary>
        public void DetectFramework() {
            RegistryKey key = rkLocalMachine.OpenSubKey(
                @"SOFTWARE\Microsoft\NET Framework Setup\NDP");
            bool isFramework = false;
            // Get the subkey names.
            string[] keyNames = key.GetSubKeyNames();
            key.Close();
            // Step through the subkeys.
            foreach (string subKey in keyNames) {
                if (subKey == "v4") {
                    isFramework = true;
                    break;
                }
            }

            if (!isFramework) {
                // The message text comes from the resource dictionary key NOFramework4.0. Close is
                // then called on the window that is still being constructed.
                MessageBox.Show(FindResource("NOFramework4.0") as string);
                Close();
            }
        }

        /// <summary>
        /// Seeds the application-wide property bag with serial defaults: 9600 baud, 8 data bits, no
        /// parity, one stop bit and RTS handshake. Any code that reads these keys sees these values
        /// until they are overwritten. This runs on every ContentRendered event, so these values
        /// are written again each time that handler runs.
        /// </summary>
        private void RS232Initial() {
            Application.Current.Properties["BaudRateSetting"] = 9600;
            Application.Current.Properties["DataBitsSetting"] = 8;
            Application.Current.Properties["ParitySetting"] =
                System.IO.Ports.Parity.None;
            Application.Current.Properties["StopBitsSetting"] = System.IO.Ports.StopBits.One;
            Application.Current.Properties["FlowControlSetting"] =
                System.IO.Ports.Handshake.RequestToSend;
        }

        private void initialCombobox() {
            List<int> densityList = new List<int>();
            List<int> printSpeedList = new List<int>();
            // One loop fills both lists. Density gets 0 through 15, which is 16 entries. Print
            // speed gets i + 1 only while i < 15, which gives 1 through 15. So index 0 means
            // density 0 but speed 1.
            for (int i = 0; i <= 15; i++) {
                if (i < 15) {
                    printSpeedList.Add(i + 1);
                }
                densityList.Add(i);
            }
            DensityCom.ItemsSource = densityList;
            SpeedCom.ItemsSource = printSpeedList;

            // These are eight standard serial baud rates, in ascending order, from 1200 to 115200.
            List<int> baudRate = new List<int>();
            baudRate.Add(1200);
            baudRate.Add(2400);
            baudRate.Add(4800);
            baudRate.Add(9600);
            baudRate.Add(19200);
            baudRate.Add(38400);
            baudRate.Add(57600);
            baudRate.Add(115200);
            BaudRateCom.ItemsSource = baudRate;

            UnitCom.ItemsSource = PirnterUtility.Tool.ListItems.getUnitList();

            // Index 1 is the second entry of the unit list. If UnitCom_SelectionChanged handles
            // this change while unitType is still null, case 1 skips all conversion and only
            // records "mm".
            UnitCom.SelectedIndex = 1;

            CharBitCom.ItemsSource = PirnterUtility.Tool.ListItems.getCharBitsList();

            EmulationTypeCom.ItemsSource = PirnterUtility.Tool.ListItems.getEmulationList();

            KBDLanCom.ItemsSource = PirnterUtility.Tool.ListItems.getKBDCountryList();

            ThermalModeCom.ItemsSource = PirnterUtility.Tool.ListItems.getThermalModeList();
            LabelTypeCom.ItemsSource = PirnterUtility.Tool.ListItems.getLabelTypeList();
            TypeCom.ItemsSource = PirnterUtility.Tool.ListItems.getSensorTypeList();
            DirectionCom.ItemsSource = PirnterUtility.Tool.ListItems.getDirectionList();
            MirrorCom.ItemsSource = PirnterUtility.Tool.ListItems.getOffOnList();
            DrawReverseCom.ItemsSource = PirnterUtility.Tool.ListItems.getOffOnList();
            OnDemandCom.ItemsSource = PirnterUtility.Tool.ListItems.getOffOnList();
            ReverseSensorCom.ItemsSource = PirnterUtility.Tool.ListItems.getOffOnList();
            CoverCloseAutoFeedCom.ItemsSource = PirnterUtility.Tool.ListItems.getOffOnList();
            CutActionCom.ItemsSource = PirnterUtility.Tool.ListItems.getOffOnList();
            CutModeCom.ItemsSource = PirnterUtility.Tool.ListItems.getCutModeList();
            PostPrintActionCom.ItemsSource = PirnterUtility.Tool.ListItems.getPostPrintActionList();

            // Emit levels run from 1 to 15 and are sent as index + 1; read levels run from 0 to
            // 15 and are sent as the index itself.
            AutoSeeLevelCom.ItemsSource = PirnterUtility.Tool.ListItems.getSensorModeList();
            // Both sensor-mode combo boxes share one list source, and so do each pair of
            // emit-level and read-level boxes below.
            AutoRefLevelCom.ItemsSource = PirnterUtility.Tool.ListItems.getSensorModeList();
            ManSeeEmitLevelCom.ItemsSource = PirnterUtility.Tool.ListItems.getEmitLevelList();
            ManRefEmitLevelCom.ItemsSource = PirnterUtility.Tool.ListItems.getEmitLevelList();
            ManSeeReadLevelCom.ItemsSource = PirnterUtility.Tool.ListItems.getReadLevelList();
            ManRefReadLevelCom.ItemsSource = PirnterUtility.Tool.ListItems.getReadLevelList();

            AutoEmulateCom.ItemsSource = PirnterUtility.Tool.ListItems.getOffOnList();
            StorageDevCom.ItemsSource = PirnterUtility.Tool.ListItems.getStorageList();
            // StorageDevCom and DiskCom are filled from the same storage list.
            DiskCom.ItemsSource = PirnterUtility.Tool.ListItems.getStorageList();
            LcdLanCom.ItemsSource = PirnterUtility.Tool.ListItems.getLcdLanguageList();

            // The Wi-Fi and Ethernet IP mode lists both put Static IP first.
            WifiModeCom.ItemsSource = PirnterUtility.Tool.ListItems.getWifiModeList();
            AuthCom.ItemsSource = PirnterUtility.Tool.ListItems.getAuthList();
            EncryptCom.ItemsSource = PirnterUtility.Tool.ListItems.getEncryptList();
            IPModeCom.ItemsSource = PirnterUtility.Tool.ListItems.getNetIPModeList();
            NetIPModeCom.ItemsSource = PirnterUtility.Tool.ListItems.getNetIPModeList();

            // The serial combo boxes get their lists here. The defaults stored by RS232Initial
            // live separately in the application properties.
            ParityCom.ItemsSource = PirnterUtility.Tool.ListItems.getParityList();
            FlowControlCom.ItemsSource = PirnterUtility.Tool.ListItems.getFlowControlList();
            DatabitsCom.ItemsSource = PirnterUtility.Tool.ListItems.getDataBitsList();
            StopBitsCom.ItemsSource = PirnterUtility.Tool.ListItems.getStopBitsList();
        }

        /// <summary>
        /// The selected index picks the target unit: 0 dot, 1 mm, 2 cm, 3 inch. The current
        /// unitType is the source unit. All nine length fields are converted before unitType is
        /// overwritten, so the new unit must be assigned last.
        /// </summary>
        private void UnitCom_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // SelectedIndex is -1 when the selection is cleared, and then nothing is converted.
            if (UnitCom.SelectedIndex != -1) {
                switch (UnitCom.SelectedIndex) {
                    case 0:
                        // A null unitType means no unit has been recorded yet. In that case dot
                        // and mm only record the unit without converting. The cm and inch cases
                        // have no such check.
                        if (unitType != null) {
                            // Blank fields become "0" first, so double.Parse never sees an empty
                            // string during the nine conversions below.
                            CheckUnitColumnNotEmpty();          
                            LabelWidthTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(LabelWidthTxt.Text), unitType);
                            LabelHeightTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(LabelHeightTxt.Text), unitType);
                            GapDistanceTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(GapDistanceTxt.Text), unitType);
                            GapOffsetTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(GapOffsetTxt.Text), unitType);
                            BLineThicknessTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(BLineThicknessTxt.Text), unitType);
                            BLineFeedLenTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(BLineFeedLenTxt.Text), unitType);
                            ContinueOffsetTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(ContinueOffsetTxt.Text), unitType);
                            ReferenceXTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(ReferenceXTxt.Text), unitType);
                            ReferenceYTxt.Text = UnitChange.OtherstoPixel(
                                double.Parse(ReferenceYTxt.Text), unitType);
                        }
                        // Stored after the conversions, so the next selection change converts from
                        // dots.
                        unitType = "dot";
                        setLabelUnitType(unitType);
                        break;
                    case 1:
                        if (unitType != null) {
                            CheckUnitColumnNotEmpty();
                            LabelWidthTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(LabelWidthTxt.Text), unitType);
                            LabelHeightTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(LabelHeightTxt.Text), unitType);
                            GapDistanceTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(GapDistanceTxt.Text), unitType);
                            GapOffsetTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(GapOffsetTxt.Text), unitType);
                            BLineThicknessTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(BLineThicknessTxt.Text), unitType);
                            BLineFeedLenTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(BLineFeedLenTxt.Text), unitType);
                            ContinueOffsetTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(ContinueOffsetTxt.Text), unitType);
                            ReferenceXTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(ReferenceXTxt.Text), unitType);
                            ReferenceYTxt.Text = UnitChange.OtherstoMin(
                                double.Parse(ReferenceYTxt.Text), unitType);
                        }
                        unitType = "mm";
                        setLabelUnitType(unitType);
                        break;
                    case 2:
                        // Unlike the dot and mm cases, this branch always converts, passing
                        // whatever unitType currently holds as the source unit.
                        CheckUnitColumnNotEmpty();
                        LabelWidthTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(LabelWidthTxt.Text), unitType);
                        LabelHeightTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(LabelHeightTxt.Text), unitType);
                        GapDistanceTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(GapDistanceTxt.Text), unitType);
                        GapOffsetTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(GapOffsetTxt.Text), unitType);
                        BLineThicknessTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(BLineThicknessTxt.Text), unitType);
                        BLineFeedLenTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(BLineFeedLenTxt.Text), unitType);
                        ContinueOffsetTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(ContinueOffsetTxt.Text), unitType);
                        ReferenceXTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(ReferenceXTxt.Text), unitType);
                        ReferenceYTxt.Text = UnitChange.OtherstoCm(
                            double.Parse(ReferenceYTxt.Text), unitType);
                        // From now on, later conversions treat the field values as centimetres.
                        unitType = "cm";
                        setLabelUnitType(unitType);
                        break;
                    case 3:
                        CheckUnitColumnNotEmpty();
                        LabelWidthTxt.Text = UnitChange.OtherstoInch(
                                             double.Parse(LabelWidthTxt.Text), unitType);
                        LabelHeightTxt.Text = UnitChange.OtherstoInch(
                            double.Parse(LabelHeightTxt.Text), unitType);
                        GapDistanceTxt.Text = UnitChange.OtherstoInch(
                            double.Parse(GapDistanceTxt.Text), unitType);
                        GapOffsetTxt.Text = UnitChange.OtherstoInch(
                            double.Parse(GapOffsetTxt.Text), unitType);
                        BLineThicknessTxt.Text = UnitChange.OtherstoInch(
                            double.Parse(BLineThicknessTxt.Text), unitType);
                        BLineFeedLenTxt.Text = UnitChange.OtherstoInch(
                            double.Parse(BLineFeedLenTxt.Text), unitType);
                        ContinueOffsetTxt.Text = UnitChange.OtherstoInch(
                            double.Parse(ContinueOffsetTxt.Text), unitType);
                        ReferenceXTxt.Text = UnitChange.OtherstoInch(
                            double.Parse(ReferenceXTxt.Text), unitType);
                        ReferenceYTxt.Text = UnitChange.OtherstoInch(
                            double.Parse(ReferenceYTxt.Text), unitType);
                        // From now on, later conversions treat the field values as inches.
                        unitType = "inch";
                        setLabelUnitType(unitType);
                        break;
                }
            }            
        }

        /// <summary>
        /// Only direct children of GNPanelLeft and GNPanelRight are checked, and a child counts as
        /// a text box when its type name contains "TextBox". Empty text is replaced with "0". Text
        /// boxes nested inside other elements are not reached.
        /// </summary>
        private void CheckUnitColumnNotEmpty() {
            foreach (UIElement item in GNPanelLeft.Children) {
                if (item.GetType().ToString().Contains("TextBox") &&
                   ((TextBox)item).Text == "") {
                    ((TextBox)item).Text = "0";
                }
            }
            foreach (UIElement item in GNPanelRight.Children) {
                if (item.GetType().ToString().Contains("TextBox") &&
                   ((TextBox)item).Text == "") {
                    ((TextBox)item).Text = "0";
                }
            }
        }

        //any TextBox is empty
        private bool CheckTextBoxEmpty(StackPanel leftPanel, StackPanel rightPanel) {
            // Returns true if any direct TextBox child of either panel has empty text. The break
            // only leaves the current panel's loop, so the right panel is still scanned after a
            // hit, and the result is unchanged.
            bool emptyFlag = false;
            foreach (UIElement item in leftPanel.Children) {
                if (item.GetType().ToString().Contains("TextBox") &&
                   ((TextBox)item).Text == "") {
                    emptyFlag = true;
                    break;
                }
            }
            foreach (UIElement item in rightPanel.Children) {
                if (item.GetType().ToString().Contains("TextBox") &&
                   ((TextBox)item).Text == "") {
                    emptyFlag = true;
                    break;
                }
            }
            return emptyFlag;
        }  

        //any ComboBox has no selection
        private bool CheckComboBoxEmpty(StackPanel leftPanel, StackPanel rightPanel) {
            // Same scan as CheckTextBoxEmpty, but here a ComboBox with SelectedIndex -1, meaning
            // no selection, counts as empty.
            bool emptyFlag = false;
            foreach (UIElement item in leftPanel.Children) {
                if (item.GetType().ToString().Contains("ComboBox") &&
                   ((ComboBox)item).SelectedIndex == -1) {
                    emptyFlag = true;
                    break;
                }
            }
            foreach (UIElement item in rightPanel.Children) {
                if (item.GetType().ToString().Contains("ComboBox") &&
                   ((ComboBox)item).SelectedIndex == -1) {
                    emptyFlag = true;
                    break;
                }
            }
            return emptyFlag;
        }

        //any required Wifi textBox is empty
        private bool CheckWifiTextBoxEmpty(StackPanel leftPanel, StackPanel rightPanel) {
            // APSSIDTxt in the left panel and PwdTxt in the right panel may be blank. Any other
            // empty direct text box makes the result true. A Border child is assumed to hold a
            // TextBox, and it is checked with no name exemption.
            bool emptyFlag = false;
            foreach (UIElement item in leftPanel.Children) {
                if (item.GetType().ToString().Contains("TextBox") &&
                   ((TextBox)item).Text == "" && ((TextBox)item).Name != "APSSIDTxt") {
                    emptyFlag = true;
                    break;
                } else if (item.GetType().ToString().Contains("Border") && 
                    ((TextBox)((Border)item).Child).Text == "") {
                    emptyFlag = true;
                    break;
                }
            }
            foreach (UIElement item in rightPanel.Children) {
                if (item.GetType().ToString().Contains("TextBox") &&
                   ((TextBox)item).Text == "" && ((TextBox)item).Name != "PwdTxt") {
                    emptyFlag = true;
                    break;
                } else if (item.GetType().ToString().Contains("Border") &&
                    ((TextBox)((Border)item).Child).Text == "") {
                    emptyFlag = true;
                    break;
                }
            }
            return emptyFlag;
        }

        //Number validation allow dot.
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e) {
            // The regex is tested against e.Text, the newly typed characters only, not the whole
            // box. A digit such as "5" passes. A letter such as "a" is blocked. A lone "-" also
            // passes wherever the caret is.
            Regex regex = new Regex(@"^-{0,1}\d*(?:\.[0-9]*)?$");
            if (regex.IsMatch(e.Text)) {
                // A dot is refused when the box already contains one. For example, typing "." into
                // "1.2" is blocked, while typing it into "12" is allowed.
                if (e.Text == "." && ((TextBox)sender).Text.Contains(e.Text)) {
                    e.Handled = true;
                } else {
                    e.Handled = false;
                }
            } else {
                e.Handled = true;
            }
        }

        //Number validation not allow dot.
        private void NumberWithoutDotValidationTextBox(object sender, TextCompositionEventArgs e) {
            // Sets Handled, which cancels the input, as soon as the typed text contains any
            // character that is not a digit. So "7" goes through, while "-" and "." are refused.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        //IP and MAC address allow letter and Number, not allow symple
        private void NumberAndLetterValidationTextBox(object sender, TextCompositionEventArgs e) {
            // Only letters and digits are accepted. Separators such as "." or ":" are refused.
            Regex regex = new Regex(@"^[A-Za-z0-9]+$");
            if (regex.IsMatch(e.Text)) {
                e.Handled = false;
            } else {
                e.Handled = true;
            }
        }

        //读取完GN缓存数据后，启动【长度 列】下的文本框
        private void enableLengthColumn() {
            // Does nothing unless isReadGNData is true, and it only ever enables the nine length
            // fields, never disables them.
            if (isReadGNData) {
                LabelWidthTxt.IsEnabled = true;
                LabelHeightTxt.IsEnabled = true;
                GapDistanceTxt.IsEnabled = true;
                GapOffsetTxt.IsEnabled = true;
                BLineThicknessTxt.IsEnabled = true;
                BLineFeedLenTxt.IsEnabled = true;
                ContinueOffsetTxt.IsEnabled = true;
                ReferenceXTxt.IsEnabled = true;
                ReferenceYTxt.IsEnabled = true;
            }
        }


        /// <summary>
        /// Static and public, so one language name is shared by every window instance.
        /// </summary>
        public static string LanguageName;

        /// <summary>
        /// Assigned by a field initializer, which runs before the constructor body, so
        /// DetectFramework can use it as its first step.
        /// </summary>
        private RegistryKey rkLocalMachine = Registry.LocalMachine;

        private string OSVersion;
        private List<Device> deviceList = new List<Device>();

        /// <summary>
        /// The KeyDown handler matches this against "USB", "WIFI", "RS232" and "Ethernet".
        /// </summary>
        private string DeviceType;
        private string USBpath;

        private string WIFIIPAddress;
        /// <summary>
        /// The Wi-Fi port is an int, while the Ethernet port below is kept as a string.
        /// </summary>
        private int WifiPortNo;

        private string RS232PortName;

        private string EthernetIP;
        private string EthernetPort;

        private byte[] GNData;
        private GN_SETTING GNS;
        private byte[] SensorData;

        private byte[] DeviceData;
        private DEVICE_SETTING CIFS;

        private byte[] SYSData;
        private SY_SETTING SYS;

        /// <summary>
        /// GN_SETTING and SYSTEM_SETTING hold the codes 1 and 2. DEVICE_SETTING is left at the int
        /// default of 0.
        /// </summary>
        private int GN_SETTING = 1;
        private int SYSTEM_SETTING = 2;

        private int DEVICE_SETTING;

        private bool isReadGNData = false;

        /// <summary>
        /// Null until the first unit selection. UnitCom_SelectionChanged treats null as having no
        /// previous unit for the dot and mm cases.
        /// </summary>
        private string unitType = null;

        private byte[] binData;
        private bool isGetDPI = false;

        private bool isUSBFinishReceiveData = false;

        private string deviceSetAndRead;

        private bool isBTLoaded = false;
        private bool isWIFILoaded = false;
        private bool isEthernetLoaded = false;

        private System.Timers.Timer timer;
        /// <summary>
        /// countTimer and timeoutSetting both start at 7, and timerCount starts at 0.
        /// </summary>
        private int countTimer = 7;
        private int timerCount = 0;
        private int timeoutSetting = 7;

        private string gateway = null;

        /// <summary>
        /// Null until it is assigned; the constructor itself never sets it.
        /// </summary>
        private Thread ThreadPingIP = null;

        /// <summary>
        /// Starts at 0, the first index of a selection list.
        /// </summary>
        private int diskSelection = 0;

    }
}
