/*
 * Supplies fixed option lists for the printer settings screens. The string and number lists define
 * each item by its position. The dictionaries pair numeric keys with display labels for character
 * sets and USB device models. Every call builds a new collection, so a caller may change what it
 * gets without affecting later calls.
 */
using System.Collections.Generic;

namespace PirnterUtility.Tool
{
    class ListItems
    {
        /// <summary>
        /// Position 0 is 8 Bits and position 1 is 7 Bits, the reverse of getDataBitsList, which
        /// lists 7 before 8.
        /// </summary>
        public static List<string> getCharBitsList()
        {
            return new List<string> { "8 Bits" , "7 Bits"};
        }
        /// <summary>
        /// Keys for the 7-bit national character sets run from 0 to 8 with no gaps.
        /// </summary>
        public static Dictionary<int, string> get7BitsList()
        {
            return new Dictionary<int, string>
            {
                { 0, "USA(USA)" },
                { 1, "BRI(British)" },
                { 2, "GER(German)" },
                { 3, "FRE(French)" },
                { 4, "DAN(Danish)" },
                { 5, "ITA(Italian)" },
                { 6, "SPA(Spanish)" },
                { 7, "SWE(Swedish)" },
                { 8, "SWI(Swiss)" },
            };
        }
        /// <summary>
        /// Keys are grouped by hundreds: 100 to 114 hold the DOS code pages, 200 to 213 the
        /// Windows, Asian and UTF-8 pages, and 300 to 310 the ISO 8859 parts. The hundreds digit of
        /// a key therefore tells its group.
        /// </summary>
        public static Dictionary<int, string> get8BitsList()
        {
            return new Dictionary<int, string>
            {
                { 100, "437(United States)" },
                { 101, "737(Greek)" },
                { 102, "850(Multilingual)" },
                { 103, "851(Greek 1)" },
                { 104, "852(Slavic)" },
                { 105, "855(Cyrillic)" },
                { 106, "857(Turkish)" },
                { 107, "860(Portuguese)" },
                { 108, "861(Icelandic)" },
                { 109, "862(Hebrew)" },
                { 110, "863(Canadian/French)" },
                { 111, "864(Arabic)" },
                { 112, "865(Nordic)" },
                { 113, "866(Russian)" },
                { 114, "869(Greek 2)" },
                { 200, "1250(Central Europe)" },
                { 201, "1251(Cyrillic)" },
                { 202, "1252(Latin I)" },
                { 203, "1253(Greek)" },
                { 204, "1254(Turkish)" },
                { 205, "1255(Hebrew)" },
                { 206, "1256(Arabic)" },
                { 207, "1257(Baltic)" },
                { 208, "1258(Vietnam)" },
                { 209, "932(Japanese Shift-JIS)" },
                { 210, "936(Simplified Chinese GBK)" },
                { 211, "949(Korean)" },
                { 212, "950(Traditional Chinese Big5)" },
                { 213, "UTF-8(UTF 8)" },
                { 300, "8859-1(Latin 1)" },
                { 301, "8859-2(Latin 2)" },
                { 302, "8859-3(Latin 3)" },
                { 303, "8859-4(Baltic)" },
                { 304, "8859-5(Cyrillic)" },
                { 305, "8859-6(Arabic)" },
                { 306, "8859-7(Greek)" },
                { 307, "8859-8(Hebrew)" },
                { 308, "8859-9(Turkish)" },
                { 309, "8859-10(Latin 6)" },
                { 310, "8859-15(Latin 9)" },
            };
        }
        /// <summary>
        /// Unknown comes last, at position 5, after the five emulation names.
        /// </summary>
        public static List<string> getEmulationList()
        {
            return new List<string> { "GPL", "ZPL", "TSPL", "DPL", "EPL", "Unknown" };
        }
        /// <summary>
        /// Twenty-two keyboard layouts, counted from USA at position 0.
        /// </summary>
        public static List<string> getKBDCountryList()
        {
            return new List<string> { "USA", "Canadian-French", "Spanish(Latin America)", "Dutch", "Belgian", "French(France)", "Spanish(Spain)", "Hungarian", "Yugoslavian", "Italian", "Switzerland", "Slovak", "United Kingdom", "Danish", "Swedish", "Norwegian", "Polish", "German", "Brazil", "English(International)", "Portuguese", "Finnish" };
        }

        public static List<string> getUnitList()
        {
            return new List<string> { "dot", "mm", "cm", "inch" };
        }
        /// <summary>
        /// The order here is Traditional Chinese, Simplified Chinese, English, while
        /// getLcdLanguageList puts English first. A position taken from one list does not name the
        /// same language in the other.
        /// </summary>
        public static List<string> getLanguageList()
        {
            return new List<string> { "繁體中文", "简体中文", "English" };
        }
        public static List<string> getThermalModeList()
        {
            return new List<string> { "Direct Thermal", "Thermal Transfer" };
        }
        public static List<string> getLabelTypeList()
        {
            return new List<string> { "Gap", "Black Line", "Continuous" };
        }
        public static List<string> getSensorTypeList()
        {
            return new List<string> { "See-through", "Reflective" };
        }
        public static List<string> getDirectionList()
        {
            return new List<string> { "Forward", "Backward" };
        }
        /// <summary>
        /// Off is at position 0 and On at position 1, so the position read as a number matches
        /// false and true.
        /// </summary>
        public static List<string> getOffOnList()
        {
            return new List<string> { "Off", "On" };
        }
        public static List<string> getCutModeList()
        {
            return new List<string> { "Full Cut", "Partial Cut" };
        }
        /// <summary>
        /// None, Tear, Peel and Cut take positions 0 to 3.
        /// </summary>
        public static List<string> getPostPrintActionList()
        {
            return new List<string> { "None", "Tear", "Peel", "Cut" };
        }
        public static List<string> getSensorModeList()
        {
            return new List<string> { "Manual", "Auto" };
        }
        /// <summary>
        /// Emit levels start at 1 and read levels at 0. Both end at 15, but the emit list has 15
        /// entries and the read list 16, so the same position means different levels in the two
        /// lists.
        /// </summary>
        public static List<int> getEmitLevelList()
        {
            return new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
        }
        public static List<int> getReadLevelList()
        {
            return new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
        }
        public static List<string> getStorageList()
        {
            return new List<string> { "DRAM", "Flash", "NAND" };
        }
        public static List<string> getLcdLanguageList()
        {
            return new List<string> { "English", "繁體中文", "简体中文" };
        }
        public static List<string> getWifiModeList()
        {
            return new List<string> { "AP", "Station" };
        }
        public static List<string> getAuthList()
        {
            return new List<string> { "WPA-PSK", "WPA2-PSK" };
        }
        public static List<string> getEncryptList()
        {
            return new List<string> { "TKIP", "AES" };
        }
        public static List<string> getNetIPModeList()
        {
            return new List<string> { "Static IP", "DHCP" };
        }
        public static List<string> getParityList()
        {
            return new List<string> { "None", "Odd", "Even" };
        }
        public static List<string> getFlowControlList()
        {
            return new List<string> { "None", "XOn/XOff", "RTS/CTS" };
        }
        public static List<int> getDataBitsList()
        {
            return new List<int> { 7, 8 };
        }
        public static List<int> getStopBitsList()
        {
            return new List<int> { 1, 2 };
        }

        /// <summary>
        /// One USB model entry, under key 100.
        /// </summary>
        public static Dictionary<int, string> getUSBIDList()
        {
            return new Dictionary<int, string>
            {
                { 100, "GP-1624T/GP-1364T" },
            };
        }
    }
}
