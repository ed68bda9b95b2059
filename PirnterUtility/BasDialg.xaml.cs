using System.Windows;

namespace PirnterUtility
{
    /// <summary>
    /// Shows which storages the printer has. The caller fills the three labels before it opens
    /// the window.
    /// </summary>
    public partial class BasDialg : Window
    {
        public BasDialg()
        {
            InitializeComponent();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
