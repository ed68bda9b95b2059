using System.Runtime.InteropServices;

namespace FWTool
{
    /// <summary>
    /// Header in front of a compressed firmware file (.gdac, .gdaw); the zlib data of the file
    /// follows its 64 bytes.
    /// </summary>
    public class Header
    {
        /// <summary>
        /// 64 bytes: signature GDAC/GDAW (0..3), module name (4..31), version code (32..51),
        /// keyword such as KENL (52..59), file type such as gpl (60..63). The strings are ANSI,
        /// each ends with a zero byte inside its field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct HEADER_INFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] signature;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 28)]
            public string module_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string version_code;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string keyword;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string file_ext;
        }
    }
}
