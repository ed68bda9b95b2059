/*
 * Checks three things: printer replies fill the settings structs, UnitChange converts lengths
 * between units, and DeviceViewModel lists devices by connection type. Each reply is a byte array
 * with fields at fixed offsets, wrapped as "FB:" + payload + CR LF and parsed as the main window
 * parses it. The assembly attribute turns off parallel runs, so tests that change static state
 * such as UnitChange.PrinterDPI never run side by side.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PirnterUtility.Models;
using PirnterUtility.Struct;
using PirnterUtility.Struct.CommInterfaceSetting;
using PirnterUtility.Struct.SystemSettings;
using PirnterUtility.Tool;
using PirnterUtility.ViewModels;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinterTools.Tests
{
    public class PirnterUtilityTests
    {
        // A printer reply as the serial and Ethernet paths keep it: "FB:" + payload + "\r\n".
        static byte[] Reply(byte[] payload)
        {
            return Encoding.ASCII.GetBytes("FB:").Concat(payload).Concat(new byte[] { 13, 10 }).ToArray();
        }

        static void Put(byte[] buffer, int offset, params byte[] bytes)
        {
            bytes.CopyTo(buffer, offset);
        }

        // As SetEthernetColumnData, SetRS232ColumnData, SetWifiColumnData, SetBluetoothColumnData,
        // setSysColumn and setEnquiryIPWindow read them.
        static T Parse<T>(byte[] reply)
        {
            // A reply holding "FB:" goes through removeRedundantByte, so the struct starts at
            // payload byte 0. A bare payload is used as it is.
            byte[] realData = Encoding.Default.GetString(reply).Contains("FB:") ? ConvertTool.removeRedundantByte(reply) : reply;
            return (T)ConvertTool.BytesToStruct(realData, typeof(T));
        }

        [Fact]
        public void InterfaceSystemAndIPRepliesFillTheirStructs()
        {
            byte[] dv = new byte[256];
            // Ethernet IP, mask and gateway. Then 0x8C, 0x23 is little-endian 0x238C = 9100 for
            // the port, and 1, 0 is DHCP on as a 16-bit value.
            Put(dv, 0, 172, 16, 0, 9, 255, 255, 0, 0, 172, 16, 0, 1, 0x8C, 0x23, 1, 0);
            Put(dv, 16, Encoding.ASCII.GetBytes("LABEL01"));
            // 0x00, 0xC2, 0x01, 0x00 is little-endian 0x0001C200 = 115200 baud. Then four 16-bit
            // fields: data bits 8, parity 2, stop bits 1 and flow control 2.
            Put(dv, 48, 0x00, 0xC2, 0x01, 0x00, 8, 0, 2, 0, 1, 0, 2, 0);
            // Four single-byte Wi-Fi fields, then IP, mask and gateway. 0xA3, 0x22 gives 0x22A3 =
            // 8867 for the port.
            Put(dv, 60, 1, 1, 3, 4, 172, 16, 0, 20, 255, 255, 255, 0, 172, 16, 0, 254, 0xA3, 0x22, 0, 0);
            Put(dv, 113, Encoding.ASCII.GetBytes("shop-floor"));
            Put(dv, 210, Encoding.ASCII.GetBytes("BT-PRN"));
            Put(dv, 242, Encoding.ASCII.GetBytes("1234"));
            DEVICE_SETTING cifs = Parse<DEVICE_SETTING>(Reply(dv));

            Assert.Equal("172.16.0.9", ConvertTool.getCombineValue(cifs.ausEthernet_IP, "IP"));
            Assert.Equal("255.255.0.0", ConvertTool.getCombineValue(cifs.ausEthernet_NetMask, "MASK"));
            Assert.Equal("172.16.0.1", ConvertTool.getCombineValue(cifs.ausEthernet_Gateway, "GATEWAY"));
            Assert.Equal(9100, cifs.umEthernet_PortNum);
            Assert.Equal(1, cifs.umEthernet_EnDHCP);
            Assert.Equal("LABEL01", cifs.assNETName);
            Assert.Equal(115200u, cifs.ulRS232_BaudRate);
            Assert.Equal(new[] { 8, 2, 1, 2 }, new int[] { cifs.umRS232_DataBits, cifs.umRS232_Parity, cifs.umRS232_StopBits, cifs.umRS232_FlowCtrl });
            Assert.Equal(new byte[] { 1, 1, 3, 4 }, new[] { cifs.usWifi_Link, cifs.usWifi_Mode, cifs.usWifi_AuthMode, cifs.usWifi_EncryptAlgorithm });
            Assert.Equal("172.16.0.20", ConvertTool.getCombineValue(cifs.ausWifi_IP, "IP"));
            Assert.Equal("172.16.0.254", ConvertTool.getCombineValue(cifs.ausWifi_Gateway, "GATEWAY"));
            Assert.Equal(8867, cifs.umWifi_PortNum);
            Assert.Equal("shop-floor", cifs.assAPSSID);
            Assert.Equal("BT-PRN", cifs.ausBTDeviceName);
            // The PIN is a byte array, so its zero padding is removed before comparing.
            Assert.Equal("1234", Encoding.Default.GetString(cifs.ausBTPincode).Replace("\0", ""));

            byte[] sy = new byte[60];
            // Seven little-endian 32-bit fields. 0xB5, 0x01 is 0x01B5 = 437, the code page.
            Put(sy, 0, 1, 0, 0, 0, 0xB5, 0x01, 0, 0, 2, 0, 0, 0, 1, 0, 0, 0, 64, 0, 0, 0, 3, 0, 0, 0, 2, 0, 0, 0);
            Put(sy, 28, Encoding.ASCII.GetBytes("AUTO.BAS"));
            SY_SETTING sys = Parse<SY_SETTING>(Reply(sy));
            Assert.Equal(new[] { 1, 437, 2, 1, 64, 3, 2 }, new[] { sys.slCharBits, sys.slCodePage, sys.slStorageDeviceSel, sys.slEnParserAuto, sys.slEmulationType, sys.slKBD_Country, sys.slLCD_Language });
            Assert.Equal("AUTO.BAS", sys.assAutoRunFile);

            // IP_INFO is 12 bytes: address, mask and gateway, four bytes each.
            IPINFO.IP_INFO ip = Parse<IPINFO.IP_INFO>(Reply(new byte[] { 172, 16, 0, 33, 255, 255, 255, 0, 172, 16, 0, 1 }));
            Assert.Equal("172.16.0.33", ConvertTool.getCombineValue(ip.ausAddr_IP, "IP"));
            Assert.Equal("255.255.255.0", ConvertTool.getCombineValue(ip.ausAddr_NetMask, "MASK"));
            Assert.Equal("172.16.0.1", ConvertTool.getCombineValue(ip.ausAddr_Gateway, "GATEWAY"));
        }

        [Fact]
        public void UnitComConvertsLengthsThroughEveryUnitAndBack()
        {
            UnitChange.PrinterDPI = 203;
            try
            {
                // dot -> mm -> cm -> inch -> dot, as UnitCom_SelectionChanged converts the GN boxes.
                string mm = UnitChange.OtherstoMin(double.Parse("812"), "dot");
                string cm = UnitChange.OtherstoCm(double.Parse(mm), "mm");
                string inch = UnitChange.OtherstoInch(double.Parse(cm), "cm");
                string dot = UnitChange.OtherstoPixel(double.Parse(inch), "inch");
                Assert.Equal(new[] { "101.6", "10.16", "4.000", "812" }, new[] { mm, cm, inch, dot });
                // checkIfExceedLimit compares the box in dots with the width limit of the DPI.
                Assert.Equal(864, double.Parse(UnitChange.OtherstoPixel(108.1, "mm")));
                // ChkDPIandChangeUnitToPixel / ChkDPIandChangePixelToUnit.
                Assert.Equal(80, UnitChange.MillimtoPixel(10));
                Assert.Equal("1.00", UnitChange.PixeltoCm(80).ToString("0.00"));
            }
            finally
            {
                // Resets the static DPI so that other tests start with no printer DPI.
                UnitChange.PrinterDPI = 0;
            }
        }

        [Fact]
        public void WithoutPrinterDpiValuesStayAsTheyAre()
        {
            // With DPI 0, each converter returns its input as text, unchanged.
            UnitChange.PrinterDPI = 0;
            Assert.Equal("80", UnitChange.OtherstoMin(80, "dot"));
            Assert.Equal("12.5", UnitChange.OtherstoPixel(12.5, "mm"));
            Assert.Equal("3", UnitChange.OtherstoInch(3, "cm"));
        }

        [Fact]
        public void DeviceListFollowsConnectionTypeAndUsbPlugEvents()
        {
            var viewmodel = new DeviceViewModel();
            // ConnectType_Checked on USB: the linked printers are added, then shown.
            var deviceList = new List<Device>
            {
                new Device { DeviceType = "usb", USBisLinked = true, USBPortDescription = "Label printer", USBPortName = "USB001" },
                new Device { DeviceType = "usb", USBisLinked = true, USBPortDescription = "Label printer", USBPortName = "USB002" }
            };
            // addDevice keeps devices of every type. getDeviceObserve then fills Device with the
            // devices of one type only.
            deviceList.ForEach(viewmodel.addDevice);
            viewmodel.addDevice(new Device { DeviceType = "rs232", RS232PortName = "COM3" });
            viewmodel.getDeviceObserve("usb");
            Assert.Equal(2, viewmodel.Device.Count);

            // UsbNotificationHandler: the old ports go, the ports still plugged in come back.
            viewmodel.removePort(deviceList);
            viewmodel.addDevice(new Device { DeviceType = "usb", USBisLinked = true, USBPortDescription = "Label printer", USBPortName = "USB002" });
            viewmodel.getDeviceObserve("usb");
            Assert.Equal("Label printer [USB002]", Assert.Single(viewmodel.Device).ToString());

            viewmodel.getDeviceObserve("rs232");
            Assert.Equal("COM3", Assert.Single(viewmodel.Device).RS232PortName);
            viewmodel.getDeviceObserve("wifi");
            // No Wi-Fi device was added, so the Wi-Fi list is empty.
            Assert.Empty(viewmodel.Device);
        }
    }
}
