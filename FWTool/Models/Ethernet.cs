/*
 * Plain data holder for a printer's network settings: name, IP address, port, hardware version,
 * MAC, gateway, mask and an integer DHCP value.
 */
namespace FWTool.Models
{
    public class Ethernet
    {
        public string PrinterName { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public string HW_Ver { get; set; }
        public string MAC { get; set; }
        public string GATEWAY { get; set; }
        public string MASK { get; set; }
        public int DHCP { get; set; }
        public Ethernet() { }
    }
}
