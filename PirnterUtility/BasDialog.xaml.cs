using System.Windows;

namespace PirnterUtility
{
    /// <summary>
    /// Shows which storages the printer has. The caller fills the three labels before it opens
    /// the window.
    /// </summary>
    public partial class BasDialog : Window
    {
        public BasDialog()
        {
            InitializeComponent();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
