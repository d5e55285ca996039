/*
 * Keeps the web site settings as one process-wide instance: name, application pool, path, host
 * name, bound address and port. The settings are read from a subkey under HKEY_LOCAL_MACHINE when
 * that instance is first created. LoadFromRegistry reads whatever values exist and then fills
 * every empty setting with a default, so the properties have values even when the key is missing
 * or reading fails. SaveToRegistry writes all six values back to the same subkey and creates it if
 * needed. RegistryOK records whether the last load opened the key and read it without error.
 */
using System;
using System.Linq;
using System.IO;
using System.Net.NetworkInformation;

namespace AuroraConfig
{
    class Config
    {
        public string WebSiteName { get; set; }

        public string AppPoolName { get; set; }

        public string WebSitePath { get; set; }

        public string WebSiteHostname { get; set; }

        public string WebSiteAddress { get; set; }

        public int WebSitePort { get; set; }

        public bool RegistryOK { get; private set; }

        public static Config Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        /// Created once by the static initializer, and the constructor loads the settings, so
        /// Instance is already filled on first use.
        /// </summary>
        private static readonly Config _instance = new Config();

        /// <summary>
        /// Constructor.
        /// </summary>
        private Config()
        {
            LoadFromRegistry();
        }


        /// <summary>
        /// Load configuration from registry.
        /// </summary>
        public bool LoadFromRegistry()
        {
            bool ok = false;
            try
            {
                // RegistryOK is cleared before reading, so a failed reload leaves it false. Values
                // from an earlier load stay in place unless they are overwritten.
                RegistryOK = false;
                using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Veltrane Systems\Aurora", false))
                {
                    if (regKey != null)
                    {
                        // A registry value that is not a string becomes null through the as cast,
                        // and the defaults below then replace it.
                        WebSiteName = regKey.GetValue("WebSiteName", string.Empty) as string;
                        AppPoolName = regKey.GetValue("AppPoolName", string.Empty) as string;
                        WebSitePath = regKey.GetValue("WebSitePath", string.Empty) as string;
                        WebSiteHostname = regKey.GetValue("WebSiteHostname", string.Empty) as string;
                        WebSiteAddress = regKey.GetValue("WebSiteAddress", string.Empty) as string;
                        // The port must be stored as a DWORD. A value of another type makes the
                        // cast throw, and the catch then returns false with the string settings
                        // already assigned.
                        WebSitePort = (int)regKey.GetValue("WebSitePort", 443);
                        RegistryOK = true;
                        ok = true;
                    }
                }
            }
            catch
            {
                ok = false;
            }

            // apply defaults
            if (string.IsNullOrEmpty(WebSitePath)) WebSitePath = Path.GetPathRoot(Environment.SystemDirectory).TrimEnd("\\".ToCharArray()) + "\\inetpub\\aurora_root";
            // A port of 0 is read as unset and becomes 443.
            if (WebSitePort == 0) WebSitePort = 443;
            if (string.IsNullOrEmpty(WebSiteName)) WebSiteName = "Aurora Site";
            if (string.IsNullOrEmpty(AppPoolName)) AppPoolName = "Aurora AppPool";
            // If the machine's DNS domain is corp.example, the host name becomes
            // aurora.corp.example; with no domain it is just "aurora.".
            if (string.IsNullOrEmpty(WebSiteHostname)) WebSiteHostname = "aurora." + IPGlobalProperties.GetIPGlobalProperties().DomainName;
            if (string.IsNullOrEmpty(WebSiteAddress)) WebSiteAddress = "*";

            // True only when the key was opened and every value was read without an exception.
            return ok;
        }


        /// <summary>
        /// Save configuration to registry.
        /// </summary>
        public bool SaveToRegistry()
        {
            bool ok = false;
            try
            {
                // CreateSubKey opens the key if it exists or creates it. This needs write access
                // to HKEY_LOCAL_MACHINE, and any exception makes the method return false.
                using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Veltrane Systems\Aurora"))
                {
                    if (regKey != null)
                    {
                        regKey.SetValue("WebSiteName", WebSiteName);
                        regKey.SetValue("AppPoolName", AppPoolName);
                        regKey.SetValue("WebSitePath", WebSitePath);
                        regKey.SetValue("WebSiteHostname", WebSiteHostname);
                        // The port is an int, so it is stored as a DWORD, which is the type the
                        // load's cast expects.
                        regKey.SetValue("WebSitePort", WebSitePort);
                        regKey.SetValue("WebSiteAddress", WebSiteAddress);
                    }
                }
                ok = true;
            }
            catch
            {
                ok = false;
            }

            return ok;
        }
    }
}
