/*
 * Runs one shared TCP link to a printer through static state. connectToPrinter opens the socket
 * with a three-second limit and signals TimeoutObject when the attempt ends. SocketSendCmd then
 * starts a background thread running one ReceiveClass method before it sends, and that thread
 * publishes its result in mReceiveData, isReceiveData, isSettingOK and connectStatus.
 * connectStatus is 1 while connected, 2 after a timeout or a failed send or receive, and 0 once
 * disconnect closes the socket. Each new command replaces ThreadClient and overwrites
 * receiveFunc's fields.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Windows;

namespace PirnterUtility.Tool
{
    class SocketConnect
    {
        public static Socket SocketClient = null;
        /// <summary>
        /// Reset at the start of each connect attempt and set by CallBackMethod when the attempt
        /// completes. As a ManualResetEvent it stays set afterwards, so SocketSendCmd's wait
        /// returns at once after any finished attempt, whether it succeeded or not.
        /// </summary>
        public static readonly ManualResetEvent TimeoutObject = new ManualResetEvent(false);
        public static Thread ThreadClient = null;
        /// <summary>
        /// One shared receiver; its dataCmd, msg and errMsg are overwritten by each command that
        /// uses them.
        /// </summary>
        public static ReceiveClass receiveFunc = new ReceiveClass();
        public class ReceiveClass
        {
            public string dataCmd { get; set; }
            /// <summary>
            /// Payload length parsed by ReceiveSize and used by ReceiveInfo to size its buffer, so
            /// a Size exchange must come before the Data read.
            /// </summary>
            public int dataLength;
            public string msg { get; set; }
            public string errMsg { get; set; }
            /// <summary>
            /// Reads a header of at most 12 bytes, stopping early once a line feed arrives, then
            /// parses the decimal digits between index 3 and the CR LF pair. If the digits 512 sit
            /// at indices 3 to 5 and CR LF at 6 and 7, Substring(3,3) gives 512. It then sends
            /// dataCmd as a Data command, which starts ReceiveInfo on a new thread. A header with
            /// no CR LF pair ends with an index past the array, which lands in the catch.
            /// </summary>
            public void ReceiveSize()
            {
                try
                {
                    byte[] recvDataLength = new byte[12];
                    for (int received = 0, n = 1; n > 0 && received < recvDataLength.Length && !recvDataLength.Contains((byte)10); received += n)
                        n = SocketClient.Receive(recvDataLength, received, recvDataLength.Length - received, SocketFlags.None);
                    for (int i = 0; i <= recvDataLength.Length; i++)
                    {
                        if (recvDataLength[i] == 13 && recvDataLength[i + 1] == 10 && i != 0)
                        {
                            dataLength =  Int32.Parse(Encoding.Default.GetString(recvDataLength).Substring(3,i-3));
                            System.Console.WriteLine(dataLength);
                            break;
                        }
                    }
                    byte[] infoBytes = Encoding.Default.GetBytes(dataCmd);
                    SocketConnect.SocketSendCmd("Data", infoBytes,null,null,null);
                }
                catch (Exception ex)
                {
                    // Any failure marks the reply as finished and the link as lost. disconnect
                    // then closes the socket and sets connectStatus to 0, replacing the 2.
                    System.Console.WriteLine(ex.Message + "\r\n");
                    isReceiveData = true;
                    connectStatus = 2;//connect lose
                    disconnect();
                }
            }
            public void ReceiveInfo()
            {

                try
                {
                    // Reads exactly the announced length plus five bytes unless the peer closes
                    // first. Success shows only as mReceiveData becoming non-null, because
                    // isReceiveData is left false.
                    byte[] recvData = new byte[dataLength + 5];

                    for (int received = 0, n = 1; n > 0 && received < recvData.Length; received += n)
                        n = SocketClient.Receive(recvData, received, recvData.Length - received, SocketFlags.None);

                    System.Console.WriteLine(Encoding.Default.GetString(recvData));
                    mReceiveData = recvData;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message + "\r\n");
                    isReceiveData = true;
                    connectStatus = 2;//connect lose
                    disconnect();
                }
            }
            public void ReceiveString()
            {

                try
                {
                    byte[] recvData = new byte[64];

                    // A single Receive may fill less than the 64 bytes; the unused tail stays zero
                    // and the whole array is stored.
                    SocketClient.Receive(recvData);

                    System.Console.WriteLine(Encoding.Default.GetString(recvData));
                    mReceiveData = recvData;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message + "\r\n");
                    isReceiveData = true;
                    connectStatus = 2;//connect lose
                    disconnect();
                }
            }

            public void ReceiveAPSearchData()
            {
                try
                {
                    byte[] recvData = new byte[64];
                    // The three-second ReceiveTimeout set for APTest applies only to the Receive
                    // after this wait.
                    Thread.Sleep(11500);

                    SocketClient.Receive(recvData);

                    System.Console.WriteLine("ap"+Encoding.Default.GetString(recvData));
                    mReceiveData = recvData;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message + "\r\n");
                    isReceiveData = true;
                    connectStatus = 2;//connect lose
                    disconnect();
                }
            }

            /// <summary>
            /// Reads up to 7 bytes and checks them in order: OK with a non-null msg shows msg;
            /// otherwise any 1 shows msg; otherwise NG or 0 shows errMsg. MessageBox.Show blocks
            /// this thread, so the flags below are set only after the user closes the box.
            /// </summary>
            public void ReceiveSettingResult()
            {
                
                try
                {
                    byte[] recvData = new byte[7];

                    SocketClient.Receive(recvData);
                    string result = Encoding.Default.GetString(recvData);
                    System.Console.WriteLine("寫入結果" + Encoding.Default.GetString(recvData));

                    if (result.Contains("OK") && msg != null)
                    {
                        System.Windows.MessageBox.Show(msg);
                    }
                    else if(result.Contains("1"))
                    {
                        System.Windows.MessageBox.Show(msg);
                    }
                    else if (result.Contains("NG")|| result.Contains("0"))
                    {
                        System.Windows.MessageBox.Show(errMsg);
                    }
                    // Whatever the reply, even one that matches no branch, the exchange counts as
                    // finished and the link as connected.
                    isReceiveData = true;
                    connectStatus = 1;
                    isSettingOK = true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message + "\r\n");
                    isReceiveData = true;
                    connectStatus = 2;//connect lose
                    isSettingOK = true;
                    disconnect();
                }
                
            }
        }

        /// <summary>
        /// Runs whether BeginConnect succeeds or fails, so the event only means the attempt has
        /// ended.
        /// </summary>
        private static void CallBackMethod(IAsyncResult asyncresult)
        {
            TimeoutObject.Set();
        }


        /// <summary>
        /// Returns 1 once connected within 3000 ms and 2 on a timeout. Returns 0 when the address
        /// does not parse or EndConnect throws, as on a refused connection. The local connectStatus
        /// hides the static field; only callers such as SocketConnectStatus store the result.
        /// </summary>
        public static int connectToPrinter(string IP,int port)
        {
            TimeoutObject.Reset();
            int connectStatus = 0;
            try
            {
                IPEndPoint printIP = new IPEndPoint(IPAddress.Parse(IP), port); //try to connect to server side IP HERE 

                SocketClient?.Close();
                SocketClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                IAsyncResult connectResult = SocketClient.BeginConnect(printIP, new AsyncCallback(CallBackMethod), SocketClient);
                if (connectResult.AsyncWaitHandle.WaitOne(3000, true))
                {
                    SocketClient.EndConnect(connectResult);
                    connectStatus = 1;
                }
                else
                {
                    connectStatus = 2;
                    disconnect();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                connectStatus = 0;
            }
            return connectStatus;
        }

        /// <summary>
        /// Reconnects only when the stored status is not 1. After a timeout, disconnect sets the
        /// field to 0, and the returned 2 is then written over it.
        /// </summary>
        public static int SocketConnectStatus(string IP,int port)
        {
            if (connectStatus != 1)
                connectStatus = connectToPrinter(IP, port);
            return connectStatus;
        }

        public static bool isReceiveData = false;
        public static byte[] mReceiveData = null;
        public static int connectStatus = 0;
        public static bool isSettingOK = false;
        /// <summary>
        /// Clears the result flags, waits up to 3000 ms for a finished connect attempt, and
        /// requires connectStatus to be 1. The receiver thread starts before Send so it is already
        /// reading when the reply comes. Every type except Size needs dataCmd null, and an
        /// unmatched combination sends nothing. The return value is isReceiveData at that moment:
        /// true means the connection or the send failed, and false usually means the reply is still
        /// pending.
        /// </summary>
        public static bool SocketSendCmd(string cmdType, byte[] data,string dataCmd,string msg,string errMsg)
        {
            isReceiveData = false;
            mReceiveData = null;
            isSettingOK = false;
            if (TimeoutObject.WaitOne(3000, false) && connectStatus == 1)
            {
                if (cmdType == "Size")
                {
                    //a printer that does not answer ends the exchange after 3 seconds, as over USB and RS232
                    SocketClient.ReceiveTimeout = 3000;
                    receiveFunc.dataCmd = dataCmd;
                    ThreadClient = new Thread(new ThreadStart(receiveFunc.ReceiveSize));
                    ThreadClient.IsBackground = true;
                    ThreadClient.Start();
                    try
                    {
                        SocketClient.Send(data);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.ToString());
                        connectStatus = 2;//connect lose
                        isReceiveData = true;
                    }
                }
                else if (cmdType == "Data"&&dataCmd==null)
                {
                    ThreadClient = new Thread(new ThreadStart(receiveFunc.ReceiveInfo));
                    ThreadClient.IsBackground = true;
                    ThreadClient.Start();
                    try
                    {
                        SocketClient.Send(data);

                    }
                    catch (Exception ex)
                    {
                        connectStatus = 2;//connect lose
                        isReceiveData = true;
                    }
                }
                else if (cmdType == "ReceiveString" && dataCmd == null)
                {
                    ThreadClient = new Thread(new ThreadStart(receiveFunc.ReceiveString));
                    ThreadClient.IsBackground = true;
                    ThreadClient.Start();
                    try
                    {
                        SocketClient.Send(data);

                    }
                    catch (Exception ex)
                    {
                        connectStatus = 2;//connect lose
                        isReceiveData = true;
                    }
                }
                else if (cmdType == "APTest" && dataCmd == null)
                {
                    SocketClient.ReceiveTimeout = 3000;
                    ThreadClient = new Thread(new ThreadStart(receiveFunc.ReceiveAPSearchData));
                    ThreadClient.IsBackground = true;
                    ThreadClient.Start();
                    try
                    {
                        SocketClient.Send(data);

                    }
                    catch (Exception ex)
                    {
                        connectStatus = 2;//connect lose
                        isReceiveData = true;
                    }
                }
                else if (cmdType == "Default" && dataCmd == null)
                {
                    // Default starts no receiver and has no try, so an exception from Send reaches
                    // the caller.
                    SocketClient.Send(data);
                }
                else if (cmdType == "Set" && dataCmd == null)
                {
                    SocketClient.ReceiveTimeout = 3000;
                    receiveFunc.msg = msg;
                    receiveFunc.errMsg = errMsg;
                    ThreadClient = new Thread(new ThreadStart(receiveFunc.ReceiveSettingResult));
                    ThreadClient.IsBackground = true;
                    ThreadClient.Start();
                    try
                    {
                        SocketClient.Send(data);

                    }
                    catch (Exception ex)
                    {
                        connectStatus = 2;//connect lose
                        isReceiveData = true;
                    }
                }
            }
            else
            {
                connectStatus = 2;
                isReceiveData = true;
                disconnect();
            }
            return isReceiveData;
        }
        /// <summary>
        /// Aborts a running receiver thread, closes SocketClient and sets connectStatus to 0, then
        /// sets isReceiveData so anything waiting on a reply stops. SocketClient must not be null,
        /// because only SocketException is caught around Close.
        /// </summary>
        public static void disconnect()
        {
            if (ThreadClient != null)
            {
                if (ThreadClient.IsAlive == true)
                {
                    try
                    {
                        ThreadClient.Abort();
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.ToString());
                    }
                }
            }
            try
            {
                SocketClient.Close();
                connectStatus = 0;
            }
            catch (SocketException se)
            {
                connectStatus = 0;
                System.Console.WriteLine(se.ToString());
                System.Console.WriteLine(se.ErrorCode + "");
            }

            isReceiveData = true;
        }

    }
}
