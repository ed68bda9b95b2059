using System.Windows;
using PirnterUtility;

namespace PrinterUtility
{
    public partial class ChkFormat : Window
    {
        /// <summary>
        /// isFormat starts false on every opening, so closing the window without an answer
        /// formats nothing.
        /// </summary>
        public ChkFormat()
        {
            InitializeComponent();
            MainWindow.isFormat = false;
        }

        private void YesBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.isFormat = true;
            Close();
        }

        private void NoBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.isFormat = false;
            Close();
        }
    }
}
