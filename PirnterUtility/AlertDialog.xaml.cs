using System.Windows;

namespace PirnterUtility
{
    /// <summary>
    /// Shown after wireless settings were written: the printer restarts its wireless module, and
    /// MainWindow keeps its buttons disabled until its timer runs out.
    /// </summary>
    public partial class AlertDialog : Window
    {
        public AlertDialog()
        {
            InitializeComponent();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
