// Stands in for the IP address box of the Link.WPF.Toolkit control library, which is not served.
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace Link.WPF.Toolkit
{
    /// <summary>
    /// A text box holding an IPv4 address as "a.b.c.d". It derives from TextBox because
    /// MainWindow casts it to TextBox when it looks for empty boxes.
    /// </summary>
    public class IPAddrBox : TextBox
    {
        public IPAddrBox()
        {
            MaxLength = 15;
        }

        /// <summary>
        /// A keystroke is kept only while the text stays up to four dot-separated parts of at most
        /// three digits, for example "192.168.1" on the way to "192.168.1.10".
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text.Substring(0, SelectionStart) + e.Text + Text.Substring(SelectionStart + SelectionLength);
            e.Handled = !Regex.IsMatch(text, @"^\d{0,3}(\.\d{0,3}){0,3}$");
            base.OnPreviewTextInput(e);
        }
    }
}
