/*
 * Window that only loads its XAML layout and has no further logic.
 */
using System.Windows;

namespace PirnterUtility
{
    public partial class EnquiryBTMAC : Window
    {
        public EnquiryBTMAC()
        {
            InitializeComponent();
        }
    }
}
