/*
 * Holds static settings state for the whole process: bit masks for printer event flags and option
 * devices, plus boolean flags that mark which printer, label, sensor, network and serial settings
 * have changed. All members are public, static and writable. Each starts with the value written
 * here and is shared by every reader and writer in the process.
 */
namespace PirnterUtility.Tool
{
    class Config
    {
        /// <summary>
        /// Each event mask sets exactly one bit, from bit 0 here up to bit 16 for EVENT_BATLOW, so
        /// events combine with | and are tested with &amp;. For example, HEADOPEN | RIBBONOUT gives
        /// 0b1001, which is 9, and (9 &amp; EVENT_PAUSE) is 0.
        /// </summary>
        public static uint EVENT_NONE = 0b00000000000000000000000000000000;
        public static uint EVENT_HEADOPEN = 0b00000000000000000000000000000001;
        public static uint EVENT_PAUSE = 0b00000000000000000000000000000010;
        public static uint EVENT_DEMAND = 0b00000000000000000000000000000100;
        public static uint EVENT_RIBBONOUT = 0b00000000000000000000000000001000;
        public static uint EVENT_RIBBONERROR = 0b00000000000000000000000000010000;
        public static uint EVENT_GAPOUT = 0b00000000000000000000000000100000;
        public static uint EVENT_LABELOUT = 0b00000000000000000000000001000000;
        public static uint EVENT_NOTPH = 0b00000000000000000000000010000000;
        public static uint EVENT_NOCUTTER = 0b00000000000000000000000100000000;
        public static uint EVENT_NOPEELER = 0b00000000000000000000001000000000;
        public static uint EVENT_SDNO = 0b00000000000000000000010000000000;
        public static uint EVENT_CUTTERJAM = 0b00000000000000000000100000000000;
        public static uint EVENT_SDLOCK = 0b00000000000000000001000000000000;
        public static uint EVENT_MEM_NOCAPACITY = 0b00000000000000000010000000000000;
        public static uint EVENT_LABELERROR = 0b00000000000000000100000000000000;
        public static uint EVENT_POWERERROR = 0b00000000000000001000000000000000;
        public static uint EVENT_BATLOW = 0b00000000000000010000000000000000;
        /// <summary>
        /// The change flags below all start false and nothing in this class resets them, so code
        /// that sets one to true must also clear it once the change has been handled.
        /// </summary>
        public static bool isSpeedChanged = false;
        public static bool isDensityChanged = false;
        public static bool isThermalChanged = false;

        public static bool isLabelTypeChanged = false;
        public static bool isLabelWidthChanged = false;
        public static bool isLabelHeightChanged = false;
        public static bool isGapDistanceChanged = false;
        public static bool isGapOffsetChanged = false;
        public static bool isBlineThicknessChanged = false;
        public static bool isBlineFeedLenChanged = false;
        public static bool isContinueOffsetChanged = false;
        public static bool isDirectionChanged = false;
        public static bool isMirrorChanged = false;
        public static bool isReferenceXChanged = false;
        public static bool isReferenceYChanged = false;
        public static bool isDrawReverseChanged = false;
        public static bool isAfterPrintChanged = false;
        public static bool isOnDemandChanged = false;
        public static bool isCutNumberChanged = false;
        public static bool isCutActionChanged = false;
        public static bool isCutModeChanged = false;
        public static bool isBackAfterCutChanged = false;

        public static bool isTypeComChanged = false;
        public static bool isCoverCloseAutoFeedComChanged = false;

        public static bool isReverseSensorChanged = false;
        public static bool isAutoRefLevelChanged = false;
        public static bool isAutoSeeLevelChanged = false;
        public static bool isManRefEmitLevelChanged = false;
        public static bool isManSeeEmitLevelChanged = false;
        public static bool isManRefReadLevelChanged = false;
        public static bool isManSeeReadLevelChanged = false;

        /// <summary>
        /// The option-device masks reuse bits starting again at bit 0, so SET_OPTION_DEVICE_BT
        /// equals EVENT_HEADOPEN numerically. A value only has meaning against the set of masks it
        /// was built from. A device set with Bluetooth and Ethernet is 0b101, which is 5.
        /// </summary>
        public static uint SET_OPTION_DEVICE_BT = 0b00000000000000000000000000000001;
        public static uint SET_OPTION_DEVICE_WIFI = 0b00000000000000000000000000000010;
        public static uint SET_OPTION_DEVICE_ETH = 0b00000000000000000000000000000100;

        /// <summary>
        /// The network flags and the serial flags after them follow the same pattern: one flag per
        /// setting, all starting false.
        /// </summary>
        public static bool isWifiModeChanged = false;
        public static bool isIPModeChanged = false;
        public static bool isIPAddressChanged = false;
        public static bool isPortNoChanged = false;
        public static bool isGatewayChanged = false;
        public static bool isMaskChanged = false;
        public static bool isAPSSIDChanged = false;
        public static bool isPwdChanged = false;
        public static bool isAuthChanged = false;
        public static bool isEncryptChanged = false;

        public static bool isBaudRateComChanged = false;
        public static bool isParityComChanged = false;
        public static bool isFlowControlComChanged = false;
        public static bool isDatabitsComChanged = false;
        public static bool isStopBitsComChanged = false;
    }
}
