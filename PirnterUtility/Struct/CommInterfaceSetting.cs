using System.Runtime.InteropServices;

namespace PirnterUtility.Struct.CommInterfaceSetting
{
    /// <summary>
    /// The interface settings block of "&amp;GET,DV" / "&amp;SET,DV": Ethernet, RS-232, Wi-Fi and
    /// Bluetooth in one struct. Every field sits on its natural boundary except ulReInitialDevice:
    /// the printer keeps it 4-byte aligned at 252, two bytes after ausBTPincode ends (250), so
    /// ConvertDeviceColumntoArray inserts two zero bytes before the last four.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct DEVICE_SETTING
    {
        //Ethernet
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ausEthernet_IP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ausEthernet_NetMask;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ausEthernet_Gateway;
        public ushort umEthernet_PortNum;
        // 0 static IP, 1 DHCP.
        public ushort umEthernet_EnDHCP;
        // Printer name on the network, shared by Ethernet and Wi-Fi.
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string assNETName;

        //RS232
        public uint ulRS232_BaudRate;
        public ushort umRS232_DataBits;
        // The combo index of ParityCom: 0 none, 1 odd, 2 even.
        public ushort umRS232_Parity;
        public ushort umRS232_StopBits;
        // The combo index of FlowControlCom: 0 none, 1 XOn/XOff, 2 RTS/CTS.
        public ushort umRS232_FlowCtrl;

        //Wifi
        // 0 not connected, otherwise connected.
        public byte usWifi_Link;
        // 0 AP, 1 station.
        public byte usWifi_Mode;
        // 2 WPA-PSK, 3 WPA2-PSK.
        public byte usWifi_AuthMode;
        // 3 TKIP, 4 AES.
        public byte usWifi_EncryptAlgorithm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ausWifi_IP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ausWifi_NetMask;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ausWifi_Gateway;
        public ushort umWifi_PortNum;
        public ushort umWifi_EnDHCP;
        // SSIDs hold up to 32 characters plus the ending NUL.
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string assWifi_AP_Name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string assAPSSID;
        // Up to 63 characters plus the ending NUL.
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string assPassword;

        //Bluetooth
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string ausBTDeviceName;
        // PIN digits without an ending NUL, unused bytes zero.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] ausBTPincode;

        // Which interface the printer restarts after the write (InterfaceEnum).
        public uint ulReInitialDevice;
    }

    /// <summary>
    /// Values of ulReInitialDevice. Bluetooth, Wi-Fi and Ethernet are the option bits the printer
    /// reports in its information block (Config.SET_OPTION_DEVICE_*), RS-232 takes the next bit.
    /// </summary>
    public enum InterfaceEnum : uint
    {
        Bluetooth = 0x01,
        Wifi = 0x02,
        Ethernet = 0x04,
        RS232 = 0x08
    }
}
