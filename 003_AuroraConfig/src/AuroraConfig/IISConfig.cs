/*
 * Reads and changes the local IIS setup. The IIS version and installed components come from the
 * registry, and sites and application pools go through ServerManager from
 * Microsoft.Web.Administration. Missing features and ASP.NET registration are installed by
 * launching dism.exe or aspnet_regiis.exe and waiting for them to exit. Each lookup method opens
 * and disposes its own ServerManager, so it sees only configuration that has already been
 * committed. CreateWebSite ties these together: it prepares the application pool, reuses or
 * imports the SSL certificate through ValidCertificateExists and AddCertificateToStore, then adds
 * or updates the site and its binding before a single commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Web.Administration;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace AuroraConfig
{
    /// <summary>
    /// Stateless static helpers that cache nothing between calls, so each call reads the machine's
    /// current state.
    /// </summary>
    internal class IISConfig
    {
        /// <summary>
        /// Gets version of the IIS installed
        /// </summary>
        /// <returns>IIS version installed</returns>
        public static Version GetIisVersion()
        {
            // The key is opened read-only; OpenSubKey returns null when the key is absent, which
            // falls through to version 0.0.
            using (RegistryKey localKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\InetStp", false))
            {
                if (localKey != null)
                {
                    // A missing value yields -1, while a value stored as something other than a
                    // DWORD makes the unboxing cast throw. Both parts must be present, e.g.
                    // MajorVersion 8 and MinorVersion 5 give 8.5.
                    int nMajorVersion = (int)localKey.GetValue("MajorVersion", -1);
                    int nMinorVersion = (int)localKey.GetValue("MinorVersion", -1);

                    if (nMajorVersion != -1 && nMinorVersion != -1)
                    {
                        return new Version(nMajorVersion, nMinorVersion);
                    }
                }

                // 0.0 means no usable version information, so callers compare against it instead
                // of checking for null.
                return new Version(0, 0);
            }
            
        }

        /// <summary>
        /// Gets list of settings
        /// </summary>
        /// <returns></returns>
        public static List<IISConfigEntry> GetComponentsEnabledList()
        {
            // Both branches add the same entries in the same order, with Web Management last, so
            // callers get a stable list in which only the Enabled flags differ.
            List<IISConfigEntry> result = new List<IISConfigEntry>();
            // This threshold separates the classic ASP.NET components from the 4.5 ones. Versions
            // compare field by field: 6.1.7601 is below it, while 6.2.9200 is not, because build
            // 9200 exceeds the undefined build of 6.2, which counts as -1.
            Version osVersion6point2 = new Version(6, 2);

            using (RegistryKey localKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Inetstp\Components", false))
            {
                if (localKey != null)
                {
                    // A component counts as enabled only when its value is exactly 1; a missing
                    // value defaults to 0, which means disabled.
                    result.Add(new IISConfigEntry("W3SVC", "WWW Service", (int)localKey.GetValue("W3SVC", 0) == 1));
                    result.Add(new IISConfigEntry("CoreWebEngine", "Web Engine", (int)localKey.GetValue("CoreWebEngine", 0) == 1));
                    result.Add(new IISConfigEntry("StaticContent", "Static Content", (int)localKey.GetValue("StaticContent", 0) == 1));
                    result.Add(new IISConfigEntry("DefaultDocument", "Default Document", (int)localKey.GetValue("DefaultDocument", 0) == 1));
                    result.Add(new IISConfigEntry("RequestFiltering", "Request Filtering", (int)localKey.GetValue("RequestFiltering", 0) == 1));
                    result.Add(new IISConfigEntry("ISAPIExtensions", "ISAPI Extensions", (int)localKey.GetValue("ISAPIExtensions", 0) == 1));
                    result.Add(new IISConfigEntry("ISAPIFilter", "ISAPI Filter", (int)localKey.GetValue("ISAPIFilter", 0) == 1));
                    result.Add(new IISConfigEntry("Metabase", "Metabase", (int)localKey.GetValue("Metabase", 0) == 1));

                    // Below 6.2 the plain NetFxExtensibility and ASPNET values are read, and from
                    // 6.2 on their 4.5 counterparts. This matches the feature names
                    // EnableRequiredFeatures requests for each version.
                    if (Environment.OSVersion.Version < osVersion6point2)
                    {
                        result.Add(new IISConfigEntry("NetFxExtensibility", "NetFxExtensibility", (int)localKey.GetValue("NetFxExtensibility", 0) == 1));
                        result.Add(new IISConfigEntry("ASPNET", "ASP.NET", (int)localKey.GetValue("ASPNET", 0) == 1));
                    }
                    else
                    {
                        result.Add(new IISConfigEntry("NetFxExtensibility45", "NetFxExtensibility 4.5", (int)localKey.GetValue("NetFxExtensibility45", 0) == 1));
                        result.Add(new IISConfigEntry("ASPNET45", "ASP.NET 4.5", (int)localKey.GetValue("ASPNET45", 0) == 1));
                    }
                    
                }
                else
                {
                    // Without the Components key, every component is reported disabled under the
                    // same names as above.
                    result.Add(new IISConfigEntry("W3SVC", "WWW Service", false));
                    result.Add(new IISConfigEntry("CoreWebEngine", "Web Engine", false));
                    result.Add(new IISConfigEntry("StaticContent", "Static Content", false));
                    result.Add(new IISConfigEntry("DefaultDocument", "Default Document", false));
                    result.Add(new IISConfigEntry("RequestFiltering", "Request Filtering", false));
                    result.Add(new IISConfigEntry("ISAPIExtensions", "ISAPI Extensions", false));
                    result.Add(new IISConfigEntry("ISAPIFilter", "ISAPI Filter", false));
                    result.Add(new IISConfigEntry("Metabase", "Metabase", false));

                    if (Environment.OSVersion.Version < osVersion6point2)
                    {
                        result.Add(new IISConfigEntry("NetFxExtensibility", "NetFxExtensibility", false));
                        result.Add(new IISConfigEntry("ASPNET", "ASP.NET", false));
                    }
                    else
                    {
                        result.Add(new IISConfigEntry("NetFxExtensibility45", "NetFxExtensibility 4.5", false));
                        result.Add(new IISConfigEntry("ASPNET45", "ASP.NET 4.5", false));
                    }
                }
            }

            // Web Management is detected by the presence of Microsoft.Web.Management.dll in the
            // system directory's inetsrv folder rather than by a registry value, so it is checked
            // even when the key is missing.
            bool bWebManagement = File.Exists(string.Format(@"{0}{1}\inetsrv\Microsoft.Web.Management.dll", Environment.SystemDirectory, Path.DirectorySeparatorChar));

            result.Add(new IISConfigEntry("WebManagement", "Web Management", bWebManagement));

            return result;
        }

        /// <summary>
        /// Gets the list of web sites currently configured on this computer.
        /// </summary>
        /// <returns>The list of web sites.</returns>
        public static List<IISWebSiteEntry> GetWebSitesList()
        {
            // Only the name, pool and root path are filled in; port, protocol, address and
            // hostname keep their defaults of 0, Http and null.
            List<IISWebSiteEntry> result = new List<IISWebSiteEntry>();

            using (ServerManager iisManager = new ServerManager())
            {
                foreach (Site site in iisManager.Sites)
                {
                    IISWebSiteEntry newEntry = new IISWebSiteEntry();

                    // The pool is read from the site's application defaults, which is also where
                    // CreateWebSite writes it.
                    newEntry.AppPoolName = site.ApplicationDefaults.ApplicationPoolName;
                    newEntry.WebSiteName = site.Name;
                    // The path comes from the root virtual directory of the root application, so
                    // each site is expected to have both.
                    newEntry.WebSitePath = site.Applications["/"].VirtualDirectories["/"].PhysicalPath;

                    result.Add(newEntry);
                }
            }
            return result;
        }

        /// <summary>
        /// Checks if web site exists.
        /// </summary>
        /// <param name="webSite">The web site.</param>
        /// <returns>true, it web site exists, otherwise false.</returns>
        public static bool WebSiteExists(string webSite)
        {
            using (ServerManager serverMgr = new ServerManager())
            {
                // Names are compared with ==, so the match is exact and case-sensitive.
                foreach (Site site in serverMgr.Sites)
                {
                    if (site.Name == webSite)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if app pool exists.
        /// </summary>
        /// <param name="appPool">The application pool.</param>
        /// <returns>true, if app pool exists, otherwise false.</returns>
        public static bool AppPoolExists(string appPool)
        {
            using (ServerManager serverMgr = new ServerManager())
            {
                // This uses the same exact, case-sensitive name match as WebSiteExists, applied to
                // application pools.
                foreach (ApplicationPool pool in serverMgr.ApplicationPools)
                {
                    if (pool.Name == appPool)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the application pool that has the specified name.
        /// </summary>
        /// <param name="appPoolName">Name of the application pool.</param>
        /// <returns>The application pool that matches the specified name; otherwise null.</returns>
        public static ApplicationPool GetApplicationPool(string appPoolName)
        {
            // The first exact-name match wins. Any exception while opening or reading the
            // configuration is swallowed and yields null, the same result as no match.
            ApplicationPool pool = null;

            try
            {
                using (ServerManager serverMgr = new ServerManager())
                {
                    foreach (ApplicationPool appPool in serverMgr.ApplicationPools)
                    {
                        if (appPool.Name == appPoolName)
                        {
                            pool = appPool;
                            break;
                        }
                    }
                }
            }
            catch
            {
                ;
            }

            return pool;
        }

        /// <summary>
        /// Gets the web site that has the specified name.
        /// </summary>
        /// <param name="webSiteName">Name of the web site.</param>
        /// <returns>The web site that has the specified name; otherwise null</returns>
        public static Site GetWebSite(string webSiteName)
        {
            // As in GetApplicationPool, the first exact-name match wins and any failure returns
            // null instead of throwing.
            Site webSite = null;

            try
            {
                using (ServerManager serverMgr = new ServerManager())
                {
                    foreach (Site site in serverMgr.Sites)
                    {
                        if (site.Name == webSiteName)
                        {
                            webSite = site;
                            break;
                        }
                    }
                }

            }
            catch
            {
                ;
            }

            return webSite;

        }

        /// <summary>
        /// Enables the required features.
        /// </summary>
        /// <param name="bShowProcessWindow">if set to <c>true</c> [b show process window].</param>
        public static void EnableRequiredFeatures(bool bShowProcessWindow)
        {
            // Feature names are appended after this fixed prefix. For OS versions other than 6.1
            // and 6.2 nothing is appended, and dism.exe runs with the prefix alone.
            string requiredFeatures = "/Online /Enable-Feature ";
            OperatingSystem osInfo = Environment.OSVersion;

            // On 6.1, IIS-ASPNET and IIS-NetFxExtensibility are requested; on 6.2, the 4.5
            // variants plus NetFx4Extended-ASPNET45 are requested instead.
            switch (osInfo.Version.Major)
            {
                case 6:
                    switch (osInfo.Version.Minor)
                    {
                        case 1: // Windows Server 2008 R2
                            requiredFeatures += "/featurename:IIS-WebServerRole "
                                + "/featurename:IIS-ApplicationDevelopment "
                                + "/featurename:IIS-Security "
                                + "/featurename:IIS-CommonHttpFeatures "
                                + "/featurename:IIS-WebServer "
                                + "/featurename:IIS-DefaultDocument "
                                + "/featurename:IIS-ISAPIFilter "
                                + "/featurename:IIS-ISAPIExtensions "
                                + "/featurename:IIS-RequestFiltering "
                                + "/featurename:IIS-StaticContent "
                                + "/featurename:IIS-WebServerManagementTools "
                                + "/featurename:IIS-IIS6ManagementCompatibility "
                                + "/featurename:IIS-Metabase "
                                + "/featurename:IIS-ASPNET "
                                + "/featurename:IIS-NetFxExtensibility";
                            break;
                        case 2: // Windows Server 2012
                            requiredFeatures += "/featurename:IIS-WebServerRole "
                                + "/featurename:IIS-ApplicationDevelopment "
                                + "/featurename:IIS-Security "
                                + "/featurename:IIS-CommonHttpFeatures "
                                + "/featurename:IIS-WebServer "
                                + "/featurename:IIS-DefaultDocument "
                                + "/featurename:IIS-ISAPIFilter "
                                + "/featurename:IIS-ISAPIExtensions "
                                + "/featurename:IIS-RequestFiltering "
                                + "/featurename:IIS-StaticContent "
                                + "/featurename:IIS-WebServerManagementTools "
                                + "/featurename:IIS-IIS6ManagementCompatibility "
                                + "/featurename:IIS-Metabase "
                                + "/featurename:NetFx4Extended-ASPNET45 "
                                + "/featurename:IIS-ASPNET45 "
                                + "/featurename:IIS-NetFxExtensibility45";
                            break;
                    }
                    
                    break;
            }

            // UseShellExecute keeps its default of true, so the shell starts dism.exe; this is
            // what lets the runas verb ask for elevation and ErrorDialog show a dialog if the
            // launch fails.
            using (Process process = new Process())
            {
                process.StartInfo.Arguments = requiredFeatures;
                process.StartInfo.CreateNoWindow = !bShowProcessWindow;
                process.StartInfo.FileName = "dism.exe";
                process.StartInfo.WindowStyle = bShowProcessWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
                process.StartInfo.ErrorDialog = true;
                // runas asks for administrator rights; if the user declines the prompt, Start
                // throws instead of returning false.
                process.StartInfo.Verb = "runas";

                if (process.Start())
                {
                    // Blocks the calling thread until dism.exe exits, so the features are in place
                    // before the caller continues.
                    process.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Installs the ASP.NET v4 engine to IIS
        /// </summary>
        /// <param name="bShowProcessWindow">If true, show the installation progress window</param>
        public static void RegisterASP(bool bShowProcessWindow)
        {
            using (Process process = new Process())
            {
                process.StartInfo.Arguments = @"-iru";
                // The tool path is fixed to the Framework64 v4.0.30319 folder under the Windows
                // directory, and no other framework folder is tried.
                process.StartInfo.FileName = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Microsoft.NET\Framework64\v4.0.30319\aspnet_regiis.exe";
                process.StartInfo.CreateNoWindow = !bShowProcessWindow;
                process.StartInfo.WindowStyle = bShowProcessWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;

                if (process.Start())
                {
                    // Waits for the tool to finish before returning, as EnableRequiredFeatures
                    // does.
                    process.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Creates the web site.
        /// </summary>
        /// <param name="siteInfo">The site info.</param>
        /// <param name="cert">The digital certificate used for SSL communication.</param>
        public static void CreateWebSite(IISWebSiteEntry siteInfo, X509Certificate2 cert)
        {
            // The path is checked before any IIS or certificate-store change, so a bad path leaves
            // the machine untouched.
            if (!Directory.Exists(siteInfo.WebSitePath))
            {
                throw new DirectoryNotFoundException(string.Format("The specified path '{0}' was not found.", siteInfo.WebSitePath));
            }

            using (ServerManager iisManager = new ServerManager())
            {
                ApplicationPool appPool = null;

                // AppPoolExists uses a separate ServerManager and sees only committed pools. An
                // existing pool is fetched from iisManager so that the settings below are saved by
                // the final commit.
                if (!AppPoolExists(siteInfo.AppPoolName))
                {
                    appPool = iisManager.ApplicationPools.Add(siteInfo.AppPoolName);
                }
                else
                {
                    appPool = iisManager.ApplicationPools[siteInfo.AppPoolName];
                }

                // These settings overwrite whatever an existing pool had: always start, no 32-bit
                // mode, integrated pipeline and the .NET 4 runtime.
                appPool.AutoStart = true;
                appPool.Enable32BitAppOnWin64 = false;
                appPool.ManagedPipelineMode = ManagedPipelineMode.Integrated;
                appPool.ManagedRuntimeVersion = "v4.0";

                // ValidCertificateExists always assigns hash: the matching store certificate's
                // hash if one is found, otherwise the given certificate's own hash.
                byte[] hash = null;

                // Only import the cert if it does not exist yet.
                if (!ValidCertificateExists(cert, out hash))
                {
                    // Store changes take effect at once and are not rolled back if the IIS commit
                    // later fails.
                    AddCertificateToStore(cert);
                }

                // Binding information takes the form address:port:host; for example, IP "*", port
                // 443 and hostname "site.local" give "*:443:site.local".
                string webSiteBinding = string.Format("{0}:{1}:{2}", siteInfo.WebSiteIPAddress, siteInfo.WebSitePort, siteInfo.WebSiteHostname);
                Site newSite = null;

                // This is also checked through a separate ServerManager, against committed sites
                // only.
                if (!WebSiteExists(siteInfo.WebSiteName))
                {
                    // A new site gets this single binding with the certificate hash attached.
                    newSite = iisManager.Sites.Add(siteInfo.WebSiteName, webSiteBinding, siteInfo.WebSitePath, hash);
                }
                else
                {
                    newSite = iisManager.Sites[siteInfo.WebSiteName];
                    // For an existing site, the root path is pointed at the requested location.
                    newSite.Applications["/"].VirtualDirectories["/"].PhysicalPath = siteInfo.WebSitePath;

                    bool bBindingFound = false;

                    foreach (Binding bind in newSite.Bindings)
                    {
                        // A binding matches only when both its host and its full binding string
                        // equal the requested ones, ignoring case.
                        if (bind.Host.Equals(siteInfo.WebSiteHostname, StringComparison.OrdinalIgnoreCase) && bind.BindingInformation.Equals(webSiteBinding, StringComparison.OrdinalIgnoreCase))
                        {
                            // Only http and https bindings are updated, compared against the enum
                            // names in lower case. Every matching binding gets the hash and the MY
                            // store, not just the first.
                            if (bind.Protocol == WebSiteProtocol.Http.ToString().ToLower() || bind.Protocol == WebSiteProtocol.Https.ToString().ToLower())
                            {
                                bBindingFound = true;
                                bind.CertificateHash = hash;
                                bind.CertificateStoreName = "MY";
                            }
                        }

                        
                    }

                    // If the biding was not found, then create new one.
                    if (!bBindingFound)
                    {
                        // The binding is stored with the certificate hash in the MY store, the
                        // same personal store AddCertificateToStore writes to.
                        newSite.Bindings.Add(webSiteBinding, hash, "MY");
                    }
                    
                }

                // This applies to new and existing sites alike. None of the changes above reach
                // IIS until CommitChanges writes them.
                newSite.ServerAutoStart = true;
                newSite.ApplicationDefaults.ApplicationPoolName = siteInfo.AppPoolName;

                iisManager.CommitChanges();
            }
        }

        /// <summary>
        /// Adds the certificate to local machine stores (Trusted Root CA and personal store).
        /// </summary>
        /// <param name="cert">The cert.</param>
        public static void AddCertificateToStore(X509Certificate2 cert)
        {
            // Add cert to Trusted root CA store
            X509Store rootStore = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            // OpenExistingOnly makes Open fail rather than create a missing store. The root store
            // is written before the personal store, so a failure on the second leaves the
            // certificate only in the root store.
            rootStore.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);
            rootStore.Add(cert);

            // Add cert to the personal store
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);
            store.Add(cert);
            store.Close();

        }

        /// <summary>
        /// Determines whether a matching certificate exists in the local machine personal store.
        /// </summary>
        /// <param name="cert">The cert.</param>
        /// <param name="certHash">The hash of the matching certificate, or of the specified cert if none matches.</param>
        /// <returns>
        ///   <c>true</c> if a matching certificate was found; otherwise, <c>false</c>.
        /// </returns>
        public static bool ValidCertificateExists(X509Certificate2 cert, out byte[] certHash)
        {
            bool bCertInStore = false;

            // Assigned before the search so that the out value is defined even when nothing
            // matches or the store cannot be read.
            certHash = cert.GetCertHash();

            try
            {
                X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                // Without ReadWrite the store opens read-only, and with OpenExistingOnly a missing
                // store throws, which the catch turns into false.
                store.Open(OpenFlags.OpenExistingOnly);

                foreach (X509Certificate2 cert2 in store.Certificates)
                {
                    // A store certificate matches on subject, issuer name, issuer string and
                    // friendly name. The thumbprint is not compared, so a different certificate
                    // with the same names counts as a match and its hash is returned.
                    if (cert2.SubjectName.Name == cert.SubjectName.Name
                        && cert2.IssuerName.Name == cert.IssuerName.Name
                        && cert2.Issuer.ToString() == cert.Issuer.ToString()
                        && cert2.FriendlyName == cert.FriendlyName)
                    {
                        bCertInStore = true;
                        certHash = cert2.GetCertHash();
                        break;
                    }
                }
            }
            catch
            {
                ;
            }

            return bCertInStore;
        }

    }
}
