namespace PirnterUtility.Models
{
    public class Device
    {
        /// <summary>
        /// The emulation bits of SY_SETTING.slEmulationType, in the order of EmulationTypeCom.
        /// </summary>
        public enum EmulationType
        {
            TEC = 1,
            ALLGOOD = 2,
            DATAMAX = 4,
            ELTRON = 64,
            GENRIC = 1024,
            // One of the bits setEmulationType shows as the last entry.
            PNLINK = 8
        }

        /// <summary>
        /// "usb", "rs232", "wifi" or "ethernet".
        /// </summary>
        public string DeviceType { get; set; }

        public string USBSN { get; set; }
        public string USBPortDescription { get; set; }
        public string USBDeviceInstance { get; set; }
        public string USBVIDPID { get; set; }
        public bool USBisLinked { get; set; }
        public string USBPortName { get; set; }

        public string RS232PortName { get; set; }

        public string WIFIIP { get; set; }
        public int? WIFIPort { get; set; }

        public string EthernetIP { get; set; }
        public string EthernetPort { get; set; }
        public string EthernetMac { get; set; }

        /// <summary>
        /// Text of the device list, e.g. "Printer [USB001]", "COM3" or "192.168.1.10:9100".
        /// </summary>
        public string DisplayName
        {
            get
            {
                switch (DeviceType)
                {
                    case "usb":
                        return USBPortDescription + " [" + USBPortName + "]";
                    case "rs232":
                        return RS232PortName;
                    case "wifi":
                        return WIFIIP + ":" + WIFIPort;
                    case "ethernet":
                        return EthernetIP + ":" + EthernetPort;
                    default:
                        return null;
                }
            }
        }

        // DeviceSelect shows its items without a template.
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
