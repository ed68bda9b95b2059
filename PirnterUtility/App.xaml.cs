using System.Globalization;
using System.Threading;
using System.Windows;

namespace PirnterUtility
{
    /// <summary>
    /// The main window has no XAML, so it is created here instead of through StartupUri. The
    /// English dictionary merged in App.xaml answers lookups made through Application.Current,
    /// such as HexStringError in ConvertTool.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The length boxes take a dot as decimal mark, so numbers are read and shown with a
            // dot whatever the system's culture uses.
            CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            culture.NumberFormat = CultureInfo.InvariantCulture.NumberFormat;
            CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = culture;
            new MainWindow().Show();
        }
    }
}
