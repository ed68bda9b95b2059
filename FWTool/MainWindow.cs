/*
 * Loads a printer firmware file (.gdac, .gdaw, .gpl or .dfw), checks it, reads the connected
 * printer's identity and versions, and sends the file over USB, RS232 or Ethernet while showing
 * progress reported back by the device. A file chosen in the dialog or passed on the command line
 * goes through checkOpenFile, which reads it into binData, detects a 64-byte header by its first
 * four bytes and fills in model and version. On Update, openUpgradeFile reads the file again,
 * strips and inflates headered data, finds the 4-byte keyword, verifies checksum and size, and
 * compares the file's model with the printer's. UpdateButton_Click then picks a transport from the
 * checked radio button. Receive threads and timers report status back through the Dispatcher,
 * sharing fields such as binData, keywordStartPosition, isLDFL and the version strings. The chosen
 * UI language is kept in the registry and applied by merging XAML resource dictionaries.
 */
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using FWTool.Tool;
using PirnterUtility.Tool;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Threading;
using System.IO.Compression;
using System.Timers;
using zlib;

namespace FWTool
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Connection settings read by the update and query paths; a null string or a port of 0
        /// counts as not configured, which UpdateButton_Click and SocketConnectAndSendCmd check
        /// before using them.
        /// </summary>
        public string comPort { get; set; }
        public string USBpathWIN10 { get; set; }
        public string CurrentLanguage { get; set; }
        public string EthIP { get; set; }
        public int EthPort { get; set; }
        /// <summary>
        /// Gate for sending: openUpgradeFile clears it first and sets it only when the printer's
        /// model name is known and, for KENL files, matches the file's model.
        /// </summary>
        public static bool isUpdate { get; set; }
        string KENL;
        string UBOT;
        string BOTS;
        string FONT;
        string TTF;
        /// <summary>
        /// Mirrors the BootMode checkbox; bootModeChange and the checkbox handlers keep it in step,
        /// and UpdateButton_Click uses it to let a low-to-high kernel version jump through.
        /// </summary>
        private bool isBootMode;
        /// <summary>
        /// Offset of the 4-byte keyword in the data; 0 for dfw/boot data, the index after the first
        /// 'd' byte for GPL data, and fileCheck reads the stored checksum and size relative to it.
        /// </summary>
        private int keywordStartPosition;
        string TWRes = "zh-TW";
        string CNRes = "zh-CN";
        string USRes = "en-US";
        string LanguageName;
        /// <summary>
        /// Shared SerialPort owned by RS232Connect; this class opens, configures and closes the
        /// same instance that RS232Connect uses.
        /// </summary>
        private SerialPort serial = RS232Connect.mSerialPort;
        RegistryKey rkLocalMachine = Registry.LocalMachine;
        rs232_page rs232Page;
        usb_page usbPage;
        ethernet_page ethPage;
        string filepath;
        /// <summary>
        /// Device path used by every USB call; copied from USBpathWIN10, except on OS version
        /// "5.1", where it is asked from the USB page each time.
        /// </summary>
        public static string USBpath;
        string filename;
        /// <summary>
        /// Last trimmed line read from the serial port; Receive writes it and the UI-thread lambda
        /// it queues reads it.
        /// </summary>
        string received_data;
        /// <summary>
        /// 4-character ASCII tag taken from the data by checkVersion or from the file header;
        /// "LDFL" switches the LDFL send path and "KENL" turns on the model-name check.
        /// </summary>
        string keyword;
        /// <summary>
        /// Compared with the first four bytes of a file to recognise files that carry a 64-byte
        /// header followed by compressed data.
        /// </summary>
        string SignedName_GDAC="GDAC";
        string SignedName_GDAW="GDAW";
        /// <summary>
        /// Both must be true before any transport sends binData: isVersionCheck from checkVersion,
        /// isFileCheck from fileCheck.
        /// </summary>
        bool isVersionCheck, isFileCheck;
        /// <summary>
        /// Whole file bytes after checkOpenFile; after openUpgradeFile it holds the header-free,
        /// inflated data that is actually sent and whose length drives the progress bar.
        /// </summary>
        byte[] binData;
        /// <summary>
        /// Total bytes being sent over RS232; beginUpdate re-enables the Update button when the
        /// progress bar reaches this value.
        /// </summary>
        int progressMax;
        /// <summary>
        /// "Major.Minor" of the running Windows version, for example "5.1" or "6.1"; "5.1" selects
        /// the branch that asks the USB page for the device path.
        /// </summary>
        string OSVersion;
        Thread ThreadUSB;
        /// <summary>
        /// True while the background USB send thread runs; it also keeps the USBreceive loop alive
        /// and lets Escape or a final status stop the thread.
        /// </summary>
        bool isAbortThreadUSB;
        string DeviceType;
        bool isUSBFinishReceiveData;
        /// <summary>
        /// Number of one-second timer ticks without serial progress or a reply before the timeout
        /// message shows, so about 9 seconds.
        /// </summary>
        int timeoutSetting = 9;
        /// <summary>
        /// ModelNameP comes from the printer's info reply, ModuleNameF from the firmware file;
        /// openUpgradeFile compares them after stripping spaces, underscores and hyphens.
        /// </summary>
        string ModelNameP, ModuleNameF;
        bool isCompress;
        bool isGPLFile;
        /// <summary>
        /// Header of a GDAC/GDAW file, built from its first 64 bytes; gives module name, version
        /// code, keyword and file extension.
        /// </summary>
        Header.HEADER_INFO HIData;
        /// <summary>
        /// Command-line arguments kept by getFilePath; index 0 is taken as the program's own path
        /// when registering file associations.
        /// </summary>
        List<string> filePathList=new List<string>();
        /// <summary>
        /// True when the keyword is "LDFL"; changes the checksum layout in fileCheck, the USB send
        /// call, the USB receive loop and whether completion messages show.
        /// </summary>
        bool isLDFL;

        public static byte[] MacArray;
        
        public MainWindow()
        {
            // Runs before InitializeComponent and may close the window when no .NET 4 entry is
            // found in the registry.
            DetectFramework();
            InitializeComponent();


            // Environment.OSVersion gives the Windows version; only major and minor are kept so
            // the string compares directly with "5.1".
            var osver = Environment.OSVersion;
            OSVersion = osver.Version.Major+ "." +osver.Version.Minor;

            rs232Page = new rs232_page();
            rs232Page.ParentWindow = this;

            ethPage = new ethernet_page();
            ethPage.ParentWindow = this;
            
            usbPage = new usb_page();

            // On "5.1" the device path is read from the USB page at once; elsewhere the page gets
            // this window as its parent, and USBpathWIN10 is copied into USBpath later.
            if (OSVersion == "5.1")
            {
                USBpath = usbPage.getUSBPath();
            }
            else
            {
                usbPage.ParentWindow = this;
            }


            frmMain.Content = usbPage;

            usb.IsChecked = true;

            setDefaultLanguage();

            // Key handling and the USB path refresh are left until the window has rendered.
            ContentRendered += WindowThd_ContentRendered;

            // Must follow InitializeComponent because a file named on the command line is loaded
            // straight away and written into the file text boxes.
            filePathList = getFilePath();

            // Associates the firmware extensions with the first command-line argument, so opening
            // such a file in the shell starts this program with it.
            registerExtension(filePathList[0]);
        }

        /// <summary>
        /// F9 opens the SetMac dialog modally; Escape stops a running background USB send,
        /// re-enables Update and hides the progress display.
        /// </summary>
        private  void MainWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F9)
            {
                windowInitial(new SetMac());
            }

            if (e.Key == Key.Escape)
            {
                // The flag is only true after a background send thread has been started in
                // UpdateButton_Click, so Escape does nothing otherwise.
                if (isAbortThreadUSB == true)
                {

                    try
                    {
                        ThreadUSB.Abort();
                        isAbortThreadUSB = false;
                        UpdateFile_btn.IsEnabled = true;
                        UploadProgress.Value = 0;
                        UploadProgress.Visibility = Visibility.Hidden;
                        ProgressText.Visibility = Visibility.Hidden;

                    }
                    catch (Exception ex)
                    { }
                }
                    
               
            }
        }
        /// <summary>
        /// Shell notification used by registerExtension so that icons and associations are
        /// refreshed without a restart.
        /// </summary>
        [DllImport("Shell32.dll", CharSet = CharSet.Auto)]
        private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);
        /// <summary>
        /// Runs once the window is first drawn: attaches the key handler, refreshes USBpath by the
        /// same OS rule as elsewhere, and for USB asks USBConnect to receive extra data.
        /// </summary>
        private void WindowThd_ContentRendered(object sender, EventArgs e)
        {
            this.KeyDown += new System.Windows.Input.KeyEventHandler(MainWindow_KeyDown);
            if (OSVersion != "5.1")
            {
                USBpath = USBpathWIN10;
            }
            else
            {
                USBpath = usbPage.getUSBPath();
            }


            if (DeviceType == "USB")
            {
                USBConnect.USBreceiveExtraData();
            }
        }
        public void DetectFramework()
        {
            // Looks for a subkey named exactly "v4" under the .NET Framework setup key; if none
            // exists, a message shows and the window closes.
            RegistryKey net40Key = rkLocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
            bool isInstallNet40 = false;
            foreach(String netVerKey in net40Key.GetSubKeyNames())
            {
                if (netVerKey == "v4")
                {
                    isInstallNet40 = true;
                    break;
                }
                  
            }
            if (!isInstallNet40)
            {
                MessageBox.Show(this.FindResource("NOFramework4.0") as String);
                this.Close();
            }
        }
        /// <summary>
        /// Maps .gpl, .dfw, .gdac and .gdaw to their fwtool_* ProgIDs only when the extension has
        /// no key yet, but always rewrites each ProgID's open command; for path C:\app\FWTool.exe
        /// the command becomes "C:\app\FWTool.exe" "%1".
        /// </summary>
        public void registerExtension(string path)
        {
            RegistryKey classesGpl = Registry.ClassesRoot.OpenSubKey(".gpl");
            RegistryKey classesDfw = Registry.ClassesRoot.OpenSubKey(".dfw");
            RegistryKey classesgdac = Registry.ClassesRoot.OpenSubKey(".gdac");
            RegistryKey classesgdaw = Registry.ClassesRoot.OpenSubKey(".gdaw");
            if (classesGpl == null)
                Registry.ClassesRoot.CreateSubKey(".gpl").SetValue("", "fwtool_gpl", RegistryValueKind.String); //將副檔名與自訂值對應起來  
            if (classesDfw == null)
                Registry.ClassesRoot.CreateSubKey(".dfw").SetValue("", "fwtool_dfw", RegistryValueKind.String); //將副檔名與自訂值對應起來  
            if (classesgdac == null)
                Registry.ClassesRoot.CreateSubKey(".gdac").SetValue("", "fwtool_gdac", RegistryValueKind.String); //將副檔名與自訂值對應起來  
            if (classesgdaw == null)
                Registry.ClassesRoot.CreateSubKey(".gdaw").SetValue("", "fwtool_gdaw", RegistryValueKind.String); //將副檔名與自訂值對應起來  

            Registry.ClassesRoot.CreateSubKey("fwtool_gpl\\shell\\open\\command").SetValue("", "\"" + path + "\"" + " " + "\"%1\"", RegistryValueKind.String);
            Registry.ClassesRoot.CreateSubKey("fwtool_dfw\\shell\\open\\command").SetValue("", "\"" + path + "\"" + " " + "\"%1\"", RegistryValueKind.String);
            Registry.ClassesRoot.CreateSubKey("fwtool_gdac\\shell\\open\\command").SetValue("", "\"" + path + "\"" + " " + "\"%1\"", RegistryValueKind.String);
            Registry.ClassesRoot.CreateSubKey("fwtool_gdaw\\shell\\open\\command").SetValue("", "\"" + path + "\"" + " " + "\"%1\"", RegistryValueKind.String);  //fwtool_dfw是自訂值
            // Tells the shell that file associations changed and flushes the notification before
            // returning.
            int SHCNE_ASSOCCHANGED = 0x8000000; // Notify the shell of an association change.
            int SHCNF_FLUSH = 0x1000;
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, System.IntPtr.Zero, System.IntPtr.Zero); //重新整理shell icon
        }
        /// <summary>
        /// Collects the program path and any argument containing one of the firmware extensions;
        /// each such argument is loaded at once, so with several, the last one stays selected.
        /// filename is not set here, so the filename-based fallbacks in checkOpenFile do not apply.
        /// </summary>
        public List<string> getFilePath()
        {
            String[] args;

            args = Environment.GetCommandLineArgs();
            List<String> paths = new List<string>();
            foreach (String arg in args)
            {
                // Environment.GetCommandLineArgs lists the executable first, so this keeps its
                // path at index 0 for registerExtension.
                if (arg.EndsWith("exe"))
                {
                    paths.Add(arg);
                }
                else if (arg.Contains(".gpl")||arg.Contains(".dfw")||arg.Contains(".gdac")||arg.Contains(".gdaw"))
                {
                    paths.Add(arg);
                    FilePath.Text = arg;
                    filepath = arg;
                    keywordStartPosition = 0;    //keywordStartPosition在MEA file時會移位
                    FilePathToolTip.Text = filepath;
                    checkOpenFile();
                }
            }

            return paths;
        }
        /// <summary>
        /// DeviceType holds "USB", "RS232" or "Ethernet"; the transport switches in the update and
        /// query paths branch on this string.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (usb.IsChecked == true)
            {
                DeviceType = "USB";
                frmMain.Content = usbPage;
                
            }
            else if (rs232.IsChecked == true)
            {
                DeviceType = "RS232";
                frmMain.Content = rs232Page;
                
            }
            else if (ethernet.IsChecked == true)
            {
                DeviceType = "Ethernet";
                frmMain.Content = ethPage;

            }
        }
        private void clearFileProperty()
        {
            FilePath.Text = "";
            ModelName.Text = "";
            VersionCode.Text = "";
        }

        /// <summary>
        /// Sets boot mode and picks a matching transport: boot mode always selects RS232; otherwise
        /// USB or Ethernet is selected by DeviceType, and RS232 or anything else falls back to USB.
        /// </summary>
        private void bootModeChange(bool isBootModeOrNot)
        {
            BootMode.IsChecked = isBootModeOrNot;
            isBootMode = isBootModeOrNot;

            if (isBootModeOrNot)
            {
                rs232.IsChecked = isBootModeOrNot;
                return;
            }

            switch (DeviceType)
            {
                case "USB":
                    usb.IsChecked = true;
                    break;
                case "Ethernet":
                    ethernet.IsChecked = true;
                    break;
                default:
                    usb.IsChecked = true;
                    break;
            }
                    
        }

        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            windowInitial(new AboutWindow());
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BootMode_Checked(object sender, RoutedEventArgs e)
        {
            if(BootMode.IsChecked == true)
            {
                isBootMode = true;
            }
        }

        private void BootMode_Unchecked(object sender, RoutedEventArgs e)
        {
            if(BootMode.IsChecked != true)
            {
                isBootMode = false;
            }
        }

        /// <summary>
        /// Cancelling the dialog leaves the current file untouched; otherwise filepath and filename
        /// are set and the new file is checked at once.
        /// </summary>
        private void OpenFileButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "binary files(*.gdac)|*.gdac|binary files(*.gdaw)|*.gdaw|binary files(*.gpl)|*.gpl|binary files(*.dfw)|*.dfw";

            if (openFileDialog.ShowDialog() == true)
            {
                filepath = openFileDialog.FileName; //filename==>path
                // The bare file name feeds the version fallback and the "uboot" test in
                // checkOpenFile.
                filename = System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName); //filename==>檔案名稱?
            }
            else
            {
                return;
            }
            
            FilePath.Text = filepath;
            keywordStartPosition = 0;    //keywordStartPosition在MEA file時會移位
            FilePathToolTip.Text = filepath;

            checkOpenFile();
            
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            int KernelVerNum(string kernelVer)    //解版本字串 
            {
                var kernelVerArr=kernelVer.Split('.');   //["VER18","15","15","75fbcf49b552ab65953a7f477a29d9e7012e035b"]
                char[] versionCodeArray=new char[16];       //宣告為 char而不是 String
                int j=0;
                foreach(char n in kernelVerArr[3])
                {
                    if (!Char.IsNumber(n))
                        break;

                    versionCodeArray[j++] = n;      //chararray要從0開始放...
                }
                return int.Parse(new string(versionCodeArray));
            }

            // For USB the printer info is read first so KernelVer_Printer and ModelNameP are
            // current before the file is checked.
            if(DeviceType == "USB")
            {
                USBConnectAndSendCmd("PI", "&GET,PI,U,s\r\n", "&GET,PI,U,d\r\n");
            }
            if (filepath == null)
            {
                return;
            }
            // Reads, unpacks and verifies the file and sets isUpdate, which gates everything
            // below.
            openUpgradeFile();

            // For kernel files other than uboot ones, a printer kernel below 60 cannot take a file
            // kernel above 60 unless boot mode is on; printer 45 and file 75 stop here with
            // FwVersionError.
            if (filepath.Contains(".gdac") || filepath.Contains(".gpl"))
            {
                if (!filepath.Contains("uboot_G"))
                {
                    if (!String.IsNullOrEmpty(KernelVer_Printer) && !String.IsNullOrEmpty(KernelVer_FW) && KernelVerNum(KernelVer_Printer) < 60 && KernelVerNum(KernelVer_FW) > 60)
                    {
      
                        if (!isBootMode)
                        {
                            MessageBox.Show(this.FindResource("FwVersionError") as String);
                            return;
                        }
                    }
                }
            }

            // When isUpdate stays false (unknown printer model or mismatch), the click ends
            // silently here.
            if (isUpdate == true)
            {
                // The shared port is closed first so the RS232 branch can reopen it with its own
                // settings.
                if (serial.IsOpen)
                {
                    serial.Close();
                }
                if (OSVersion != "5.1")
                {
                    USBpath = USBpathWIN10;
                }
                else
                {
                    USBpath = usbPage.getUSBPath();
                }

                // The first transport whose radio is checked and whose endpoint is set wins; USB
                // needs a device path, RS232 a COM port and Ethernet both IP and port.
                if (USBpath != null && usb.IsChecked == true)
                {
                    if (filepath != null)
                    {
                        if (isVersionCheck == true && isFileCheck == true)
                        {
                            UpdateFile_btn.IsEnabled = false;

                            // Carries the connect result and the data to the thread that sends
                            // them.
                            FWTool.Tool.USBConnect.USBSendCmdClass USBclass = new FWTool.Tool.USBConnect.USBSendCmdClass();
                            USBclass.result = USBConnect.ConnectUSBDevice(USBpath);
                            USBclass.data = binData;

                            UploadProgress.Maximum = binData.Length;
                            UploadProgress.Minimum = 0;
                            progressMax = binData.Length;
                            UploadProgress.Value = 0;


                            // LDFL files and data over 4194304 bytes (4 MiB) go through
                            // USBSendCmdLCD on this thread; smaller data is sent on a background
                            // thread so the window stays responsive.
                            if (isLDFL==true ||binData.Length > 4194304)
                            {
                                USBConnect.USBSendCmdLCD(binData);
                            }
                            else
                            {
                                //for sending large data thread
                                ThreadUSB = new Thread(USBclass.USBSendCmd);
                                ThreadUSB.IsBackground = true;
                                ThreadUSB.Start();
                                // The flag is set after the thread starts; it enables Escape and
                                // keeps USBreceive reading until a final status arrives.
                                Thread.Sleep(100);

                                isAbortThreadUSB = true;
                            }



                            // Status reading runs on the thread pool alongside the send, so device
                            // errors and progress are shown while data is still being written.
                            Task.Factory.StartNew(() =>
                            {
                                USBreceive();    //USB receive要及時travel error
                            });



                        }
                        else
                        {
                            MessageBox.Show(this.FindResource("FileFormatErrorMsg") as String);
                        }
                    }
                    else
                    {
                        MessageBox.Show(this.FindResource("UnselectFileMsg") as String);
                    }

                    

                }
                else if (comPort != null && usb.IsChecked != true && rs232.IsChecked == true)
                {
                    // 115200 baud, 8 data bits, no parity, one stop bit; timeouts are in
                    // milliseconds, and the 200 ms read timeout bounds each ReadLine in Receive.
                    serial.PortName = comPort;
                    serial.BaudRate = 115200;
                    serial.Parity = Parity.None;
                    serial.DataBits = 8;
                    serial.StopBits = StopBits.One;
                    serial.ReadTimeout = 200;
                    serial.WriteTimeout = 100;
                    serial.DtrEnable = true;
                    serial.RtsEnable = true;


                    try
                    {
                        serial.Open();
                        if (filepath != null)
                        {
                            if (isVersionCheck == true && isFileCheck == true)
                            {
                                UpdateFile_btn.IsEnabled = false;
                                // Starts the chunked send on the thread pool and returns at once;
                                // progress and completion arrive through beginUpdate, Receive and
                                // the timer.
                                RS232SendFile(binData);
                            }

                            else
                            {
                                MessageBox.Show(this.FindResource("FileFormatErrorMsg") as String);
                                return;
                            }
                            // Removing before adding leaves exactly one subscription of Receive,
                            // however many times Update is clicked.
                            serial.DataReceived -= new SerialDataReceivedEventHandler(Receive);
                            serial.DataReceived += new SerialDataReceivedEventHandler(Receive);
                            // Starts the 9-second inactivity timeout; each chunk sent resets it
                            // through beginUpdate.
                            startTimer();
                        }
                        else
                        {
                            MessageBox.Show(this.FindResource("UnselectFileMsg") as String);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An access-denied failure, usually a port already in use, is recognised
                        // by the exception text and gets its own message.
                        if (ex.ToString().Contains("UnauthorizedAccessException"))
                        {
                            MessageBox.Show(this.FindResource("CannotOpenComport") as String);
                        }
                        else
                        {
                            MessageBox.Show(ex.ToString());
                        }
                    }
                }

                else if (EthIP != null && EthPort != 0 && ethernet.IsChecked == true)
                {
                    if (isVersionCheck == true && isFileCheck == true)
                    {
                        UpdateFile_btn.IsEnabled = false;
                        // With the "File" type, the whole binData is sent over the socket in one
                        // call.
                        SocketConnectAndSendCmd("File", null, null);
                    }
                    else
                    {
                        MessageBox.Show(this.FindResource("FileFormatErrorMsg") as String);
                    }
                }
                else if (comPort == null)
                {
                    MessageBox.Show(this.FindResource("NotSettingComport") as String);
                    try
                    {
                        serial.Close();
                    }
                    catch (Exception ex)
                    {

                    }
                    
                    
                }
                else if (USBpath == null)
                {
                    MessageBox.Show(this.FindResource("NotSettingUSBport") as String);
                    return;
                }
                else if (EthIP == null || EthPort == 0)
                {
                    MessageBox.Show(this.FindResource("NotSettingEthport") as String);

       
                }
                

                
 
            }
             


        }
        /// <summary>
        /// Queries printer info over the selected transport; USB and Ethernet send a size command
        /// and a data command, each with its own transport letter, while RS232 builds its own.
        /// </summary>
        private void GetPrinterInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            

            switch (DeviceType)
            {
                case "USB":
                    USBConnectAndSendCmd("PI", "&GET,PI,U,s\r\n", "&GET,PI,U,d\r\n");
                    break;
                case "RS232":
                    SerialPortConnect();
                    break;
                case "Ethernet":
                    SocketConnectAndSendCmd("PI", "&GET,PI,E,s\r\n", "&GET,PI,E,d\r\n");
                    break;
 

            }

        }

        /// <summary>
        /// Reads the whole file into binData and fills in model, version and boot mode. Headered
        /// files are recognised by their first four bytes; others are scanned for "LVER=" and
        /// "MODELNAME=" text. Any failure, including a file shorter than four bytes or one in use,
        /// shows FileUseError and returns false.
        /// </summary>
        bool checkOpenFile()
        {
            // Cleared first so a failed or versionless load cannot leave the previous file's
            // kernel version in place.
            KernelVer_FW = "";

            keywordStartPosition = 0;   //reset
            try
            {

                FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                
                Int32 fileSize = Convert.ToInt32(fs.Length);
                binData = br.ReadBytes(fileSize);
                br.Close();

                // Encoding.Default maps the first four bytes to characters for the signature
                // compare.
                string getSignKey = Encoding.Default.GetString(binData).Substring(0, 4);

                if (getSignKey.Equals(SignedName_GDAC)|| getSignKey.Equals(SignedName_GDAW))
                {
                    isCompress = true;

                    // The first 64 bytes are the packed header, converted directly into
                    // HEADER_INFO.
                    byte[] headerInfoData = new byte[64];
                    for (int i = 0; i < headerInfoData.Length; i++)
                    {
                        headerInfoData[i] = binData[i];
                    }

                    HIData = (Header.HEADER_INFO)ConvertTool.BytesToStruct(headerInfoData, typeof(Header.HEADER_INFO));

                    ModelName.Text = HIData.module_name;

                    // With no version in the header, the version is the second '_'-separated part
                    // of the file name: "ABC_V1.02_x" gives "V1.02".
                    if (HIData.version_code == "" && filename != null) 
                    {
                        var splitnum = filename.Split('_'); 
                        char[] VerCode = new char[16];       
                        int j = 0;
                        foreach (char n in splitnum[1])
                        {
                            VerCode[j++] = n;      
                        }
                        HIData.version_code = new string(VerCode);
                    }

                    KernelVer_FW= VersionCode.Text = HIData.version_code;


                    keyword = HIData.keyword;

                    ModuleNameF = HIData.module_name;

                    // The header's file extension decides the mode: "gpl" means a normal update,
                    // anything else switches to boot mode and so to RS232.
                    if (HIData.file_ext.Equals("gpl"))  //get file type
                    { 
                        isGPLFile = true;
                        bootModeChange(false);      
                    }
                    else
                    {
                        isGPLFile = false;
                        bootModeChange(true);
                    }

                    



                }
                else                                //normal case
                {
                    isCompress = false;


                    // Without a header, the BootMode checkbox decides how the keyword is found:
                    // GPL data gets its transport letter written and is searched after the first
                    // 'd', boot data uses its first four bytes.
                    if (BootMode.IsChecked == false)
                    {
                        checkUpgradeTunnel(binData);


                        isVersionCheck = checkVersion(binData, true); //check keyword
                        bootModeChange(false);        //isGPL[true] or Boot[false]
                        isGPLFile = true;
                    }
                    else
                    {
                        isVersionCheck = checkVersion(binData, false);
                        bootModeChange(true);
                        isGPLFile = false;
                    }

                    versionCodeCheck(binData);

                    ModuleNameF = getModelNameInFile(binData);

                }

                // Files with "uboot" in the name show no model or version.
                if (filename != null)
                {
                    if (filename.Contains("uboot"))
                    {
                        VersionCode.Text = ModelName.Text = "";
                    }
                }

                fs.Close();
                br.Close();
                return true;


            }
            catch
            {
                MessageBox.Show(this.FindResource("FileUseError") as String);
                return false;
            }
        }

        /// <summary>
        /// Prepares binData for sending and decides isUpdate. The file is read again, so any
        /// earlier in-memory edits are replaced; headered data has its 64 header bytes removed and
        /// is inflated. The keyword and the checksum/size are then checked on the final data, and
        /// the file's model is compared with the printer's.
        /// </summary>
        void openUpgradeFile()
        {
            isUpdate = false;
            if (!checkOpenFile()) return;
         
            if (isCompress)
            {
                List<byte> headerRemoveData = new List<byte>(binData);
                // Removes the 64 header bytes so only the compressed stream is passed to
                // DecompressData.
                for (int i = 0; i < 64; i++)
                    headerRemoveData.RemoveAt(0);

                binData = headerRemoveData.ToArray();
                byte[] deCompressData;
                DecompressData(binData, out deCompressData);
                binData = deCompressData;
            }

            // GPL data gets its transport letter at byte 10 before the keyword search, so the sent
            // data carries the chosen transport.
            if (isGPLFile == true)   
            {
                checkUpgradeTunnel(binData);
                isVersionCheck = checkVersion(binData, true); //check keyword
            }
            else
            {
                isVersionCheck = checkVersion(binData, false);   //data array, isBootMode

            }

            isFileCheck = fileCheck(binData);
            Console.WriteLine("isfilechekc:" + isFileCheck);
            Console.WriteLine("size:" + binData.Length);


            // Printer info is fetched only if not already known; for RS232 in boot mode the model
            // is set to "" instead of being queried.
            if (ModelNameP == null)
            {
                switch (DeviceType)
                {
                    case "USB":
                        USBConnectAndSendCmd("PI", "&GET,PI,U,s\r\n", "&GET,PI,U,d\r\n");
                        break;
                    case "RS232":
                        if (!(rs232.IsChecked == true) && !(BootMode.IsChecked == true))
                        {
                            SerialPortConnect();
                        }
                        else
                        {
                            ModelNameP = "";
                        }

                        break;
                    case "Ethernet":
                        SocketConnectAndSendCmd("PI", "&GET,PI,E,s\r\n", "&GET,PI,E,d\r\n");
                        break;
                }

            }


            // Spaces, underscores and hyphens are removed before comparing, so "GD-8 01" and
            // "GD_801" both become "GD801".
            string ModelNamePTrim = "";
            string ModuleNameFTrim = "";
            if (ModelNameP != null)
            {
                ModelNamePTrim = ModelNameP.Replace(" ", "").Replace("_", "").Replace("-", "");
            }
            if (ModuleNameF != null)
            {
                ModuleNameFTrim = ModuleNameF.Replace(" ", "").Replace("_", "").Replace("-", "");
            }




            // With no printer model at all, isUpdate stays false and UpdateButton_Click does
            // nothing further.
            if (ModelNameP != null)       //數位機(GD) or EPL機(Pxxxx)
            {

                // Only KENL files are blocked by a model mismatch; the dialog shows both names and
                // isUpdate stays false.
                if (ModuleNameF != null && !ModelNamePTrim.Contains(ModuleNameFTrim) && keyword.Equals("KENL"))
                {
                    Dialog dialog = new Dialog();
                    dialog.ModelNamePLabel.Content = (this.FindResource("PrinterModelName") as String) + ModelNameP;
                    if (ModuleNameF == null || ModuleNameF.Equals(""))
                    {
                        dialog.ModelNameFLabel.Content = (this.FindResource("FileModelName") as String) + this.FindResource("NoneSupportModleName");
                    }
                    else
                    {
                        dialog.ModelNameFLabel.Content = (this.FindResource("FileModelName") as String) + ModuleNameF;
                    }
                    windowInitial(dialog);
                    return;
                }
                isUpdate = true;
            }


        }
        /// <summary>
        /// Writes the compressed bytes into a zlib output stream created without a level, which
        /// inflates them into a memory stream; finish flushes the last inflated bytes before the
        /// result is taken.
        /// </summary>
        public static void DecompressData(byte[] inData, out byte[] outData)
        {

            using (MemoryStream outMemoryStream = new MemoryStream())
            using (zlib.ZOutputStream outZStream = new zlib.ZOutputStream(outMemoryStream))
            using (Stream inMemoryStream = new MemoryStream(inData))
            {
                CopyStream(inMemoryStream, outZStream);
                outZStream.finish();
                outData = outMemoryStream.ToArray();
            }
        }
        /// <summary>
        /// Copies in 524288-byte (512 KiB) blocks until Read returns 0, then flushes the output.
        /// </summary>
        public static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            byte[] buffer = new byte[524288];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
            output.Flush();
        }
        /// <summary>
        /// Writes the transport letter 'R', 'U' or 'E' into byte 10 of the array in place and
        /// returns the same array; with no transport checked the data is left as is. The array must
        /// be longer than 10 bytes.
        /// </summary>
        public byte[] checkUpgradeTunnel(byte[] data)
        {

            if (rs232.IsChecked == true)
            {
                data[10] = (byte)'R';
            }
            else if (usb.IsChecked == true)
            {
                data[10] = (byte)'U';

            }
            else if (ethernet.IsChecked == true)
            {
                data[10] = (byte)'E';
            }

            return data;


        }
        /// <summary>
        /// Sets keyword and isLDFL from the data and returns true, or false for empty data. Boot
        /// data uses its first four bytes; GPL data uses the four bytes after the first 'd' byte,
        /// whose position is stored in keywordStartPosition. If there is no 'd', the earlier
        /// position is used.
        /// </summary>
        public bool checkVersion(byte[] data, bool isGPL)
        {

            if (data.Length == 0)
            {
                return false;
            }
            byte[] signDataSearch = new byte[4];
            
           
            
                if (!isGPL) //dfw,gdaw
                {
                    for (int i = 0; i < 4; i++)
                        signDataSearch[i] = data[i];
                }
                else
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        string word_d = Convert.ToChar(data[i]).ToString();
                        if (String.Compare(word_d, "d", false) == 0)
                        {
                            // For bytes "xyzdKENL..." the 'd' is at index 3, so the keyword is
                            // read from indexes 4 to 7.
                            keywordStartPosition = i + 1;
                            break;
                        }
                    }
                    for (int i = keywordStartPosition; i < 4 + keywordStartPosition; i++)
                        signDataSearch[i - keywordStartPosition] = data[i];
                }
                Console.WriteLine("keywordStartPosition:" + keywordStartPosition);
                keyword = Encoding.ASCII.GetString(signDataSearch);
                Console.WriteLine(keyword);

                if (keyword.Equals("LDFL"))
                    isLDFL = true;
                else
                    isLDFL = false;


            return true;

        }

        /// <summary>
        /// Scans for the bytes "LVER=" and takes the text up to the next ',' as the file's kernel
        /// version: "LVER=1.2.3," gives "1.2.3". A match without a following comma is skipped and
        /// the scan continues.
        /// </summary>
        public void versionCodeCheck(byte[] data)
        {
            Int32 startPosition = 0, endPosition = 0; ;

            // Stopping at Length - 4 keeps data[i + 4] inside the array.
            for (int i = 0; i < data.Length - 4; i++)
            {
                if (data[i] == 'L')
                {
                    if (data[i + 1] == 'V')
                    {
                        if (data[i + 2] == 'E')
                        {
                            if (data[i + 3] == 'R')
                            {
                                if (data[i + 4] == '=')
                                {
                                    startPosition = i + 5;

                                    for (int k = i + 5; k < data.Length; k++)
                                    {
                                        if (data[k] == ',')
                                        {

                                            endPosition = k - 1;
                                            break;
                                        }
                                    }
                                    if (startPosition != 0 && endPosition != 0)
                                    {

                                        string versionCode = null;
                                        for (int l = startPosition; l <= endPosition; l++)
                                        {

                                            versionCode += Convert.ToChar(data[l]).ToString();
                                        }

                                        KernelVer_FW=VersionCode.Text = versionCode;
                                        break;

                                    }
                                }
                            }
                        }
                    }
                }
            }
 
        }

        /// <summary>
        /// Checks the stored checksum and size against the data. With p as keywordStartPosition,
        /// bytes p+8..p+11 hold the expected byte sum and p+12..p+15 the expected size, read with
        /// BitConverter's machine byte order. For LDFL, bytes p+16..p+255 are skipped. All later
        /// bytes are summed, except a final CR LF, and both values must match.
        /// </summary>
        public bool fileCheck(byte[] data)
        {
            Console.WriteLine("keywordStartPosition:" + keywordStartPosition);

            byte[] getSumArray = new byte[4];
            byte[] getFSizeArray = new byte[4];
            byte[] getSSizeArray = new byte[4];

            uint dataOriSum = 0;
            uint fileOriSize = 0;

            int sum = 0;
            int fileSize = 0;
            // Starting at p+4 skips the keyword itself.
            for (int i = (keywordStartPosition+4); i < data.Length; i++)  //LDFL psition17
            {

                if (i >= keywordStartPosition + 4 && i < (keywordStartPosition + 8))
                {
                    getSumArray[i - (keywordStartPosition + 4)] = data[i];
                }
                else if (i >= (keywordStartPosition + 8) && i < 12 + keywordStartPosition)
                {
                    getFSizeArray[i - (keywordStartPosition + 8)] = data[i];
                    if (i == (keywordStartPosition + 11))
                    {
                        dataOriSum = System.BitConverter.ToUInt32(getFSizeArray, 0);


                    }
                }
                else if (i >= (12 + keywordStartPosition) && i < 16 + keywordStartPosition)
                {
                    getSSizeArray[i - (12 + keywordStartPosition)] = data[i];
                    if (i == (keywordStartPosition + 15))
                    {
                        fileOriSize = System.BitConverter.ToUInt32(getSSizeArray, 0);


                    }
                }
                else if (i >= (16 + keywordStartPosition) && i < 256 + keywordStartPosition && isLDFL == true)
                {

                }
                else
                {
                    // fileSize is recomputed from the index, so its last value counts the payload:
                    // with p = 0 and 120 bytes without CR LF, bytes 16..119 are summed and
                    // fileSize = 119 - 15 = 104.
                    int checkValue = data[i];
                    if (data[data.Length - 2] == 13 && data[data.Length - 1] == 10)   //判斷檔案結尾是否為 13 10
                    {
                        // With a final CR LF the two bytes add 0 to the sum and the offset grows
                        // by 2: 122 bytes give 121 - 17 = 104, the same as without them.
                        if (i == data.Length - 2 || i == data.Length - 1) 
                        {
                            checkValue = 0;  //若為 13 10 則計算檔案大小時將其扣除

                            if (isLDFL == true)
                                fileSize = i - (keywordStartPosition + 273); //扣除size放進file count
                            else
                                fileSize = i - (keywordStartPosition + 17);
                        }
                    }
                    else
                    {
                        if (isLDFL == true)
                            fileSize = i - (keywordStartPosition + 271); //扣除size放進file count
                        else
                            fileSize = i - (keywordStartPosition + 15);
                    }

                    sum += checkValue;
                }



            }

            Console.WriteLine("sumConunt:" + sum + " sumOrigin:" + dataOriSum + " fileSizeCount:" + fileSize + " fileSizeOrigin:" + fileOriSize);
            if ((sum != (int)dataOriSum) || (fileSize != (int)fileOriSize))
            {

                return false;
            }

            return true;
        }
        /// <summary>
        /// Finds "MODELNAME=" and takes the text up to the next ',' as the model name, showing it
        /// and returning it; "MODELNAME=GD100," gives "GD100". Returns null when the text is absent
        /// or no comma follows.
        /// </summary>
        string getModelNameInFile(byte[] data)
        {
            Int32 startPosition = 0, endPosition = 0;
            string modelString = null;
            if (Encoding.Default.GetString(data).Contains("MODELNAME"))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // Only the 'M', the 'E' eight bytes later and the '=' after it are compared,
                    // which is the shape of "MODELNAME=".
                    if (data[i] == 'M')
                    {
                        if (data[i + 8] == 'E')
                        {
                            if (data[i + 9] == '=')
                            {
                                startPosition = i + 10;

                                for (int k = i + 10; k < data.Length; k++)
                                {
                                    if (data[k] == ',')
                                    {
                                        endPosition = k - 1;
                                        break;
                                    }
                                }
                                if (startPosition != 0 && endPosition != 0)
                                {

                                    for (int l = startPosition; l <= endPosition; l++)
                                    {
                                        modelString += Convert.ToChar(data[l]).ToString();
                                    }
                                    ModelName.Text = modelString;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return modelString;
        }

        
       
        /// <summary>
        /// Reopens the COM port, sends the RS232 info request and waits for a reply, which
        /// SetPrinterInfo parses after a 3-byte prefix. finish is read only once, so the wait ends
        /// when RS232Connect.mReceiveData is set.
        /// </summary>
        private void SerialPortConnect()
        {
            RS232Connect.CloseSerialPort();
            if (comPort != null && usb.IsChecked != true)
            {
                if (!RS232Connect.OpenSerialPort(comPort, this.FindResource("CannotOpenComport") as String))  //return false則需開port
                {
                    
                    byte[] data = Encoding.Default.GetBytes("&GET,PI,R,s\r\n");

                   bool finish= RS232Connect.SerialPortSendCMD("Size", data, "&GET,PI,R,d\r\n", null, null, false);

                    while(!finish)
                    { 
                        if(RS232Connect.mReceiveData!=null)
                        {
                            Console.WriteLine("result:" + Encoding.Default.GetString(RS232Connect.mReceiveData));
                            SetPrinterInfo(RS232Connect.mReceiveData, 3);
                            break;
                        }
                    }
                }

            }
            else
            {
                MessageBox.Show(this.FindResource("NotSettingComport") as String);
                try
                {
                    RS232Connect.CloseSerialPort();
                }
                catch (Exception ex)
                {

                }
            }

        }
        /// <summary>
        /// Sends data over the open serial port in 1024-byte chunks on the thread pool: 2500 bytes
        /// go as 0..1023, 1024..2047, then 452 bytes from 2048. After each write, beginUpdate
        /// advances the bar on the UI thread. A write failure shows a message, closes the port and
        /// resets the button and bar. Nothing happens if the port is closed.
        /// </summary>
        public void RS232SendFile(byte[] data)
        {

            if (serial.IsOpen)
            {
                List<byte> d = new List<byte>();
                foreach (var byteData in data)
                {
                    d.Add(byteData);
                }

                byte[] dataSend = d.ToArray();
                int sendTimes = dataSend.Length / 1024;
                int leftDataSize = dataSend.Length % 1024;

                UploadProgress.Visibility = Visibility.Visible;
                ProgressText.Visibility = Visibility.Visible;

                UploadProgress.Maximum = dataSend.Length;
                UploadProgress.Minimum = 0;
                progressMax = dataSend.Length;
                UploadProgress.Value = 0;

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        for (uint i = 1; i <= sendTimes; i++)
                        {
                            serial.Write(dataSend, 1024 * (int)(i - 1), 1024);
                            // Invoke waits for the UI update, so the bar and the timeout counter
                            // move in step with the chunks written.
                            this.Dispatcher.Invoke(DispatcherPriority.Background, new UpdateProgressBarDelegate(beginUpdate), 1024);
                        }
                        if (leftDataSize != 0)
                        {
                            serial.Write(dataSend, 1024 * sendTimes, leftDataSize);
                            this.Dispatcher.Invoke(DispatcherPriority.Background, new UpdateProgressBarDelegate(beginUpdate), leftDataSize);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                        if (ex.ToString().Contains("TimeOut") || ex.ToString().Contains("IO"))
                        {
                            MessageBox.Show("Failed to SEND:\nComport setting error!");
                        }
                        else
                        {
                            MessageBox.Show("Failed to SEND:\n" + ex + "\n");
                        }
                        serial.Close();
                        this.Dispatcher.Invoke(DispatcherPriority.Background, new SerialErrorUIUpdate(UIUPdate), true);
                        return;
                    }


                });


            }
        }
        /// <summary>
        /// Runs on the serial port's event thread; a line containing OK or NG stops the timeout and
        /// shows the result on the UI thread. A read error, including a ReadLine timeout, shows
        /// SendingError.
        /// </summary>
        private void Receive(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                received_data = serial.ReadLine().Trim();
                if ((received_data.Contains("OK")) || (received_data.Contains("NG")))
                {
                    stopTimer();
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if ((received_data.Contains("OK")))
                        {
                            MessageBox.Show(this.FindResource("SendingComplete") as String);
                        }
                        else if (received_data.Contains("NG"))
                        {
                            MessageBox.Show(this.FindResource("SendingFailed") as String);
                        }
                        UploadProgress.Visibility = Visibility.Hidden;
                        ProgressText.Visibility = Visibility.Hidden;

                    }));
                }
            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke(new Action(() => MessageBox.Show(this.FindResource("SendingError") as String)));
            }
        }
        /// <summary>
        /// System.Timers.Timer fires on a thread-pool thread; timerCount is shared with
        /// beginUpdate, which resets it on each chunk.
        /// </summary>
        System.Timers.Timer timer;
        int timerCount = 0;
        /// <summary>
        /// Any earlier timer is stopped and disposed first, so only one timeout runs and the count
        /// restarts at 0.
        /// </summary>
        public void startTimer()
        {
            stopTimer();
            timer = new System.Timers.Timer();
            timerCount = 0;
            timer.Interval = 1000;
            timer.Elapsed += timerTick;
            timer.Start();
        }
        /// <summary>
        /// With a 1000 ms interval and timeoutSetting 9, the timeout message shows after nine ticks
        /// without a chunk or a reply.
        /// </summary>
        void timerTick(object sender, EventArgs e)
        {
            timerCount++;

            Console.WriteLine("timer:" + timerCount);

            if (timerCount >= timeoutSetting)
            {
                stopTimer();
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBox.Show(this.FindResource("ConnectTimeout") as String);
                    UploadProgress.Visibility = Visibility.Hidden;
                    ProgressText.Visibility = Visibility.Hidden;
                }));

            }

        }
        void stopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }

        }
        

        /// <summary>
        /// Delegate types used with Dispatcher.Invoke to run UI updates on the window's thread from
        /// worker threads.
        /// </summary>
        private delegate void ReceiveMessageUIUpdateDelegate(string msg);
        private delegate void ReceiveTextBoxUIUpdateDelegate(TextBox txtName, string msg);
        private delegate void MessageBoxUIUpdateDelegate(string msg);
        private delegate void SerialErrorUIUpdate(bool isTrue);
        private delegate void UpdateProgressBarDelegate(int progress);
        /// <summary>
        /// Applies one USB status message. Because the bar is reset to 0 and its maximum set to 100
        /// on every call, a number such as "45" puts it at 45 percent. "FB:OK" or "FB:NG" ends the
        /// update: the bar is filled on OK, Update is re-enabled, the result shows (not for LDFL),
        /// and a running send thread is stopped.
        /// </summary>
        private void ReceiveMessageUIUpdate(string msg)
        {
            UploadProgress.Value = 0;
            UploadProgress.Visibility = Visibility.Visible;
            ProgressText.Visibility = Visibility.Visible;

            UploadProgress.Maximum = 100;
            UploadProgress.Minimum = 0;

            if (msg.Contains("FB:OK")|| msg.Contains("FB:NG"))    //當回傳"FB:"就認定結束
            {
                if (msg.Contains("FB:OK")) UploadProgress.Value += 100;

                UpdateFile_btn.IsEnabled = true;
                if (isLDFL != true)
                {
                    if (msg.Contains("FB:OK"))
                    {
                        MessageBox.Show(this.FindResource("ReceiveFBOK") as string);
                    }


                    else if (msg.Contains("FB:NG"))
                        MessageBox.Show(this.FindResource("ReceiveFBNG") as string);
                }
                UploadProgress.Visibility = Visibility.Hidden;
                ProgressText.Visibility = Visibility.Hidden;


                if (isAbortThreadUSB == true)
                {

                    try
                    {
                        ThreadUSB.Abort();
                        isAbortThreadUSB = false;
                    }
                    catch (Exception ex)
                    { }
                }

            }
            else
            {
                ProgressText.Text = "Upgrading,Please Wait...";
                // Any message that is not a final status must be a plain number; the receive loop
                // strips the prefix and symbols before passing it here.
                int getProgressValue = int.Parse(msg);
                UploadProgress.Value += getProgressValue;
            }
        }

        /// <summary>
        /// RS232 variant: the message is a percentage, any text containing "100" ends the update
        /// with a success message, and messages that are not numbers are ignored.
        /// </summary>
        private void ReceiveRS232MessageUIUpdate(string msg)
        {
            UploadProgress.Value = 0;
            UploadProgress.Visibility = Visibility.Visible;
            ProgressText.Visibility = Visibility.Visible;

            UploadProgress.Maximum = 100;
            UploadProgress.Minimum = 0;
            ProgressText.Text = "Upgrading,Please Wait...";
            try
            {
                int getProgressValue = int.Parse(msg);
                UploadProgress.Value += getProgressValue;

                if (msg.Contains("100"))
                {
                    UpdateFile_btn.IsEnabled = true;
                    MessageBox.Show(this.FindResource("ReceiveFBOK") as string);
                    UploadProgress.Visibility = Visibility.Hidden;
                    ProgressText.Visibility = Visibility.Hidden;
                    return;
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Runs on the UI thread after each serial chunk: resets the timeout count and re-enables
        /// Update once the sum of chunks equals progressMax, for example 1024 + 1024 + 452 = 2500.
        /// </summary>
        private void beginUpdate(int progress)
        {
            ProgressText.Text = "Data Sending...";
            timerCount = 0;
            UploadProgress.Value += progress;
            if (UploadProgress.Value == progressMax)
            {
                UpdateFile_btn.IsEnabled = true;
            }
      

        }
        private void ReceiveTextBoxUIUpdate(TextBox txtName, string msg)
        {

            txtName.Text = msg;
        }

        private void UIUPdate(bool isTrue)
        {
            UpdateFile_btn.IsEnabled = isTrue;
            UploadProgress.Visibility = Visibility.Hidden;
            ProgressText.Visibility = Visibility.Hidden;

        }
        private void MessageBoxUIUpdate(string msg)
        {
            MessageBox.Show(msg);
        }
        /// <summary>
        /// KernelVer_FW comes from the file (header version or "LVER="), KernelVer_Printer from the
        /// printer's reply; UpdateButton_Click compares their numbers.
        /// </summary>
        string KernelVer_FW;
        string KernelVer_Printer;
        /// <summary>
        /// Parses the printer info block, whose fields start after addFBLen prefix bytes (0 for
        /// USB, 3 for RS232 and Ethernet). Bytes 0..15 give one boot version, 16..31 another,
        /// 32..47 the kernel version, 76..107 the model name, and 128..191 an alternate kernel
        /// version used when the kernel text contains '*'. The buffer must be long enough for these
        /// ranges.
        /// </summary>
        private void SetPrinterInfo(byte[] buffer, int addFBLen)
        {

            KernelVer_Printer = "";

            string BOST_version = null;

            for (int i = 0 + addFBLen; i < 16 + addFBLen; i++)
            {
                // Convert.ToChar turns each byte into the character with the same code, so the
                // fields are read as single-byte text.
                BOST_version = BOST_version + Convert.ToChar(buffer[i]).ToString();

            }
            if (BOST_version.Contains("FB:"))
            {

                BOST_version = BOST_version.Remove(0, 3);
            }
            if (BOST_version.Contains("B:"))
            {

                BOST_version = BOST_version.Remove(0, 2);

            }
                    // Text boxes are updated through the Dispatcher because this runs on worker
                    // threads as well as the UI thread.
                    this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveTextBoxUIUpdateDelegate(ReceiveTextBoxUIUpdate), BOSTVersionTxt, BOST_version);

            string BOTV_version = null;

            for (int i = 16 + addFBLen; i < 32 + addFBLen; i++)
            {
                BOTV_version = BOTV_version + Convert.ToChar(buffer[i]).ToString();
            }
            if (BOTV_version.Contains("U:"))
            {
                BOTV_version = BOTV_version.Remove(0, 2);
            }


                    this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveTextBoxUIUpdateDelegate(ReceiveTextBoxUIUpdate), BOTVersionTxt, BOTV_version);


            string KENL_version = null;
            for (int i = 32 + addFBLen; i < 48 + addFBLen; i++)
            {
                KENL_version = KENL_version + Convert.ToChar(buffer[i]).ToString();
            }
            if (KENL_version.Contains(","))
            {

                KENL_version = KENL_version.Replace(",", "");
            }
            KernelVer_Printer = KENL_version;

            string modelName = null;
            for (int i = 76 + addFBLen; i < 108 + addFBLen; i++)
            {
                modelName = modelName + Convert.ToChar(buffer[i]).ToString();
            }
          


            // The model field is padded with NUL bytes, which are removed so the model comparison
            // in openUpgradeFile works on the name alone.
            ModelNameP = modelName.Replace("\0", "");   //remove null char

            string LDFL_version = null;

            if (KernelVer_Printer.Contains("*"))
            {
                for (int i = 128 + addFBLen; i < 192 + addFBLen; i++)
                {
                    LDFL_version = LDFL_version + Convert.ToChar(buffer[i]).ToString();
                }
                if (LDFL_version.Contains(","))
                {
                    LDFL_version = LDFL_version.Replace(",", "");
                }

                this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveTextBoxUIUpdateDelegate(ReceiveTextBoxUIUpdate), KernelVersionTxt, LDFL_version);

                KernelVer_Printer = LDFL_version;
                LDFL_version = null;
            }
            else
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveTextBoxUIUpdateDelegate(ReceiveTextBoxUIUpdate), KernelVersionTxt, KernelVer_Printer);



            }


        }

        /// <summary>
        /// Set by USBreceive when an OK or NG status arrives; it ends the forceCompleteProgress
        /// wait.
        /// </summary>
        bool isReceiveOK;
        /// <summary>
        /// Waits on a worker thread for a final USB status, checking once a second; if none arrives
        /// within 100 seconds and the file is not LDFL, it reports "FB:OK" itself so the bar
        /// completes and the button comes back. The local timerCount is separate from the RS232
        /// timeout field.
        /// </summary>
        protected void forceCompleteProgress()
        {

            int timerCount = 0;

            while (timerCount <= 100)  //防止傳完顯示100%就當掉
            {
                if (isLDFL == true)  
                    break;

                if (isReceiveOK == true)
                    break;

                timerCount++;

                Thread.Sleep(1000);
                Console.WriteLine("count:" + timerCount);
                if (timerCount == 100)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), "FB:OK");
                }

            }
        }
        /// <summary>
        /// Reads 8-byte status packets from the USB handle while a send is active, an LDFL file is
        /// loaded or the data exceeds 4 MiB. OK or NG ends the loop; other packets are reduced to a
        /// number and passed to ReceiveMessageUIUpdate. The handle is closed and isReceiveOK
        /// cleared when the loop ends.
        /// </summary>
        public void USBreceive()
        {
            byte[] byteBuffer = new byte[8];
   
            uint bytesRead = 0;

            int receiveSum = 0;
            string receive_data = null;

            Task.Factory.StartNew(() =>
            {
                forceCompleteProgress();
            });
            while ((isAbortThreadUSB == true) || (isLDFL == true) ||(binData.Length>4194304))    //Deadloop if not isLDFL
            {
                if ((Kernel32.ReadFile(USBConnect.USBHandle, byteBuffer, 8, ref bytesRead, IntPtr.Zero)))
                { 
                   
                    receive_data = Encoding.Default.GetString(byteBuffer).Trim();
                    Console.WriteLine(receive_data);


                    receiveSum += (int)bytesRead;

                    if (receive_data.Contains("OK")||receive_data.Contains("NG"))
                    {
                       
                        isReceiveOK = true;
                        this.Dispatcher.Invoke(DispatcherPriority.Background, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), receive_data);
                       break;
                        
                    }
                    else if (!(receive_data.Contains("OK")) && !(receive_data.Contains("%")))
                    {
                        isReceiveOK = false;
                        // Packets without '%' drop their 3-character prefix and line breaks,
                        // leaving the number.
                        receive_data = receive_data.Substring(3, (receive_data.Length) - 3).Replace("\n", "").Replace("\r", "");
                        this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), receive_data);
                    }
                    else if (receive_data.Contains("%"))
                    {
                        isReceiveOK = false;
                        // For a packet trimmed to "FB:45%", Substring(3, 6 - 4) gives "45"; the
                        // replaces then remove any leftover CR, LF or '%'.
                        receive_data = receive_data.Substring(3, (receive_data.Length) - 4);
                        receive_data = receive_data.Replace("\n", "").Replace("\r", "").Replace("%", ""); ;
                        Console.WriteLine("receiveData:" + receive_data);


                        this.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new ReceiveMessageUIUpdateDelegate(ReceiveMessageUIUpdate), receive_data);


                    }
                }

            }
            isReceiveOK = false;
            USBConnect.closeHandle();
        }
        /// <summary>
        /// Refreshes USBpath, connects, sends the size command and waits for the reply, which
        /// SetPrinterInfo parses with no prefix. A connect result other than 1 shows the error and
        /// the result code and closes the handle.
        /// </summary>
        private void USBConnectAndSendCmd(string dataType, string sizeCmd, string dataCmd)
        {
            if (OSVersion != "5.1")
            {
                USBpath = USBpathWIN10;
            }
            else
            {
                USBpath = usbPage.getUSBPath();
            }

            if (USBpath != null)
            {
                int USBconnectStatus =USBConnect.ConnectUSBDevice(USBpath);
                if (USBconnectStatus == 1)
                {
                    byte[] data = Encoding.Default.GetBytes(sizeCmd);
                    USBConnect.USBSendCMD("Size", data, dataCmd,null);
                    isUSBFinishReceiveData = USBConnect.isReceiveData;

                    // The flag is read once from USBConnect before the loop, so the wait ends when
                    // USBConnect.mReceiveData is set or the flag was already true.
                    while (!isUSBFinishReceiveData)
                    {
                        if (USBConnect.mReceiveData != null)
                        {
                            Console.WriteLine("result:" + Encoding.Default.GetString(USBConnect.mReceiveData));
                            SetPrinterInfo(USBConnect.mReceiveData, 0);
                            break;
                        }

                    }

                }
                else
                {
                    isUSBFinishReceiveData = true;
                    MessageBox.Show(this.FindResource("NotSettingUSBport") as String);
                    MessageBox.Show("result:"+USBconnectStatus);
                    USBConnect.closeHandle();
                }

 
            }
            else
            {
                MessageBox.Show(this.FindResource("NotSettingUSBport") as String);
                USBConnect.closeHandle();

            }
        }

        /// <summary>
        /// Connects to the configured IP and port, then either sends binData ("File") or sends a
        /// query and parses the reply with a 3-byte prefix. Status 0 is a connect error, 1 success
        /// and 2 timeout. With no IP or port set, the status stays 0, so both the settings message
        /// and the connect-failure message show.
        /// </summary>
        private void SocketConnectAndSendCmd(string dataType, string sizeCmd, string dataCmd)
        {
            
            int connectStatus = 0;
            if (EthIP != null && EthPort != 0)
            {
                connectStatus = SocketConnect.SocketConnectStatus(EthIP, EthPort);
            }
            else
            {
                MessageBox.Show(this.FindResource("NotSettingEthport") as String);
            }

            switch (connectStatus)
            {
                case 0: //connectErr
                    MessageBox.Show(this.FindResource("ConnectEhternetFail") as String);
                    break;
                case 1: //success
                    if (dataType == "File")
                    {
                        SocketConnect.SocketSendCmd("ReceiveString", binData, null, null, null);
                    }
                    else
                    {
                        byte[] cmdSend = Encoding.Default.GetBytes(sizeCmd);
                        SocketConnect.SocketSendCmd("Size", cmdSend,dataCmd,null,null);
                        while (!SocketConnect.isReceiveData)
                        {
                            if (SocketConnect.mReceiveData != null)
                            {
                                Console.WriteLine("result:" + Encoding.Default.GetString(SocketConnect.mReceiveData));
                                SetPrinterInfo(SocketConnect.mReceiveData, 3);
                                break;
                            }
                        }
                    }

                    // After the exchange, the socket's own status is checked again for errors or a
                    // timeout, and the connection is always closed.
                    switch (SocketConnect.connectStatus)
                    {
                     
                        case 0: //connectErr
                            MessageBox.Show(this.FindResource("ConnectEhternetFail") as String);
                            break;
                        case 2: //timeout
                            MessageBox.Show(this.FindResource("ConnectTimeout") as String);
                            break;
                    }
                    SocketConnect.disconnect();
                    break;

                case 2://timeout
                    MessageBox.Show(this.FindResource("ConnectTimeout") as String);
                    break;

            }
        }


        /// <summary>
        /// Maps list index 0, 1 and 2 to zh-TW, zh-CN and en-US, then stores the choice in the
        /// registry and CurrentLanguage; any other index keeps the previous LanguageName.
        /// </summary>
        private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (language.SelectedIndex)
            {
                case 0:
                    LoadLanguage(TWRes);
                    LanguageName = TWRes;
                    break;
                case 1:
                    LoadLanguage(CNRes);
                    LanguageName = CNRes;
                    break;
                case 2:
                    LoadLanguage(USRes);
                    LanguageName = USRes;
                    break;
            }

            setRegistry(LanguageName);
            CurrentLanguage = LanguageName;
        }
        /// <summary>
        /// Loads Language\&lt;name&gt;.xaml; if loading fails, nothing changes. Otherwise merged
        /// dictionaries after index 0 are removed before the new one is added, and the USB page is
        /// rebuilt so it shows the new strings, with USB selected again.
        /// </summary>
        private void LoadLanguage(string name)
        {
            ResourceDictionary lanResources = null;

            try
            {
                lanResources = (ResourceDictionary)Application.LoadComponent(new Uri("Language\\" + name + ".xaml ", UriKind.Relative));
            }
            catch { };

            if (lanResources != null)
            {
                int i = this.Resources.MergedDictionaries.Count;
                if (i > 0)
                {
                    for (int k = 1; k < i; k++)
                    {
                        this.Resources.MergedDictionaries.RemoveAt(k);
                    }

                }
                this.Resources.MergedDictionaries.Add(lanResources);

                usbPage = new usb_page();
                usbPage.ParentWindow = this;

                frmMain.Content = usbPage;

                usb.IsChecked = true;
            }
        }
        /// <summary>
        /// Each page shown in the frame gets the current language dictionary merged into its own
        /// resources; the content must be a Page.
        /// </summary>
        private void FrmMain_ContentRendered(object sender, EventArgs e)
        {
            ResourceDictionary lanResources = new ResourceDictionary();
            lanResources.Source = new Uri("Language\\" + LanguageName + ".xaml ", UriKind.Relative);

            ((frmMain.Content) as Page).Resources.MergedDictionaries.Add(lanResources);


        }
        /// <summary>
        /// Uses the language stored in the registry, or the current UI culture when none is stored,
        /// saving that culture back. Cultures other than the three supported ones show English:
        /// "ja-JP" selects index 2 and sets LanguageName to en-US.
        /// </summary>
        private void setDefaultLanguage()
        {
            String defaultLan = getRegistry();
            if (defaultLan == "")
            {
                defaultLan = System.Globalization.CultureInfo.CurrentUICulture.Name;
                setRegistry(defaultLan);
            }
            switch (defaultLan)   //resorce only support three language:TW,CN,US ,else English
            {
                case "zh-TW":
                    language.SelectedIndex = 0;
                    break;
                case "zh-CN":
                    language.SelectedIndex = 1;
                    break;
                case "en-US":
                    language.SelectedIndex = 2;
                    break;
                default:
                    language.SelectedIndex = 2;
                    LanguageName = USRes;
                    break;
            }

        }
        /// <summary>
        /// Centers the dialog over this window, gives it the current language dictionary (keeping
        /// its dictionary at index 0) and shows it modally, so the call returns only when the
        /// dialog closes.
        /// </summary>
        private void windowInitial(Window window)
        {
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Owner = this;

            ResourceDictionary lanResources = (ResourceDictionary)Application.LoadComponent(new Uri("Language\\" + LanguageName + ".xaml ", UriKind.Relative));
            int i = window.Resources.MergedDictionaries.Count;
            if (i > 0)
            {
                for (int k = 1; k < i; k++)
                {
                    window.Resources.MergedDictionaries.RemoveAt(k);
                }

            }
            window.Resources.MergedDictionaries.Add(lanResources);

            window.ShowDialog();
        }

        /// <summary>
        /// Stores the language name as the "Lan" value of the application's key under
        /// HKEY_LOCAL_MACHINE\SOFTWARE, creating the key if needed.
        /// </summary>
        private void setRegistry(string lan)
        {
            var keyValue = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\VelriZa");
            keyValue.SetValue("Lan", lan);
            keyValue.Close();
        }
        /// <summary>
        /// Makes sure the application's key exists, then returns its "Lan" value, or "" when the
        /// value is not set, which setDefaultLanguage treats as no saved choice.
        /// </summary>
        private string getRegistry()
        {
            RegistryKey rkLanguage = null;


            string Lan = "";
            rkLanguage = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VelriZa");
            if (rkLanguage == null)
            {
                Registry.LocalMachine.CreateSubKey(@"SOFTWARE\VelriZa");
            }
            if (Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VelriZa").GetValue("Lan") == null)
            {
                Lan = "";
            }
            else
            {
                Lan = (string)Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VelriZa").GetValue("Lan");
            }
            return Lan;
        }



    }
}
