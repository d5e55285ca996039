using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.DirectoryServices.AccountManagement;
using CALMENO.Win32;

namespace Aurora
{
    /// <summary>
    /// The application: file locations, the verdict on the saved settings and licence, the
    /// authorized-users count and the request helpers that the pages share.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        private static object objLock = new Object();
        private static bool bIncompleteConfig = true;
        private static string sIncompleteConfigReason = "";
        private static int nCurrentAuthorizedUsers = 0;
        private static DateTime tLastAuthorizedUsersCheck = DateTime.MinValue;

        /// <summary>
        /// The theme folder under App_Themes that every themed page uses.
        /// </summary>
        public static string Theme
        {
            get { return "Aurora"; }
        }

        public static string PackageVersion
        {
            get { return typeof(Global).Assembly.GetName().Version.ToString(); }
        }

        public static string ConfigPath { get; set; }

        public static string MappingsPath { get; set; }

        public static string LicensePath { get; set; }

        public static string AuroraDLLPath { get; set; }

        public static bool IncompleteConfig
        {
            get { lock (objLock) { return bIncompleteConfig; } }
        }

        public static string IncompleteConfigReason
        {
            get { lock (objLock) { return sIncompleteConfigReason; } }
        }

        public static int CurrentAuthorizedUsers
        {
            get { lock (objLock) { return nCurrentAuthorizedUsers; } }
        }

        /// <summary>
        /// DateTime.MinValue until a count of the authorized users has succeeded.
        /// </summary>
        public static DateTime LastAuthorizedUsersCheck
        {
            get { lock (objLock) { return tLastAuthorizedUsersCheck; } }
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            string sAppData = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");

            ConfigPath = Path.Combine(sAppData, "AuroraConfig.xml");
            MappingsPath = Path.Combine(sAppData, "StorageMappings.xml");
            LicensePath = Path.Combine(sAppData, "Aurora.lic");
            AuroraDLLPath = Path.Combine(HttpRuntime.AppDomainAppPath, "bin", "AuroraLib.dll");

            VerifyAppSettings(true);
        }

        /// <summary>
        /// Marks the configuration incomplete when the saved settings cannot be loaded or lack a
        /// required value, or when the licence does not verify; the reason names the first problem
        /// found. With bQueueAuthUsersCheck, a complete configuration also queues a count of the
        /// authorized users.
        /// </summary>
        public static void VerifyAppSettings(bool bQueueAuthUsersCheck)
        {
            bool bIncomplete = true;
            string sReason = "";

            try
            {
                AuroraConfig config = new AuroraConfig();
                config.LoadFromFile(ConfigPath);

                if (!config.IsComplete())
                {
                    sReason = "The Aurora configuration is incomplete: the authorized users group, the upload temporary folder and the proxy account must be set.";
                }
                else
                {
                    try
                    {
                        using (AuroraLicense license = new AuroraLicense(AuroraDLLPath, LicensePath))
                        {
                            license.VerifyLicenseFile();
                        }
                        bIncomplete = false;
                    }
                    catch (Exception ex)
                    {
                        sReason = "The Aurora license could not be verified: " + ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                sReason = ex.Message;
            }

            lock (objLock)
            {
                bIncompleteConfig = bIncomplete;
                sIncompleteConfigReason = sReason;
            }

            if (bQueueAuthUsersCheck && !bIncomplete)
            {
                QueueAuthUsersCheck();
            }
        }

        /// <summary>
        /// Counts the members of the authorized users group in the background, as the proxy
        /// account; a failed count leaves the last one in place.
        /// </summary>
        public static void QueueAuthUsersCheck()
        {
            ThreadPool.QueueUserWorkItem(CheckAuthorizedUsers);
        }

        private static void CheckAuthorizedUsers(object state)
        {
            try
            {
                AuroraConfig config = new AuroraConfig();
                config.LoadFromFile(ConfigPath);

                string[] sParts = config.AuthorizedUsersGroup.Split('\\');

                using (UserImpersonation proxy = new UserImpersonation(config.ProxyUser, config.ProxyPassword))
                {
                    proxy.BeginImpersonation();

                    using (PrincipalContext context = new PrincipalContext(ContextType.Domain, sParts[0]))
                    using (GroupPrincipal group = GroupPrincipal.FindByIdentity(context, IdentityType.SamAccountName, sParts[1]))
                    {
                        int nUsers = group.GetMembers(true).Count();

                        lock (objLock)
                        {
                            nCurrentAuthorizedUsers = nUsers;
                            tLastAuthorizedUsersCheck = DateTime.Now;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Phones and other small devices that only get the mobile view.
        /// </summary>
        public static bool IsMobileUserAgent(HttpRequest request)
        {
            return Regex.IsMatch(request.UserAgent ?? "", "iPhone|iPod|Android.*Mobile|Windows Phone|IEMobile|BlackBerry|Opera Mini", RegexOptions.IgnoreCase);
        }

        public static bool IsIPadUserAgent(HttpRequest request)
        {
            return (request.UserAgent ?? "").IndexOf("iPad", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Returns the MIME type of a file extension (".pdf" or "pdf"), or null when it is unknown.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            if (string.IsNullOrEmpty(extension)) return null;

            string sMimeType = MimeMapping.GetMimeMapping("file." + extension.TrimStart('.'));
            return (sMimeType == "application/octet-stream") ? null : sMimeType;
        }
    }
}
