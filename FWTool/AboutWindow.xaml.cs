using System.Reflection;
using System.Windows;

namespace FWTool
{
    /// <summary>
    /// AboutWindow.xaml 的互動邏輯
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            // Shows the executing assembly's version from its attributes, in four parts such as
            // 1.0.0.0.
            VersionText.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void OKDialogBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
