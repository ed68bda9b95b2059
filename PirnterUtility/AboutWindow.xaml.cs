using System.Reflection;
using System.Windows;

namespace PirnterUtility
{
    public partial class AboutWindow : Window
    {
        /// <summary>
        /// The version shown is the one built into this assembly.
        /// </summary>
        public AboutWindow()
        {
            InitializeComponent();
            VersionTxt.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
