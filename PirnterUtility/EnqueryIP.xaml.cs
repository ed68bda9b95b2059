using System.Windows;

namespace PirnterUtility
{
    public partial class EnqueryIP : Window
    {
        /// <summary>
        /// Display-only window with read-only IP, mask and gateway boxes. This file does not fill
        /// them.
        /// </summary>
        public EnqueryIP()
        {
            InitializeComponent();
        }
    }
}
