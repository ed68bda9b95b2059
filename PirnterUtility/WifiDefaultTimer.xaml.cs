using System;
using System.Windows;
using System.Windows.Threading;

namespace PirnterUtility
{
    /// <summary>
    /// Counts down, one second a tick, while the printer takes its Wi-Fi defaults, then closes
    /// itself. The count is the same 7 seconds MainWindow waits after a wireless set.
    /// </summary>
    public partial class WifiDefaultTimer : Window
    {
        private int countTimer = 7;
        private DispatcherTimer timer = new DispatcherTimer();

        public WifiDefaultTimer()
        {
            InitializeComponent();
            CountLabel.Content = countTimer;
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += timerTick;
            timer.Start();
        }

        private void timerTick(object sender, EventArgs e)
        {
            countTimer--;
            CountLabel.Content = countTimer;
            if (countTimer <= 0)
            {
                Close();
            }
        }

        // The timer also stops when the window is closed before the count ends.
        protected override void OnClosed(EventArgs e)
        {
            timer.Stop();
            base.OnClosed(e);
        }
    }
}
