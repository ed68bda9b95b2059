/*
 * Declares private delegate types inside the MainWindow partial class, one signature per kind of
 * UI callback: a device code, an enable flag, a combo box with an index, an error code, a message
 * string, or a text box with text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PirnterUtility.ViewModels;
using GalaSoft.MvvmLight.Threading;
using PirnterUtility.Tool;

using System.Net.Sockets;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.Windows.Threading;
using System.Resources;
using Microsoft.Win32;

using System.Timers;


namespace PirnterUtility
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        private delegate void getOptionDeviceDelegate(int deviceCode);
        private delegate void EnableOrDisableBtnDelegate(Boolean isEnable);
        private delegate void ReceiveComboboxUIUpdateDelegate(ComboBox comboboxName, int index);
        private delegate void showPrinterStatusDelegate(int err);
        private delegate void MessageBoxUIUpdateDelegate(string msg);
        private delegate void ReceiveMessageUIUpdateDelegate(TextBox txtName, string msg);
    }
}
