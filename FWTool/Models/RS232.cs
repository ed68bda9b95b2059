/*
 * Holds one setting, the serial port to connect to, as a string.
 */
namespace FWTool.Models
{
    class RS232
    {

        public string connectPort { get; set; }
        public RS232() { }
        
    }
}
