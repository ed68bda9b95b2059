/*
 * Dialog that copies three MAC address text fields into the static WifiSearch.Mac1 to Mac3, but
 * only when all three are filled.
 */
using System.Windows;
using PirnterUtility;

namespace PrinterUtility
{
    public partial class SetMacAddr : Window
    {
        public SetMacAddr()
        {
            InitializeComponent();
        }

     
        private void OKDialogBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MacAddrText1.Text == "" || MacAddrText2.Text == "" || MacAddrText3.Text == "")
            {
                MessageBox.Show(this.FindResource("MacAddrNotAllFill") as string);
            }
            else
            {
                WifiSearch.Mac1 = MacAddrText1.Text;
                WifiSearch.Mac2 = MacAddrText2.Text;
                WifiSearch.Mac3 = MacAddrText3.Text;
            }
            // Runs after the warning too, so the user must reopen the dialog to retry.
            Close();
        }
    }
}
