using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace PirnterUtility.Tool
{
    /// <summary>
    /// Reads the ARP table (arp -a) and keeps the hosts whose MAC begins with a prefix such as
    /// "00:1B:82"; a null prefix keeps every host. Used by WifiSearch, UDPSearch and FWTool's
    /// ethernet_page.
    /// </summary>
    class ArpTable
    {
        public class Host
        {
            public string IP { get; set; }
            public string MAC { get; set; }
            public string DisplayName { get { return IP + " [" + MAC + "]"; } }
        }

        public static List<Host> GetHosts(string macPrefix)
        {
            string table = "";
            try
            {
                Process arp = Process.Start(new ProcessStartInfo("arp", "-a") { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true });
                table = arp.StandardOutput.ReadToEnd();
                arp.WaitForExit();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return ParseHosts(table, macPrefix);
        }

        public static List<Host> ParseHosts(string table, string macPrefix)
        {
            List<Host> hosts = new List<Host>();
            foreach (Match m in Regex.Matches(table, @"(\d+\.\d+\.\d+\.\d+)\D+?((?:[0-9A-Fa-f]{2}[-:]){5}[0-9A-Fa-f]{2})"))
            {
                string mac = m.Groups[2].Value.Replace('-', ':').ToUpper();
                if (macPrefix == null || mac.StartsWith(macPrefix.ToUpper()))
                    hosts.Add(new Host { IP = m.Groups[1].Value, MAC = mac });
            }
            return hosts;
        }
    }
}
