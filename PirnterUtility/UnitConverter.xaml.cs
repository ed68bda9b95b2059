using PirnterUtility.Tool;
using System.Windows;
using System.Windows.Controls;

namespace PirnterUtility
{
    public partial class UnitConverter : Window
    {
        public UnitConverter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the value in dot, mm, cm and inch at the chosen DPI. For example, 25.4 mm at
        /// 203 DPI gives 203 dots, 2.54 cm and 1.000 inch. Text that is not a number shows the
        /// format message and converts nothing.
        /// </summary>
        private void ConvertBtn_Click(object sender, RoutedEventArgs e)
        {
            double value;
            if (!double.TryParse(ValueTxt.Text, out value))
            {
                MessageBox.Show(this.FindResource("ErrorFormat") as string);
                return;
            }
            string unit = (UnitCom.SelectedItem as ComboBoxItem).Content as string;

            // UnitChange converts at PrinterDPI, which holds the connected printer's DPI read from
            // PI (0 until then; the main window reads PI while it is 0). The chosen DPI is used
            // for this conversion only, and the printer's value is put back.
            int printerDPI = UnitChange.PrinterDPI;
            UnitChange.PrinterDPI = int.Parse((DPICom.SelectedItem as ComboBoxItem).Content as string);
            DotTxt.Text = UnitChange.OtherstoPixel(value, unit);
            MmTxt.Text = UnitChange.OtherstoMin(value, unit);
            CmTxt.Text = UnitChange.OtherstoCm(value, unit);
            InchTxt.Text = UnitChange.OtherstoInch(value, unit);
            UnitChange.PrinterDPI = printerDPI;
        }
    }
}
