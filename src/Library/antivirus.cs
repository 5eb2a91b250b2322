using System;
using Microsoft.Win32;

namespace Library
{
    /// <summary>
    /// The firewall as the Windows registry records it.
    /// </summary>
    public class antivirus
    {
        private const string StandardProfile = "SYSTEM\\CurrentControlSet\\Services\\SharedAccess\\Parameters\\FirewallPolicy\\StandardProfile";

        /// <summary>
        /// DISPLAYNAME of the first third-party firewall registered with the Security Center, "" when there is none.
        /// </summary>
        public string Firewall { get; }

        public antivirus()
        {
            Firewall = "";
            RegistryKey products = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Security Center\\Provider\\Fw");
            if (products == null) return;
            foreach (string product in products.GetSubKeyNames())
            {
                string name = Convert.ToString(products.OpenSubKey(product).GetValue("DISPLAYNAME"));
                if (name != "")
                {
                    Firewall = name;
                    break;
                }
            }
            products.Close();
        }

        /// <summary>
        /// True when the Windows firewall is on for the standard profile.
        /// </summary>
        public bool FirewallRunning()
        {
            return Convert.ToInt32(Registry.GetValue("HKEY_LOCAL_MACHINE\\" + StandardProfile, "EnableFirewall", 0)) == 1;
        }

        /// <summary>
        /// True when the standard profile opens the port for TCP or UDP. Each value of the list is
        /// named "port:protocol" and holds "port:protocol:scope:Enabled|Disabled:name".
        /// </summary>
        public bool isPortFound(int port)
        {
            RegistryKey list = Registry.LocalMachine.OpenSubKey(StandardProfile + "\\GloballyOpenPorts\\List");
            if (list == null) return false;
            bool found = false;
            foreach (string protocol in new[] { "TCP", "UDP" })
            {
                string[] data = Convert.ToString(list.GetValue(port + ":" + protocol)).Split(':');
                if (data.Length > 3 && data[3] == "Enabled") found = true;
            }
            list.Close();
            return found;
        }
    }
}
