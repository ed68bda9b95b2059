/*
 * Describes a USB device by serial number, port details, device instance and VID/PID string, with
 * a display label that exists only while the device is linked.
 */
namespace FWTool.Models
{
    public class USB
    {

        public string SN { get; set; }
        public string PortNumber { get; set; }
        public string PortDescription { get; set; }
        public string PortName { get; set; }
        public bool isLinked { get; set; }
        public string DeviceInstance { get; set; }
        public string VIDPID { get; set; }
        /// <summary>
        /// Gives null when isLinked is false; otherwise, for example, description "Label" and port
        /// name "USB001" give "Label [USB001]".
        /// </summary>
        public string DisplayName { get {
                
                if (isLinked)
                {
                    return PortDescription + " [" + PortName + "]";
                }                
                else
                    return null;
            }
        }   
    }
}
