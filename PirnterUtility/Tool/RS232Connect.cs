using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Windows;

namespace PirnterUtility.Tool
{
    class RS232Connect
    {
        //one port for the whole program, FWTool keeps it and sets its own settings on it
        public static SerialPort mSerialPort = new SerialPort();
        public static bool isReceiveData = false;
        public static byte[] mReceiveData = null;
        public static bool isTimeout = false;
        public static bool isSettingOK = false;

        /// <summary>
        /// Returns false when the port opened; shows errMsg and returns true when it did not.
        /// </summary>
        public static bool OpenSerialPort(string portName, string errMsg)
        {
            try
            {
                mSerialPort.PortName = portName;
                //settings kept by RS232Initial and ConnectSettings, FWTool has none of them
                if (Application.Current.Properties["BaudRateSetting"] is int)
                    mSerialPort.BaudRate = (int)Application.Current.Properties["BaudRateSetting"];
                if (Application.Current.Properties["DataBitsSetting"] is int)
                    mSerialPort.DataBits = (int)Application.Current.Properties["DataBitsSetting"];
                if (Application.Current.Properties["ParitySetting"] is Parity)
                    mSerialPort.Parity = (Parity)Application.Current.Properties["ParitySetting"];
                if (Application.Current.Properties["StopBitsSetting"] is StopBits)
                    mSerialPort.StopBits = (StopBits)Application.Current.Properties["StopBitsSetting"];
                if (Application.Current.Properties["FlowControlSetting"] is Handshake)
                    mSerialPort.Handshake = (Handshake)Application.Current.Properties["FlowControlSetting"];
                //a printer that does not answer ends the exchange with a TimeoutException
                mSerialPort.ReadTimeout = 3000;
                mSerialPort.Open();
                return false;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                MessageBox.Show(errMsg);
                return true;
            }
        }

        public static void CloseSerialPort()
        {
            if (mSerialPort.IsOpen)
            {
                mSerialPort.Close();
            }
        }

        //reads length bytes, or with length 0 up to the closing \r\n
        private static byte[] ReadReply(int length)
        {
            List<byte> reply = new List<byte>();
            while (length > 0 ? reply.Count < length : reply.Count < 2 || reply[reply.Count - 2] != 13 || reply[reply.Count - 1] != 10)
            {
                reply.Add((byte)mSerialPort.ReadByte());
            }
            return reply.ToArray();
        }

        /// <summary>
        /// Runs the whole exchange on the calling thread. The reply is kept as received (FB: + data + \r\n for
        /// "Size", read from Offset.Index). Returns isReceiveData: true when the exchange ended without data.
        /// </summary>
        public static bool SerialPortSendCMD(string cmdType, byte[] data, string dataCmd, string msg, string errMsg, bool isSetWifi)
        {
            isReceiveData = false;
            mReceiveData = null;
            isTimeout = false;
            isSettingOK = false;
            try
            {
                mSerialPort.Write(data, 0, data.Length);
                if (cmdType == "Size")
                {
                    //FB:<n>\r\n, then the data command is answered by FB: + n bytes + \r\n
                    string size = Encoding.Default.GetString(ReadReply(0));
                    int dataLength = Int32.Parse(size.Substring(3, size.Length - 5));
                    System.Console.WriteLine(dataLength);
                    byte[] infoBytes = Encoding.Default.GetBytes(dataCmd);
                    mSerialPort.Write(infoBytes, 0, infoBytes.Length);
                    mReceiveData = ReadReply(dataLength + 5);
                }
                else if (cmdType == "ReceiveString")
                {
                    mReceiveData = ReadReply(0);
                }
                else if (cmdType == "APTest")
                {
                    //the printer answers once it has searched for the access point
                    Thread.Sleep(11500);
                    mReceiveData = ReadReply(0);
                }
                else if (cmdType == "Set")
                {
                    string result = Encoding.Default.GetString(ReadReply(0));
                    System.Console.WriteLine("寫入結果" + result);
                    if (result.Contains("OK") && msg != null)
                    {
                        MessageBox.Show(msg);
                    }
                    else if (result.Contains("1"))
                    {
                        MessageBox.Show(msg);
                    }
                    else if (result.Contains("NG") || result.Contains("0"))
                    {
                        MessageBox.Show(errMsg);
                    }
                    isSettingOK = true;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message + "\r\n");
                isTimeout = ex is TimeoutException;
                isReceiveData = true;
                //a setting that was not answered did not take
                if (cmdType == "Set")
                {
                    MessageBox.Show(errMsg);
                }
            }
            return isReceiveData;
        }
    }
}
