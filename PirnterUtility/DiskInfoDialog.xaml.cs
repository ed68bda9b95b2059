using System.Windows;

namespace PirnterUtility
{
    /// <summary>
    /// Shows the chosen disk with its physical and available size. The caller fills the three
    /// labels before it opens the window.
    /// </summary>
    public partial class DiskInfoDialog : Window
    {
        public DiskInfoDialog()
        {
            InitializeComponent();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
