using System.Runtime.InteropServices;

namespace PirnterUtility.Struct.GenericSettings
{
    /// <summary>
    /// The general settings block of "&amp;GET,GN" / "&amp;SET,GN": 82 four-byte slots (328 bytes),
    /// the slot numbers chageToGNData and SetGNColumnData use. Lengths are in printer dots.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GN_SETTING
    {
        // Slots 0..3.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] aslReserved1;
        // Slot 4, 1-based.
        public int slSpeed;
        public int slDensity;
        public int slThermalMode;
        public int slDirection;
        public int slMirror;
        public int slReferenceX;
        public int slReferenceY;
        public int slDrawReverse;
        // Slot 12, see-through or reflective.
        public int slSensorType;
        public int slLabelType;
        public int slLabelWidth;
        public int slLabelHeight;
        public int slGapDistance;
        public int slGapOffset;
        public int slBLineThickness;
        public int slBLineFeedLen;
        public int slContinueOffset;
        public int slCutNumber;
        public int slCutAction;
        public int slCutMode;
        // Slot 24.
        public int slReserved2;
        public int slPostPrintAction;
        public int slOnDemand;
        // Slots 27..55.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public int[] aslReserved3;
        // Slot 56.
        public int slCoverCloseAutoFeed;
        // Slots 57..80.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public int[] aslReserved4;
        // Slot 81.
        public int slReverseSensor;
    }

    /// <summary>
    /// A serial reply keeps its "FB:" prefix, so its data starts at Index.
    /// </summary>
    public enum Offset
    {
        Index = 3
    }
}
