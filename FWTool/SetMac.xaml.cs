using System.Globalization;
using System.Windows;

namespace FWTool
{
    /// <summary>
    /// SetMac.xaml 的互動邏輯 (F9)
    /// </summary>
    public partial class SetMac : Window
    {
        public SetMac()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The three hex octets become MainWindow.MacArray, the MAC prefix that ethernet_page
        /// lists. The dialog closes either way, so an incomplete or wrong entry is dropped after
        /// the message.
        /// </summary>
        private void OKDialogBtn_Click(object sender, RoutedEventArgs e)
        {
            byte mac1, mac2, mac3;
            if (MacAddrText1.Text == "" || MacAddrText2.Text == "" || MacAddrText3.Text == "")
            {
                MessageBox.Show(this.FindResource("MacAddrNotAllFill") as string);
            }
            else if (byte.TryParse(MacAddrText1.Text, NumberStyles.HexNumber, null, out mac1)
                && byte.TryParse(MacAddrText2.Text, NumberStyles.HexNumber, null, out mac2)
                && byte.TryParse(MacAddrText3.Text, NumberStyles.HexNumber, null, out mac3))
            {
                MainWindow.MacArray = new byte[] { mac1, mac2, mac3 };
            }
            else
            {
                MessageBox.Show(this.FindResource("MacAddrFormatError") as string);
            }
            Close();
        }
    }
}
