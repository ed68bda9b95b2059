/*
 * Sends printer commands over USB, or over a socket to an Ethernet or WiFi address, and waits for
 * a reply when the command expects one. The reply bytes go to the handler picked by the dataType
 * string, such as the column setters or the result dialogs. Both senders work through shared state
 * on the transport objects: they set flags like receiveTimes and isCMDPass before a send, then
 * spin on isSettingOK, isTimeout, isReceiveData or mReceiveData until one of them changes.
 * EnableOrDisableBtn re-enables the buttons when an exchange ends, and after a WiFi device setting
 * a one-second timer re-enables them once timeoutSetting ticks have passed. Bitmasks from the
 * printer set the status text and the option-device buttons, and a window hook rebuilds the device
 * list whenever a device change message arrives.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Resources;
using System.IO;
using System.IO.Ports;
using Microsoft.Win32;

using PirnterUtility.Tool;
using PirnterUtility.Struct.GenericSettings;
using System.Net.Sockets;
using System.Timers;
using System.Windows.Interop;
using PirnterUtility.model;

namespace PirnterUtility
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {

        //********USB Slect Test********
        private void USBConnectAndSendCmd(String dataType, String sizeCmd, String dataCmd,bool isSetWifi)
        {

            // Runs the whole USB exchange on the caller's thread. It opens the device at USBpath,
            // picks a branch by dataType, sends, and then polls the USBConnect fields in a loop
            // with no sleep until that branch's exit condition holds. Exact names are tested
            // first. The ReceiveStr and APTest families are matched with Contains, and any other
            // dataType falls through to the read branch at the end.
            if (USBpath != null)
            {
                // Only a return of 1 counts as connected. Any other value goes to the else branch,
                // which marks the exchange finished, re-enables the buttons and closes the handle.
                if (USBConnect.ConnectUSBDevice(USBpath) == 1)
                {
                    byte[] bufferMsg;

                    // The four Set branches build a packet from the form columns and send it as a
                    // Set command with localized success and failure texts.
                    if (dataType == "SetGN")
                    {
                        // The "U" argument tells the packet builder that the target is USB. The
                        // socket path passes its channel letter, E or W, in the same place.
                        bufferMsg = ConvertGNColumntoArray("U");
                        isUSBFinishReceiveData = USBConnect.USBSendCMD("Set", bufferMsg, null, this.FindResource("SettingComplete") as String, this.FindResource("SetFail") as String,isSetWifi);
                        // isUSBFinishReceiveData is assigned once from the send result and is not
                        // reassigned inside this loop. The loop therefore ends only when
                        // USBConnect.isSettingOK turns true, and then the buttons come back. When
                        // the send returns true, the loop is skipped and the buttons are left as
                        // they are.
                        while (!isUSBFinishReceiveData)
                        {
                            if (USBConnect.isSettingOK)
                            {
                                EnableOrDisableBtn(true);
                                break;
                            }
                        }
                    }
                    else if (dataType == "SetSensor")
                    {
                        // Same send-and-wait pattern as the general settings above, with the
                        // sensor columns as the payload.
                        bufferMsg = ConvertSensorColumntoArray("U");
                        isUSBFinishReceiveData = USBConnect.USBSendCMD("Set", bufferMsg, null, this.FindResource("SettingComplete") as String, this.FindResource("SetFail") as String,isSetWifi);
                        while (!isUSBFinishReceiveData)
                        {
                            if (USBConnect.isSettingOK)
                            {
                                EnableOrDisableBtn(true);
                                break;
                            }
                        }
                    }
                    else if (dataType == "SetSys")
                    {
                        // Same pattern again, with the system columns as the payload.
                        bufferMsg = ConvertSYSColumntoArray("U");
                        isUSBFinishReceiveData = USBConnect.USBSendCMD("Set", bufferMsg, null, this.FindResource("SettingComplete") as String, this.FindResource("SetFail") as String, isSetWifi);
                        while (!isUSBFinishReceiveData)
                        {
                            if(USBConnect.isSettingOK)
                            {
                                EnableOrDisableBtn(true);
                                break;
                            }
                        }

                    }
                    else if (dataType == "SetDevice")
                    {
                        bufferMsg = ConvertDeviceColumntoArray("U");
                        // Uses the GNSettingComplete text instead of SettingComplete. isSetWifi is
                        // passed to the transport and also decides the follow-up below.
                        isUSBFinishReceiveData = USBConnect.USBSendCMD("Set", bufferMsg, null, this.FindResource("GNSettingComplete") as String, this.FindResource("SetFail") as String,isSetWifi);
                        while (!isUSBFinishReceiveData)
                        {
                            // When WiFi is being set, the buttons stay disabled and a dialog opens
                            // while the timer runs, and timerTick re-enables them after
                            // timeoutSetting seconds. Without WiFi the buttons come back at once.
                            // Both cases wait on isSettingOK, so the loop keeps spinning until it
                            // turns true.
                            if (USBConnect.isSettingOK&&isSetWifi)
                            {
                                startTimer();
                                EnableOrDisableBtn(false);
                                AlertDialog mDialog = new AlertDialog();
                                windowInitial(mDialog);
                                break;
                            }
                            else if(USBConnect.isSettingOK&&!isSetWifi)
                            {
                                EnableOrDisableBtn(true);
                                break;
                            }
                        }
                    }
                    else if (dataType == "Default")
                    {
                        // Sets how many replies the transport expects, based on the command text.
                        // Text containing ",U," is flagged with isCMDPass and gets receiveTimes 1
                        // if it contains SET, or 3 if it contains GET; SET is tested first.
                        // DEFAULT or TESTPRINT without ",U," gets 0, and any other text leaves
                        // receiveTimes at its earlier value. Example: text holding ",U," and GET
                        // but not SET gives receiveTimes 3.
                        if (sizeCmd.Contains(",U,"))
                        {
                            USBConnect.isCMDPass = true;
                            if (sizeCmd.Contains("SET"))
                            {
                                USBConnect.receiveTimes = 1;
                            }
                            else if (sizeCmd.Contains("GET"))
                            {
                                USBConnect.receiveTimes = 3;
                            }
                        }
                        else if (sizeCmd.Contains("DEFAULT") || sizeCmd.Contains("TESTPRINT"))
                        {
                            USBConnect.receiveTimes = 0;
                        }
                        bufferMsg = Encoding.Default.GetBytes(sizeCmd);
                        // The return value is ignored, and this branch does not wait for a reply
                        // before the method returns.
                        USBConnect.USBSendCMD("Default", bufferMsg, null, null, null,isSetWifi);
                    }
                    else if (dataType=="File")
                    {
                        // binData is decoded only to look for the same markers as the Default
                        // branch. The raw bytes, not the decoded string, are what get sent.
                        string isd = Encoding.Default.GetString(binData);
                        if (isd.Contains(",U,"))
                        {
                            USBConnect.isCMDPass = true;
                            if (isd.Contains("SET"))
                            {
                                USBConnect.receiveTimes = 1;
                            }
                            else if (isd.Contains("GET"))
                            {
                                USBConnect.receiveTimes = 3;
                            }
                        }
                        else if (isd.Contains("DEFAULT") || isd.Contains("TESTPRINT"))
                        {
                            USBConnect.receiveTimes = 0;
                        }
                        USBConnect.USBSendCMD("Default", binData, null, null, null,isSetWifi);
                    }
                    else if (dataType.Contains("ReceiveStr"))
                    {
                        // Every ReceiveStr variant is sent with the ReceiveString mode. The
                        // variants (ReceiveString, ReceiveStrAuto, ReceiveStrMS, ReceiveStrFormat,
                        // ReceiveStrDInfo, ReceiveStrBTName) are told apart only once the reply
                        // arrives.
                        bufferMsg = Encoding.Default.GetBytes(sizeCmd);
                        isUSBFinishReceiveData = USBConnect.USBSendCMD("ReceiveString", bufferMsg, null, this.FindResource("GNSettingComplete") as String, this.FindResource("SetFail") as String, isSetWifi);
                        // Waits until either the transport reports a timeout or a reply appears in
                        // mReceiveData. The timeout messages go through Dispatcher.Invoke so they
                        // can be shown from a non-UI thread.
                        while (!isUSBFinishReceiveData)
                        {
                            if (USBConnect.isTimeout)
                            {
                                Dispatcher.Invoke(DispatcherPriority.Background, new MessageBoxUIUpdateDelegate(MessageBoxUIUpdate), this.FindResource("TransferTimeout") as String);
                                Dispatcher.Invoke(DispatcherPriority.Background, new EnableOrDisableBtnDelegate(EnableOrDisableBtn), true);
                                break;
                            }
                            else
                            {
                                // The first non-null mReceiveData ends the wait after at most one
                                // handler runs. ReceiveStrMS and any unlisted suffix break without
                                // using the bytes.
                                if (USBConnect.mReceiveData != null)
                                {
                                    if (dataType.Equals("ReceiveString"))
                                    {
                                        setEnquiryBTMacWindow(USBConnect.mReceiveData);

                                    }
                                    else if(dataType.Equals("ReceiveStrAuto"))
                                    {
                                        // The auto-query handler receives the reply as text
                                        // decoded with Encoding.Default, not as raw bytes.
                                        queryBASResult(Encoding.Default.GetString(USBConnect.mReceiveData));
                                    }
                                    else if (dataType.Equals("ReceiveStrMS"))
                                    {
                                    }
                                    else if(dataType.Equals("ReceiveStrFormat"))
                                    {
                                        // Any reply that contains OK anywhere counts as success
                                        // for the format result.
                                        if(Encoding.Default.GetString(USBConnect.mReceiveData).Contains("OK"))
                                        {
                                            formatResult(true);
                                        }
                                        else
                                        {
                                            formatResult(false);
                                        }
                                    }
                                    else if(dataType.Equals("ReceiveStrDInfo"))
                                    {
                                        // The disk information reply is decoded to a string before
                                        // it is handed to setDiskInfo.
                                        String test = Encoding.Default.GetString(USBConnect.mReceiveData);
                                        setDiskInfo(test);
                                    }
                                    else if(dataType.Equals("ReceiveStrBTName"))
                                    {
                                        // The Bluetooth name comparison receives the raw reply
                                        // bytes.
                                        BTNameCompare(USBConnect.mReceiveData);
                                    }
                                    break;
                                }
                            }

                        }

                    }
                    else if (dataType.Contains("APTest"))
                    {
                        // Sent with the APTest mode. The reply is judged by a single character
                        // below.
                        bufferMsg = Encoding.Default.GetBytes(sizeCmd);
                        isUSBFinishReceiveData = USBConnect.USBSendCMD("APTest", bufferMsg, null, this.FindResource("GNSettingComplete") as String, this.FindResource("SetFail") as String, isSetWifi);
                        while (!isUSBFinishReceiveData)
                        {
                            if (USBConnect.isTimeout)
                            {
                                Dispatcher.Invoke(DispatcherPriority.Background, new MessageBoxUIUpdateDelegate(MessageBoxUIUpdate), this.FindResource("TransferTimeout") as String);
                                Dispatcher.Invoke(DispatcherPriority.Background, new EnableOrDisableBtnDelegate(EnableOrDisableBtn), true);
                                break;
                            }
                            else
                            {
                                if (USBConnect.mReceiveData != null)
                                {
                                    // Reads the tenth character (index 9) of the decoded reply:
                                    // "1" shows SearchOK and anything else shows SearchFail. A
                                    // reply shorter than ten characters makes Substring throw
                                    // ArgumentOutOfRangeException.
                                    if(Encoding.Default.GetString(USBConnect.mReceiveData).Substring(9,1)=="1")
                                    {
                                        MessageBox.Show(this.FindResource("SearchOK") as String);
                                    }else
                                    {
                                        MessageBox.Show(this.FindResource("SearchFail") as String);
                                        
                                    }

                                
                                    break;
                                }
                            }

                        }

                    }
                    else
                    {
                        bufferMsg = Encoding.Default.GetBytes(sizeCmd);
                        // Read branch for PI, GN, SENSOR, DV, SYS and IP. dataCmd goes to the
                        // transport alongside the size command, and the send's return value is not
                        // used.
                        USBConnect.USBSendCMD("Size", bufferMsg, dataCmd, null, null,isSetWifi);
                        // The finish flag is copied once from isReceiveData before the loop and is
                        // not refreshed inside it, so the loop ends through the timeout break or
                        // the data break.
                        isUSBFinishReceiveData = USBConnect.isReceiveData;
                        while (!isUSBFinishReceiveData)
                        {
                            if (USBConnect.isTimeout)
                            {
                                Dispatcher.Invoke(DispatcherPriority.Background, new MessageBoxUIUpdateDelegate(MessageBoxUIUpdate), this.FindResource("TransferTimeout") as String);
                                Dispatcher.Invoke(DispatcherPriority.Background, new EnableOrDisableBtnDelegate(EnableOrDisableBtn), true);
                                break;
                            }
                            else
                            {
                                if (USBConnect.mReceiveData != null)
                                {
                                    // Writes the decoded reply to the console for tracing before
                                    // it is dispatched.
                                    Console.WriteLine("result:" + Encoding.Default.GetString(USBConnect.mReceiveData));
                                    if (dataType == "PI")
                                    {
                                        // USB replies are parsed from offset 0, while the socket
                                        // path passes Offset.Index to the same setters.
                                        SetPIColumnData(USBConnect.mReceiveData, 0);
                                    }
                                    else if (dataType == "GN")
                                    {
                                        SetGNColumnData(USBConnect.mReceiveData, 0);
                                    }
                                    else if (dataType == "SENSOR")
                                    {
                                        SetSensorColumnData(USBConnect.mReceiveData, 0);
                                    }
                                    else if (dataType == "DV")
                                    {
                                        // DV replies are routed by the deviceSetAndRead field. A
                                        // value other than the four listed leaves the reply unused
                                        // but still ends the wait.
                                        if (deviceSetAndRead == "rs232")
                                        {
                                            SetRS232ColumnData(USBConnect.mReceiveData);
                                        }
                                        else if (deviceSetAndRead == "ethernet")
                                        {
                                            SetEthernetColumnData(USBConnect.mReceiveData);
                                        }
                                        else if (deviceSetAndRead == "wifi")
                                        {
                                            SetWifiColumnData(USBConnect.mReceiveData);
                                        }
                                        else if (deviceSetAndRead == "bluetooth")
                                        {
                                            SetBluetoothColumnData(USBConnect.mReceiveData);
                                        }
                                    }
                                    else if (dataType == "SYS")
                                    {
                                        // SYS and IP replies go to their handlers as raw bytes,
                                        // with no offset argument.
                                        setSysColumn(USBConnect.mReceiveData);
                                        
                                    }
                                    else if (dataType == "IP")
                                    {
                                        setEnquiryIPWindow(USBConnect.mReceiveData);
                                        
                                    }
                                    break;
                                }
                            }

                        }
                    }

                }
                else
                {
                    // Marks the exchange as finished in the shared flag even though nothing was
                    // sent. The handle is closed after the message box is dismissed.
                    isUSBFinishReceiveData = true;
                    EnableOrDisableBtn(true);
                    MessageBox.Show(this.FindResource("NotSettingUSBport") as String);
                    USBConnect.closeHandle();
                }
            }
            else
            {
                // A null USBpath reaches here without setting isUSBFinishReceiveData, unlike the
                // failed-connect branch above.
                EnableOrDisableBtn(true);
                MessageBox.Show(this.FindResource("NotSettingUSBport") as String);
                USBConnect.closeHandle();
            }
        }
        //********Ehternet Slect Test********
        private void SocketConnectAndSendCmd(string channel,string dataType, string sizeCmd, string dataCmd, bool isSetWIFI)
        {

            // isConnectIP stays -1 when the channel is neither E nor W or no address is set, so
            // only the "not set" box is shown.
            int isConnectIP = -1;
            // Picks the address from the channel letter. E uses EthernetIP with EthernetPort
            // parsed by Int32.Parse, which throws FormatException on non-numeric text. W uses
            // WIFIIPAddress with WifiPortNo. Both missing-address cases show the same
            // NotSettingEthernet message.
            if (channel == "E")
            {
                if (EthernetIP != null && EthernetPort != null)
                {
                    isConnectIP = SocketConnect.SocketConnectStatus(EthernetIP, Int32.Parse(EthernetPort));
                }
                else
                {
                    MessageBox.Show(this.FindResource("NotSettingEthernet") as String);
                }
            }
            else if (channel == "W")
            {
                if (WIFIIPAddress != null)
                {
                    isConnectIP = SocketConnect.SocketConnectStatus(WIFIIPAddress, WifiPortNo);
                    Console.WriteLine("wifi connect:"+isConnectIP);
                }
                else
                {
                    MessageBox.Show(this.FindResource("NotSettingEthernet") as String);
                }
            }


            // Results of SocketConnectStatus: 2 shows a timeout message, 0 shows a failure, and
            // only 1 goes on to send. A value of -1, or any other value, does nothing more.
            switch (isConnectIP)
            {
                case 2:
                    MessageBox.Show(this.FindResource("ConnectTimeout") as String);
                    break;
                case 0:
                    MessageBox.Show(this.FindResource("ConnectEhternetFail") as String);
                    break;
                case 1:
                    byte[] bufferMsg;


                    if (dataType == "SetGN")
                    {
                        // channel (E or W) goes into the packet builder in the place where the USB
                        // path passes U.
                        bufferMsg = ConvertGNColumntoArray(channel);
                        SocketConnect.SocketSendCmd("Set", bufferMsg, null, this.FindResource("SettingComplete") as String, this.FindResource("SetFail") as String);
                        // Each set command is followed by a fixed pause instead of a wait on a
                        // reply flag: 1000 ms for general settings, 500 ms for sensor and system
                        // settings.
                        Thread.Sleep(1000);
                    }
                    else if (dataType == "SetSensor")
                    {
                        bufferMsg = ConvertSensorColumntoArray(channel);
                        SocketConnect.SocketSendCmd("Set", bufferMsg, null, this.FindResource("SettingComplete") as String, this.FindResource("SetFail") as String);
                        Thread.Sleep(500);
                    }
                    else if (dataType == "SetSys")
                    {
                        bufferMsg = ConvertSYSColumntoArray(channel);
                        SocketConnect.SocketSendCmd("Set", bufferMsg, null, this.FindResource("SettingComplete") as String, this.FindResource("SetFail") as String);
                        Thread.Sleep(500);
                    }
                    else if (dataType == "SetDevice")
                    {
                        bufferMsg = ConvertDeviceColumntoArray(channel);
                        // SocketSendCmd's result is kept here only to decide whether to wait for
                        // isSettingOK below.
                        bool isSetSuccess=SocketConnect.SocketSendCmd("Set", bufferMsg, null, this.FindResource("GNSettingComplete") as String, this.FindResource("SetFail") as String);
                        // Pauses 4500 ms when WiFi is being set and 1000 ms otherwise, before the
                        // flag check.
                        if (isSetWIFI)
                        {
                            Thread.Sleep(4500);
                        }
                        else
                        {
                            Thread.Sleep(1000);
                        }
                        
                        // Runs only when SocketSendCmd returned false. isSetSuccess is not changed
                        // inside the loop, so it spins until SocketConnect.isSettingOK turns true.
                        // When the send returned true, neither the dialog nor the re-enable
                        // happens.
                        while (!isSetSuccess)
                        {
                            if (SocketConnect.isSettingOK&&isSetWIFI)
                            {
                                startTimer();
                                EnableOrDisableBtn(false);
                                AlertDialog mDialog = new AlertDialog();
                                windowInitial(mDialog);
                                break;
                            }
                            else if (SocketConnect.isSettingOK && !isSetWIFI)
                            {
                                EnableOrDisableBtn(true);
                                break;
                            }
                        }
                    }
                    else if (dataType == "Default")
                    {
                        bufferMsg = Encoding.Default.GetBytes(sizeCmd);
                        SocketConnect.SocketSendCmd("Default", bufferMsg, null, null, null);
                    }
                    else if (dataType=="File")
                    {
                        // Unlike the USB File branch, binData is sent without setting receiveTimes
                        // or isCMDPass.
                        SocketConnect.SocketSendCmd("Default", binData, null, null, null);
                    }
                    else if(dataType.Contains("ReceiveStr"))
                    {
                        // As on USB, every ReceiveStr variant is sent in ReceiveString mode and is
                        // told apart only when the reply is handled.
                        bufferMsg = Encoding.Default.GetBytes(sizeCmd);
                        SocketConnect.SocketSendCmd("ReceiveString", bufferMsg, null, null, null);
                        // The condition rereads SocketConnect.isReceiveData on each pass, so the
                        // loop also ends, without handling anything, once that flag turns true.
                        // There is no isTimeout check here, unlike the USB loops.
                        while (!SocketConnect.isReceiveData)
                        {
                            if (SocketConnect.mReceiveData != null)
                            {
                                if (dataType.Equals("ReceiveString"))
                                {
                                    setEnquiryBTMacWindow(SocketConnect.mReceiveData);
                                }
                                else if (dataType.Equals("ReceiveStrAuto"))
                                {
                                    queryBASResult(Encoding.Default.GetString(SocketConnect.mReceiveData));
                                }
                                else if (dataType.Equals("ReceiveStrMS"))
                                {
                                    // On the socket path ReceiveStrMS is handled:
                                    // enableMStorageResult gets true when the reply contains OK,
                                    // and false otherwise.
                                    if (Encoding.Default.GetString(SocketConnect.mReceiveData).Contains("OK"))
                                    {
                                        enableMStorageResult(true);
                                    }
                                    else
                                    {
                                        enableMStorageResult(false);
                                    }
                                }
                                else if (dataType.Equals("ReceiveStrFormat"))
                                {
                                    if (Encoding.Default.GetString(SocketConnect.mReceiveData).Contains("OK"))
                                    {
                                        formatResult(true);
                                    }
                                    else
                                    {
                                        formatResult(false);
                                    }
                                }
                                else if(dataType.Equals("ReceiveStrDInfo"))
                                {
                                    String test =Encoding.Default.GetString(SocketConnect.mReceiveData);
                                    setDiskInfo(test);
                                }
                                else if (dataType.Equals("ReceiveStrBTName"))
                                {
                                    BTNameCompare(SocketConnect.mReceiveData);
                                }
                                // The break makes the first non-null reply the only one handled
                                // for this command.
                                break;
                            }
                        }
                    }
                    else if (dataType.Contains("APTest"))
                    {
                        bufferMsg = Encoding.Default.GetBytes(sizeCmd);
                        SocketConnect.SocketSendCmd("APTest", bufferMsg, null, null, null);
                        while (!SocketConnect.isReceiveData)
                        {
                            if (SocketConnect.mReceiveData != null)
                            {
                                // Same tenth-character test as the USB APTest branch, so a reply
                                // shorter than ten characters throws here too.
                                if(Encoding.Default.GetString(SocketConnect.mReceiveData).Substring(9,1)=="1")
                                {
                                    MessageBox.Show(this.FindResource("SearchOK") as String);
                                }
                                else
                                {
                                    MessageBox.Show(this.FindResource("SearchFail") as String);
                                }                           
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Read branch for the remaining dataType values. dataCmd travels with the
                        // size command.
                        bufferMsg = Encoding.Default.GetBytes(sizeCmd);
                        SocketConnect.SocketSendCmd("Size", bufferMsg, dataCmd, null, null);
                            while (!SocketConnect.isReceiveData)
                            {
                                if (SocketConnect.mReceiveData != null)
                                {
                                    Console.WriteLine("result:" + Encoding.Default.GetString(SocketConnect.mReceiveData));
                                    if (dataType == "PI")
                                    {
                                        // Socket replies are parsed from (int)Offset.Index, where
                                        // the USB path uses 0.
                                        SetPIColumnData(SocketConnect.mReceiveData, (int)Offset.Index);
                                    }
                                    else if (dataType == "GN")
                                    {
                                        SetGNColumnData(SocketConnect.mReceiveData, (int)Offset.Index);
                                    }
                                    else if (dataType == "SENSOR")
                                    {
                                        SetSensorColumnData(SocketConnect.mReceiveData, (int)Offset.Index);
                                    }
                                    else if (dataType == "DV")
                                    {
                                        if (deviceSetAndRead == "rs232")
                                        {
                                            SetRS232ColumnData(SocketConnect.mReceiveData);
                                        }
                                        else if (deviceSetAndRead == "ethernet")
                                        {
                                            SetEthernetColumnData(SocketConnect.mReceiveData);
                                        }
                                        else if (deviceSetAndRead == "wifi")
                                        {
                                            SetWifiColumnData(SocketConnect.mReceiveData);
                                        }
                                        else if (deviceSetAndRead == "bluetooth")
                                        {
                                            SetBluetoothColumnData(SocketConnect.mReceiveData);
                                        }
                                    }
                                    else if (dataType == "SYS")
                                    {
                                        setSysColumn(SocketConnect.mReceiveData);
                                    }
                                else if (dataType == "IP")
                                {
                                    setEnquiryIPWindow(SocketConnect.mReceiveData);
                                }
                                // The wait ends once any reply arrives, even for a dataType that
                                // matched none of the handlers above.
                                break;
                            }
                        }
                    }

                    // Checked after whichever branch ran. connectStatus is read again here rather
                    // than reusing isConnectIP, and a 0 or 2 shows the matching message.
                    if (SocketConnect.connectStatus == 0)
                    {
                        MessageBox.Show(this.FindResource("ConnectEhternetFail") as String);
                    }
                    else if (SocketConnect.connectStatus == 2)
                    {
                        MessageBox.Show(this.FindResource("ConnectTimeout") as String);
                    }
                    // Every path that connected ends here, so the socket is disconnected after
                    // each command. The 0 and 2 connect outcomes above never reach this call.
                    SocketConnect.disconnect();
                    break;
            }

        }

        /// <summary>
        /// Counts whole seconds on a System.Timers.Timer so that timerTick can re-enable the
        /// buttons once timeoutSetting is reached. It is started after a WiFi device setting.
        /// timerCount restarts at 0 on every call, but countTimer is not reset here.
        /// </summary>
        public void startTimer()
        {
            // A fresh timer is created on every call, after a timer still running from an earlier
            // call is stopped.
            stopTimer();
            timer = new System.Timers.Timer();
            timerCount = 0;
            timer.Interval = 1000; //count timer 1000-> 1s count once
            // timerTick takes EventArgs. ElapsedEventArgs derives from EventArgs, so the method
            // group converts to ElapsedEventHandler.
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timerTick);
            timer.Start();

        }
        /// <summary>
        /// Runs on a thread-pool thread because no SynchronizingObject is set on the timer, which
        /// is why the button update goes through Dispatcher.BeginInvoke. Example: with
        /// timeoutSetting 30, the thirtieth tick, about 30 s after startTimer, stops the timer and
        /// re-enables the buttons.
        /// </summary>
        private void timerTick(object sender, EventArgs e)
        {
            timerCount++;
            // countTimer moves down by one on each tick while timerCount moves up, so they change
            // in step.
            countTimer--;
            Console.WriteLine("timer:" +timerCount);
            if (timerCount >= timeoutSetting)
            {
                stopTimer();
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                   EnableOrDisableBtn(true);
                }));
            }
        }

        /// <summary>
        /// Stops and disposes the current timer but keeps the reference, so a later call disposes
        /// the same object again. Before the first startTimer, timer is null and nothing happens.
        /// </summary>
        private void stopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
        }


        private void ReceiveMessageUIUpdate(System.Windows.Controls.TextBox txtName, String msg)
        {
            txtName.Text = msg;
        }

        private void ReceiveComboboxUIUpdate(System.Windows.Controls.ComboBox comboboxName, int index)
        {
            comboboxName.SelectedIndex = index;
        }

        /// <summary>
        /// Used as the target of MessageBoxUIUpdateDelegate in the USB timeout branches, so the box
        /// is raised through the window's Dispatcher.
        /// </summary>
        private void MessageBoxUIUpdate(String msg)
        {
            MessageBox.Show(msg);
        }

        /// <summary>
        /// Switches the shared command buttons together. WriteGNBtn is enabled only after general
        /// settings have been read (isReadGNData), while disabling it always applies. The WiFi,
        /// Bluetooth and Ethernet buttons change only when their loaded flag is set; otherwise they
        /// keep the state setOptionDeviceBtnEnabled last gave them.
        /// </summary>
        private void EnableOrDisableBtn(bool isEnable)
        {
            UpdatePIBtn.IsEnabled = isEnable;
            ReadGNBtn.IsEnabled = isEnable;
            UpdatePI_W.IsEnabled = isEnable;
            UpdatePI_B.IsEnabled = isEnable;
            UpdatePI_E.IsEnabled = isEnable;
            if (isReadGNData)
            {
                WriteGNBtn.IsEnabled = isEnable;
            }
            else
            {
                WriteGNBtn.IsEnabled = false;
            }
            ReadSysBtn.IsEnabled = isEnable;
            SetSysBtn.IsEnabled = isEnable;
            ReadSensorBtn.IsEnabled =isEnable;
            SetSensorBtn.IsEnabled = isEnable;
            if (isWIFILoaded)
            {
                LoadWIFIBtn.IsEnabled = isEnable;
            } 
            if (isBTLoaded)
            {
                QueryBTMacBtn.IsEnabled = isEnable;
                LoadBlueBtn.IsEnabled = isEnable;
            }
            if (isEthernetLoaded)
            {
                SearchDHCPIPBtn.IsEnabled = isEnable;
                ReadNetBtn.IsEnabled = isEnable;
            }
            ReadRS232Btn.IsEnabled = isEnable;
            
            
        }

        /// <summary>
        /// Shows one status message for the error bitmask by testing flags in a fixed priority
        /// order and stopping at the first set bit. Example: with both the head-open and the
        /// label-out bits set, only the EVENT_HEADOPEN text appears.
        /// </summary>
        public void showPrinterStatus(int error)
        {
            if ((error & Config.EVENT_HEADOPEN) != 0x00)
            {
               
                PirnterStatusTxt.Text = this.FindResource("EVENT_HEADOPEN") as String;
            }
            else if ((error & Config.EVENT_LABELERROR) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_LABELERROR") as String;
            }
            else if ((error & Config.EVENT_LABELOUT) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_LABELOUT") as String;
            }
            else if ((error & Config.EVENT_RIBBONERROR) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_RIBBONERROR") as String;
            }
            else if ((error & Config.EVENT_RIBBONOUT) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_RIBBONOUT") as String;
            }
            else if ((error & Config.EVENT_GAPOUT) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_GAPOUT") as String;
            }
            else if ((error & Config.EVENT_BATLOW) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_BATLOW") as String;
            }
            else if ((error & Config.EVENT_POWERERROR) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_POWERERROR") as String;
            }
            else if ((error & Config.EVENT_MEM_NOCAPACITY) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_MEM_NOCAPACITY") as String;
            }
            else if ((error & Config.EVENT_SDLOCK) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_SDLOCK") as String;
            }
            else if ((error & Config.EVENT_CUTTERJAM) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_CUTTERJAM") as String;
            }
            else if ((error & Config.EVENT_SDNO) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_SDNO") as String;
            }
            else if ((error & Config.EVENT_NOPEELER) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_NOPEELER") as String;
            }
            else if ((error & Config.EVENT_NOCUTTER) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_NOCUTTER") as String;
            }
            else if ((error & Config.EVENT_NOTPH) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_NOTPH") as String;
            }
            else if ((error & Config.EVENT_DEMAND) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_DEMAND") as String;
            }
            else if ((error & Config.EVENT_PAUSE) != 0x00)
            {
                PirnterStatusTxt.Text = this.FindResource("EVENT_PAUSE") as String;
            }
            else if ((error & Config.EVENT_NONE) == 0x00)
            {
                // Reached only when none of the flags above is set, and the text changes only when
                // error shares no bit with Config.EVENT_NONE. Otherwise the text keeps its
                // previous value.
                PirnterStatusTxt.Text = this.FindResource("EVENT_NONE") as String;
            }
        }

        /// <summary>
        /// Reads three independent bits from deviceCode for Bluetooth, WiFi and Ethernet. Each bit
        /// chooses a green or grey circle and a ready or NotReady label, and the three results then
        /// drive the option buttons. Example: a code with only the WiFi bit set shows WiFi green
        /// and the other two grey.
        /// </summary>
        public void getOptionDevice(int deviceCode)
        {
            bool isBluetoothEnable = false;
            bool isWifiEnabled = false;
            bool isEthernetEnabled = false;

            if ((deviceCode & Config.SET_OPTION_DEVICE_BT) != 0x00)
            {
                // Every call creates a new BitmapImage from a relative image path rather than
                // reusing an earlier one.
                BlueDeviceImg.Source = new BitmapImage(new Uri("Images/green_circle.png", UriKind.Relative));
                BluetoothStatusLabel.Content = this.FindResource("EVENT_NONE") as String;
                isBluetoothEnable = true;
            }
            else
            {
                BlueDeviceImg.Source = new BitmapImage(new Uri("Images/grey_circle.png", UriKind.Relative));
                BluetoothStatusLabel.Content = this.FindResource("NotReady") as String;
                isBluetoothEnable = false;
            }

            if ((deviceCode & Config.SET_OPTION_DEVICE_WIFI) != 0x00)
            {
                WifiDeviceImg.Source = new BitmapImage(new Uri("Images/green_circle.png", UriKind.Relative));
                WifiStatusLabel.Content = this.FindResource("EVENT_NONE") as String;
                isWifiEnabled = true;
            }
            else
            {
                WifiDeviceImg.Source = new BitmapImage(new Uri("Images/grey_circle.png", UriKind.Relative));
                WifiStatusLabel.Content = this.FindResource("NotReady") as String;
                isWifiEnabled = false;
            }

            if ((deviceCode & Config.SET_OPTION_DEVICE_ETH) != 0x00)
            {
                EtherDeviceImg.Source = new BitmapImage(new Uri("Images/green_circle.png", UriKind.Relative));
                EthernetStatusLabel.Content = this.FindResource("EVENT_NONE") as String;
                isEthernetEnabled = true;
            }
            else
            {
                EtherDeviceImg.Source = new BitmapImage(new Uri("Images/grey_circle.png", UriKind.Relative));
                EthernetStatusLabel.Content = this.FindResource("NotReady") as String;
                isEthernetEnabled = false;
            }


            setOptionDeviceBtnEnabled(isBluetoothEnable, isWifiEnabled, isEthernetEnabled);
        }

        /// <summary>
        /// Sets each device group's search, load and query buttons straight from the option bits.
        /// Each write button changes only once that device's page has been loaded, and otherwise
        /// keeps its current state.
        /// </summary>
        private void setOptionDeviceBtnEnabled(bool isBlueEnabled,bool isWifiEnabled,bool isEthernetEnabled)
        {
            //enable bluetooth button
            QueryBTMacBtn.IsEnabled = isBlueEnabled;
            LoadBlueBtn.IsEnabled = isBlueEnabled;
            CompareBTBtn.IsEnabled = isBlueEnabled;
            if (isBTLoaded)
            {
                WriteBlueBtn.IsEnabled = isBlueEnabled;
            }

            //enable wifi button
            SearchAPBtn.IsEnabled = isWifiEnabled;
            LoadWIFIBtn.IsEnabled = isWifiEnabled;
            if (isWIFILoaded)
            {
                WriteWIFIBtn.IsEnabled = isWifiEnabled;
            }
                        

            //enable ether button
            SearchDHCPIPBtn.IsEnabled = isEthernetEnabled;
            DefaultNetSettingBtn.IsEnabled = isEthernetEnabled;
            ReadNetBtn.IsEnabled = isEthernetEnabled;
            if (isEthernetLoaded)
            {
                WriteNetBtn.IsEnabled = isEthernetEnabled;
            }

               
        }






        #region detect USB plugged
        /**
         * Handle USB event for registration.
         */
        private void registerUSBdetect()
        {
            // Looks up the HwndSource for the process main window handle. When the lookup returns
            // null, neither the hook nor the notification is registered.
            HwndSource source = HwndSource.FromHwnd(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            if (source != null)
            {
                IntPtr mHandle = source.Handle;
                // The hook is added before registering for notifications, so WM_DEVICECHANGE
                // messages sent after registration already reach UsbNotificationHandler.
                source.AddHook(UsbNotificationHandler);
                USBDetector.RegisterUsbDeviceNotification(mHandle);
            }
        }

        /**
         * Callback for usb event.
         * 
         * If USB plugged , refresh the device list and make the new usb port focused
         */
        private IntPtr UsbNotificationHandler(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            if (msg == 0x0219) // WM_DEVICECHANGE
            {
                // wparam is not checked, so any device change message, arrival or removal,
                // rebuilds the list for whichever radio button is checked. When neither is
                // checked, nothing changes.
                if (USBRadio.IsChecked == true)
                {
                    // removePort receives the old deviceList before it is cleared, so the view
                    // model drops the previous entries before the list is refilled.
                    viewmodel.removePort(deviceList);
                    deviceList.Clear();
                    getUSBInfoandUpdateView();
                    viewmodel.getDeviceObserve("usb");
                    // Selects the last entry of the refreshed list. With an empty list, Count - 1
                    // is -1, which clears the selection.
                    DeviceSelect.SelectedIndex = viewmodel.Device.Count - 1;
                }
                else if(RS232Radio.IsChecked==true)
                {
                    viewmodel.removePort(deviceList);
                    deviceList.Clear();
                    getSerialPort();
                    viewmodel.getDeviceObserve("rs232");
                    DeviceSelect.SelectedIndex = viewmodel.Device.Count - 1;
                }
            }
            // handled stays false so the message also reaches other hooks and default window
            // processing.
            handled = false;
            return IntPtr.Zero;
        }
        #endregion

    }
}
