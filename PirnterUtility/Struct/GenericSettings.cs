using System.Runtime.InteropServices;

namespace PirnterUtility.Struct.GenericSettings
{
    /// <summary>
    /// The general settings block of "&amp;GET,GN" / "&amp;SET,GN": 82 four-byte slots (328 bytes),
    /// the slot numbers changeToGNData and SetGNColumnData use. Lengths are in printer dots.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 328)]
    public struct GN_SETTING
    {
    }

    /// <summary>
    /// A serial reply keeps its "FB:" prefix, so its data starts at Index.
    /// </summary>
    public enum Offset
    {
        Index = 3
    }
}
