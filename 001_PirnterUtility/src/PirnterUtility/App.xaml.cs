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
            new MainWindow().Show();
        }
    }
}
