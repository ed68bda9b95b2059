using System.Windows;

namespace FWTool
{
    /// <summary>
    /// Tells that the file is not for the printer: MainWindow fills in both model names.
    /// </summary>
    public partial class Dialog : Window
    {
        public Dialog()
        {
            InitializeComponent();
        }

        private void OKDialogBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
