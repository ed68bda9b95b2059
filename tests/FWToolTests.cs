/*
 * Drives the static SocketConnect against a fake printer on the loopback address, and reads a
 * compressed-file header with ConvertTool. Each socket test opens a listener on a free port and
 * starts a task that accepts one connection and runs a scripted exchange. The test then connects
 * with SocketConnectStatus, sends with SocketSendCmd and polls the static isReceiveData and
 * mReceiveData until the exchange ends. Connection state lives in static fields, so each test
 * disconnects and stops its listener in finally.
 */
extern alias fwtool;

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Header = fwtool::FWTool.Header;
using ConvertTool = fwtool::PirnterUtility.Tool.ConvertTool;
using SocketConnect = fwtool::PirnterUtility.Tool.SocketConnect;

namespace PrinterTools.Tests
{
    public class FWToolTests
    {
        // A printer on 127.0.0.1 that runs the given exchange on the first connection.
        static Task<T> Printer<T>(TcpListener listener, Func<NetworkStream, T> exchange)
        {
            return Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    // A read on a silent connection throws after five seconds instead of blocking
                    // the printer task for good.
                    client.ReceiveTimeout = 5000;
                    return exchange(client.GetStream());
                }
            });
        }

        static string ReadLine(NetworkStream stream)
        {
            var line = new StringBuilder();
            int b;
            // Reads byte by byte so that it stops right after "\r\n" and leaves the next command
            // unread. When the stream ends first, it returns what it has, which may lack "\r\n".
            while (!line.ToString().EndsWith("\r\n") && (b = stream.ReadByte()) != -1)
                line.Append((char)b);
            return line.ToString();
        }

        static void WaitForReply()
        {
            // As SocketConnectAndSendCmd waits: until the data came or the exchange ended without it.
            DateTime end = DateTime.Now.AddSeconds(10);
            // Gives up after ten seconds, so a test whose exchange never ends fails on its asserts
            // instead of hanging.
            while (!SocketConnect.isReceiveData && SocketConnect.mReceiveData == null && DateTime.Now < end)
                Thread.Sleep(10);
        }

        static TcpListener Listen()
        {
            // Port 0 lets the system pick a free port, which Port reads back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        static int Port(TcpListener listener)
        {
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void GetPrinterInfoReadsTheSizeThenTheData()
        {
            // A 192-byte payload, zero apart from the text at offsets 0, 16, 32 and 76.
            byte[] info = new byte[192];
            Encoding.ASCII.GetBytes("B:1.02").CopyTo(info, 0);
            Encoding.ASCII.GetBytes("U:2.10").CopyTo(info, 16);
            Encoding.ASCII.GetBytes("VER18.15.15.75,").CopyTo(info, 32);
            Encoding.ASCII.GetBytes("LP-2024").CopyTo(info, 76);
            TcpListener listener = Listen();
            var printer = Printer(listener, stream =>
            {
                string sizeCmd = ReadLine(stream);
                // The size reply is 8 bytes. The printer then reads a second line, so
                // SocketSendCmd sends the data command only after the size reply.
                stream.Write(Encoding.ASCII.GetBytes("FB:192\r\n"), 0, 8);
                string dataCmd = ReadLine(stream);
                // 3 + 192 + 2 = 197 bytes: "FB:", the payload, then CR LF.
                byte[] reply = Encoding.ASCII.GetBytes("FB:").Concat(info).Concat(new byte[] { 13, 10 }).ToArray();
                // The data reply comes in two segments, as a large reply may.
                stream.Write(reply, 0, 50);
                // The pause delivers the first 50 bytes on their own, so the full 192-byte match
                // below shows that reading goes on until the whole payload is in.
                Thread.Sleep(300);
                stream.Write(reply, 50, reply.Length - 50);
                return sizeCmd + dataCmd;
            });
            try
            {
                Assert.Equal(1, SocketConnect.SocketConnectStatus("127.0.0.1", Port(listener)));
                SocketConnect.SocketSendCmd("Size", Encoding.Default.GetBytes("&GET,PI,E,s\r\n"), "&GET,PI,E,d\r\n", null, null);
                WaitForReply();

                // Result waits for the printer task and shows both commands arrived in order.
                Assert.Equal("&GET,PI,E,s\r\n&GET,PI,E,d\r\n", printer.Result);
                // SetPrinterInfo reads the versions and the model name 3 bytes in, after "FB:".
                Assert.Equal(info, SocketConnect.mReceiveData.Skip(3).Take(192).ToArray());
            }
            finally
            {
                SocketConnect.disconnect();
                listener.Stop();
            }
        }

        [Fact]
        public void EthernetUpdateSendsTheWholeFirmwareFile()
        {
            // 300000 bytes with the pattern i*7, which wraps at 256, so a lost or reordered chunk
            // changes the content.
            byte[] binData = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
            TcpListener listener = Listen();
            var printer = Printer(listener, stream =>
            {
                var received = new MemoryStream();
                // CopyTo reads until the client closes, so the printer task ends only at
                // disconnect.
                stream.CopyTo(received);
                return received.ToArray();
            });
            try
            {
                // SocketConnectAndSendCmd("File", ...): send the file, then disconnect.
                Assert.Equal(1, SocketConnect.SocketConnectStatus("127.0.0.1", Port(listener)));
                SocketConnect.SocketSendCmd("ReceiveString", binData, null, null, null);
                // The status is still connected (1) after the whole file is sent.
                Assert.Equal(1, SocketConnect.connectStatus);
                SocketConnect.disconnect();

                Assert.Equal(binData, printer.Result);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void NoPrinterEndsTheExchangeWithoutData()
        {
            TcpListener listener = Listen();
            int port = Port(listener);
            // Stopping the listener once its port is known leaves nothing on that port, so the
            // connect is refused.
            listener.Stop();
            try
            {
                // A refused connect is a failed one (0), not a connected one.
                Assert.Equal(0, SocketConnect.SocketConnectStatus("127.0.0.1", port));
                bool ended = SocketConnect.SocketSendCmd("Size", Encoding.Default.GetBytes("&GET,PI,E,s\r\n"), "&GET,PI,E,d\r\n", null, null);
                WaitForReply();

                // Even without a connection, SocketSendCmd returns true and marks the exchange as
                // ended with no data.
                Assert.True(ended);
                Assert.True(SocketConnect.isReceiveData);
                Assert.Null(SocketConnect.mReceiveData);
                Assert.NotEqual(1, SocketConnect.connectStatus);
            }
            finally
            {
                SocketConnect.disconnect();
            }

            // A printer that takes the query and never answers: the exchange ends all the same.
            listener = Listen();
            var answer = new ManualResetEventSlim();
            // This printer reads the query and then waits up to 15 s without replying. The
            // exchange has to end by itself within the ten seconds WaitForReply allows.
            var printer = Printer(listener, stream => { ReadLine(stream); return answer.Wait(15000); });
            try
            {
                Assert.Equal(1, SocketConnect.SocketConnectStatus("127.0.0.1", Port(listener)));
                SocketConnect.SocketSendCmd("Size", Encoding.Default.GetBytes("&GET,PI,E,s\r\n"), "&GET,PI,E,d\r\n", null, null);
                WaitForReply();

                Assert.True(SocketConnect.isReceiveData);
                Assert.Null(SocketConnect.mReceiveData);
            }
            finally
            {
                // Releases the waiting printer task so it ends before the listener stops.
                answer.Set();
                SocketConnect.disconnect();
                listener.Stop();
            }
        }

        [Fact]
        public void CompressedFileHeaderGivesModelVersionKeywordAndType()
        {
            // Only the first 64 bytes become the struct. The model name is at offset 4, the
            // version at 32, the keyword at 52 and the extension at 60.
            byte[] file = new byte[100];
            Encoding.ASCII.GetBytes("GDAC").CopyTo(file, 0);
            Encoding.ASCII.GetBytes("LP-2024").CopyTo(file, 4);
            Encoding.ASCII.GetBytes("VER18.15.15.75").CopyTo(file, 32);
            Encoding.ASCII.GetBytes("KENL").CopyTo(file, 52);
            Encoding.ASCII.GetBytes("gpl").CopyTo(file, 60);

            // checkOpenFile: the first 64 bytes of a file that starts with GDAC or GDAW.
            var header = (Header.HEADER_INFO)ConvertTool.BytesToStruct(file.Take(64).ToArray(), typeof(Header.HEADER_INFO));

            // The zero padding after each string is not part of the field value.
            Assert.Equal("LP-2024", header.module_name);
            Assert.Equal("VER18.15.15.75", header.version_code);
            Assert.Equal("KENL", header.keyword);
            Assert.Equal("gpl", header.file_ext);
        }
    }
}
