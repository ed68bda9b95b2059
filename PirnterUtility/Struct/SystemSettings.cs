using System.Runtime.InteropServices;

namespace PirnterUtility.Struct.SystemSettings
{
    /// <summary>
    /// The system settings block of "&amp;GET,SY" / "&amp;SET,SY".
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct SY_SETTING
    {
        // The combo index of CharBitCom: 0 8 bits, 1 7 bits.
        public int slCharBits;
        // A key of ListItems.get8BitsList or get7BitsList.
        public int slCodePage;
        // 0 DRAM, 1 Flash, 2 NAND.
        public int slStorageDeviceSel;
        // 0 a fixed emulation (slEmulationType), 1 automatic.
        public int slEnParserAuto;
        // One Device.EmulationType bit.
        public int slEmulationType;
        // A key of ListItems.getKBDCountryList.
        public int slKBD_Country;
        // 0 English, 1 traditional Chinese, 2 simplified Chinese.
        public int slLCD_Language;
        // File run at power on.
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string assAutoRunFile;
    }
}
