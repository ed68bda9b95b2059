/*
 * Runs a dialog for choosing serial-port settings (baud rate, data bits, parity, stop bits and
 * flow control) through five combo boxes. InitialUI fills the baud list and restores earlier
 * choices from Application.Current.Properties by setting each combo's SelectedIndex. Every
 * selection change goes through RS232SettingChanged, which turns the combo index back into a value
 * and stores it in the matching property. OK copies the five properties into
 * Application.Current.Properties under fixed keys and closes the window, while the close button
 * discards them.
 */
using PirnterUtility.Tool;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

namespace PirnterUtility
{
    public partial class ConnectSettings : Window
    {
        /// <summary>
        /// The values chosen in this dialog. They reach Application.Current.Properties only through
        /// OK.
        /// </summary>
        public int BaudRateSetting { get; set; }
        /// <summary>
        /// Without a selection, ParitySetting stays Parity.None and FlowControlSetting stays
        /// Handshake.None, both of which match index 0 of their combos.
        /// </summary>
        public Parity ParitySetting { get; set; }
        public int DataBitsSetting { get; set; }
        /// <summary>
        /// Its default is StopBits.None, which no item here maps to, so OK stores StopBits.None
        /// when no stop-bits choice was made.
        /// </summary>
        public StopBits StopBitsSetting { get; set; }
        public Handshake FlowControlSetting { get; set; }

        public ConnectSettings()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it uses the combos created there, and
            // its SelectedIndex changes already route through RS232SettingChanged.
            InitialUI();
        }

        private void CloseRS232ConnectSetting_Click(object sender, RoutedEventArgs e)
        {
           
            // Leaves Application.Current.Properties untouched, so the next dialog restores the
            // values from the last OK rather than this session's choices.
            Close();

        }

        /// <summary>
        /// Stores the choices application-wide, where InitialUI of the next instance reads them
        /// back. Any value not chosen stays at the type default, for example 0 for BaudRateSetting.
        /// </summary>
        private void SetRS232ConnectSetting_Click(object sender, RoutedEventArgs e)
        {
            // These key strings must match the ones InitialUI reads. Each value is stored boxed as
            // its own type (int, Parity, StopBits, Handshake), which is what the is checks in
            // InitialUI test for.
            Application.Current.Properties["BaudRateSetting"] = BaudRateSetting;
            Application.Current.Properties["DataBitsSetting"] = DataBitsSetting;
            Application.Current.Properties["ParitySetting"] = ParitySetting;
            Application.Current.Properties["StopBitsSetting"] = StopBitsSetting;
            Application.Current.Properties["FlowControlSetting"] = FlowControlSetting;

            // Closing after storing means the caller sees the new values only once this handler
            // has returned.
            Close();
        }

        /// <summary>
        /// Restores the combo selections from Application.Current.Properties. A key that is
        /// missing, of the wrong type or holding an unlisted value leaves that combo unselected,
        /// and its property keeps its default.
        /// </summary>
        void InitialUI()
        {

            // The order here must match the index cases below and in RS232SettingChanged. For
            // example, 9600 is index 3.
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
            list.Add(1200);
            list.Add(2400);
            list.Add(4800);
            list.Add(9600);
            list.Add(19200);
            list.Add(38400);
            list.Add(57600);
            list.Add(115200);
            // Must come before the SelectedIndex assignments below, because those indexes point
            // into this list.
            BaudRateSettingCom.ItemsSource = list;

            // A key that was never stored yields null, which fails the is int test. So on first
            // use no baud rate is selected and BaudRateSetting stays 0.
            var set = Application.Current.Properties["BaudRateSetting"];
            if (set is int)
            {
                // A stored 19200 selects index 4. RS232SettingChanged then maps index 4 back to
                // 19200, so the value round-trips unchanged.
                switch ((int)set)
                {
                    case 1200:
                        BaudRateSettingCom.SelectedIndex = 0;
                        break;
                    case 2400:
                        BaudRateSettingCom.SelectedIndex = 1;
                        break;
                    case 4800:
                        BaudRateSettingCom.SelectedIndex = 2;
                        break;
                    case 9600:
                        BaudRateSettingCom.SelectedIndex = 3;
                        break;
                    case 19200:
                        BaudRateSettingCom.SelectedIndex = 4;
                        break;
                    case 38400:
                        BaudRateSettingCom.SelectedIndex = 5;
                        break;
                    case 57600:
                        BaudRateSettingCom.SelectedIndex = 6;
                        break;
                    case 115200:
                        BaudRateSettingCom.SelectedIndex = 7;
                        break;
                }
            }

            // Only 7 and 8 are offered, so a stored 5 or 6 leaves the data-bits combo empty and
            // DataBitsSetting at 0.
            set = Application.Current.Properties["DataBitsSetting"];
            if (set is int)
            {
                switch ((int)set)
                {
                    // These indexes follow the ComboBoxItem order in the XAML: 7, then 8.
                    case 7:
                        DatabitsSettingCom.SelectedIndex = 0;
                        break;

                    case 8:
                        DatabitsSettingCom.SelectedIndex = 1;
                        break;

                }
            }

            set = Application.Current.Properties["ParitySetting"];
            if (set is Parity)
            {
                // Only None, Odd and Even have items. Mark and Space stay unselected.
                switch ((Parity)set)
                {
                    case Parity.None:
                        ParitySettingCom.SelectedIndex = 0;
                        break;
                    case Parity.Odd:
                        ParitySettingCom.SelectedIndex = 1;
                        break;
                    case Parity.Even:
                        ParitySettingCom.SelectedIndex = 2;
                        break;

                }
            }

            // Only One and Two have items, so a stored OnePointFive or None leaves this combo
            // unselected.
            set = Application.Current.Properties["StopBitsSetting"];
            if (set is StopBits)
            {
                switch ((StopBits)set)
                {
                    case StopBits.One:
                        StopBitsSettingCom.SelectedIndex = 0;
                        break;
                    case StopBits.Two:
                        StopBitsSettingCom.SelectedIndex = 1;
                        break;
                }
            }

            // The three cases here must use the same indexes as the FlowControlSettingCom cases in
            // RS232SettingChanged, or a restored value would come back as a different handshake.
            set = Application.Current.Properties["FlowControlSetting"];
            if (set is Handshake)
            {
                // RequestToSendXOnXOff has no item, so it stays unselected.
                switch ((Handshake)set)
                {
                    case Handshake.None:
                        FlowControlSettingCom.SelectedIndex = 0;
                        break;
                    case Handshake.XOnXOff:
                        FlowControlSettingCom.SelectedIndex = 1;
                        break;
                    case Handshake.RequestToSend:
                        FlowControlSettingCom.SelectedIndex = 2;
                        break;
                }
            }
        }

        /// <summary>
        /// Shared handler that tells the combos apart by their x:Name. Renaming a combo in the XAML
        /// silently stops its value from updating. Setting SelectedIndex in InitialUI also raises
        /// this handler, which is how restored values reach the properties.
        /// </summary>
        void RS232SettingChanged(object sender, SelectionChangedEventArgs e)
        {



            // The cast assumes this handler is attached only to ComboBox controls; any other
            // sender would throw here.
            switch (((ComboBox)sender).Name)
            {
                case "BaudRateSettingCom":
                    // An index of -1, or one with no case, assigns nothing, so BaudRateSetting
                    // keeps its previous value instead of being reset.
                    switch (BaudRateSettingCom.SelectedIndex)
                    {
                        case 0:
                            BaudRateSetting = 1200;
                            break;
                        case 1:
                            BaudRateSetting = 2400;
                            break;
                        case 2:
                            BaudRateSetting = 4800;
                            break;
                        case 3:
                            BaudRateSetting = 9600;
                            break;
                        case 4:
                            BaudRateSetting = 19200;
                            break;
                        case 5:
                            BaudRateSetting = 38400;
                            break;
                        case 6:
                            BaudRateSetting = 57600;
                            break;
                        case 7:
                            BaudRateSetting = 115200;
                            break;
                    }
                    break;
                // The lowercase "b" here must match the control name DatabitsSettingCom, which
                // differs in case from the DataBitsSetting property.
                case "DatabitsSettingCom":
                    switch (DatabitsSettingCom.SelectedIndex)
                    {
                        case 0:
                            DataBitsSetting = 7;
                            break;
                        case 1:
                            DataBitsSetting = 8;
                            break;
                    }
                    break;
                case "ParitySettingCom":
                    // Index 0 maps to Parity.None, so choosing it looks the same as the property's
                    // default. A later OK stores None either way.
                    switch (ParitySettingCom.SelectedIndex)
                    {
                        case 0:
                            ParitySetting = Parity.None;
                            break;
                        case 1:
                            ParitySetting = Parity.Odd;
                            break;
                        case 2:
                            ParitySetting = Parity.Even;
                            break;
                    }
                    break;
                case "StopBitsSettingCom":
                    // These two cases mirror the StopBits.One and StopBits.Two cases in InitialUI.
                    // Adding an item in the XAML needs a case in both places.
                    switch (StopBitsSettingCom.SelectedIndex)
                    {
                        case 0:
                            StopBitsSetting = StopBits.One;
                            break;
                        case 1:
                            StopBitsSetting = StopBits.Two;
                            break;
                    }
                    break;
                case "FlowControlSettingCom":
                    // Index 2 maps to RequestToSend, and no index yields RequestToSendXOnXOff, so
                    // that handshake can never be chosen here.
                    switch (FlowControlSettingCom.SelectedIndex)
                    {
                        case 0:
                            FlowControlSetting = Handshake.None;
                            break;
                        case 1:
                            FlowControlSetting = Handshake.XOnXOff;
                            break;
                        case 2:
                            FlowControlSetting = Handshake.RequestToSend;
                            break;
                    }

                    // A combo name with no case falls through the outer switch and changes no
                    // property.
                    break;
            }

        }
    }
}
