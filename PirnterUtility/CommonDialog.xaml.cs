using System.Windows;

namespace PirnterUtility
{
    /// <summary>
    /// A one-message dialog. The caller sets DialogLabel before it opens the window. Being in
    /// this namespace, it is the CommonDialog that MainWindow finds before Microsoft.Win32's.
    /// </summary>
    public partial class CommonDialog : Window
    {
        public CommonDialog()
        {
            InitializeComponent();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
