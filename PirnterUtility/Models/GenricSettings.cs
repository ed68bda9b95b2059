using System;

namespace PirnterUtility.Models
{
    /// <summary>
    /// The general settings kept in SettingFile.gns: combo indexes as selected, lengths in
    /// printer dots.
    /// </summary>
    [Serializable]
    public class GenricSettings
    {
        public int Speed;
        public int Density;
        /// <summary>
        /// Stored as the combo position, so reordering the list a combo shows changes what a saved
        /// file means; with getThermalModeList, ThermalMode 1 is "Thermal Transfer".
        /// </summary>
        public int ThermalMode;
        public int LabelType;
        public int LabelWidth;
        public int LabelHeight;
        public int GapDistance;
        public int GapOffset;
        public int BLineThickness;
        public int BLineFeedLen;
        public int ContinueOffset;
        public int Direction;
        public int Mirror;
        public int ReferenceX;
        public int ReferenceY;
        public int DrawReverse;
        public int PostPrintAction;
        public int OnDemandCom;
        public int CutNumber;
        public int CutAction;
        public int CutMode;
        public int SensorType;
        public int CoverClose;
        public int ReverseSensor;
    }
}
