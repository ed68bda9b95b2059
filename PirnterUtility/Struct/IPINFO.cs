using System.Runtime.InteropServices;

namespace PirnterUtility.Struct
{
    public static class IPINFO
    {
        /// <summary>
        /// The reply of "&amp;GET,IP": the address the printer uses now on the asked interface.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IP_INFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ausAddr_IP;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ausAddr_NetMask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ausAddr_Gateway;
        }
    }
}
