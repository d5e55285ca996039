/*
 * Handles sign-in for a Windows-backed web service. On first load, or whenever the session has no
 * configuration, it loads the configuration into the session and sends remote visitors to the
 * offline page if loading fails or the global configuration is incomplete. On login, the typed
 * credentials start an impersonation, and group memberships decide whether the user may proceed.
 * The user's home, collaboration, auxiliary and mapped folders then fill session entries and a
 * root-hint map that seeds the FSOps kept in session, before forms authentication redirects.
 * EndImpersonation is called on every exit of the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net;
using System.Security.Principal;
using CALMENO.Win32;

namespace Aurora.Account
{
    /// <summary>
    /// Thrown in the login handler only for authorization failures, so its catch can show a
    /// different message from the one for bad credentials or other errors.
    /// </summary>
    class AccessDeniedException : System.Exception
    {
    }

    public partial class Login : CCPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Make sure the config object is loaded, and we're not in offline mode
            if ((!IsPostBack && !IsCallback) || Config == null)
            {
                // The new configuration goes into the session before loading, so Config returns
                // this object even if LoadFromFile throws.
                AuroraConfig ccConfig = new AuroraConfig();
                Session["Config"] = ccConfig;
                bool problem = true;
                try
                {
                    ccConfig.LoadFromFile(ApplicationConfigPath);
                    problem = false;
                    // The proxy credentials are blanked in the session copy only after the file
                    // loads; a throwing load skips this.
                    ccConfig.ProxyUser = "";
                    ccConfig.ProxyPassword = "";
                }
                catch { }
                // Requests from the local machine are never transferred, so they reach the login
                // form even with a failed or incomplete configuration.
                if ((problem || Global.IncompleteConfig) && !Request.IsLocal)
                {
                    Server.Transfer("~/Offline.aspx");
                }

                // Load session
                if (Global.IsMobileUserAgent(Request) || Global.IsIPadUserAgent(Request))
                {
                    // This is a device that needs the mobile view and does not have a desktop counterpart
                    this.chkUseMobileDeviceView.Visible = false;
                }
                else
                {
                    // This is a device that has a desktop counterpart, so let the user decide
                    HttpCookie mvCookie = this.Page.Request.Cookies["auroraMobileView"];
                    if (mvCookie != null)
                    {
                        // Only a cookie value of "true", in any letter case, checks the box; any
                        // other value leaves it unchecked.
                        this.chkUseMobileDeviceView.Checked = mvCookie.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    }
                    else
                    {
                        this.chkUseMobileDeviceView.Checked = false;
                    }
                }
               
            } // if (!IsPostBack) ...
        }

        /// <summary>
        /// Runs in three stages: impersonate with the typed credentials, check authorization, then
        /// build the per-user storage state in session and redirect; the first two stages share
        /// catch blocks that end impersonation and set a failure message.
        /// </summary>
        protected void btnLogin_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the catch blocks and the finally can end the
            // impersonation; it stays null if the constructor throws.
            UserImpersonation uBackEnd = null;
            List<string> loggedInUsrGroupMemberships = null;
            try
            {
                // Step 1: Create the impersonated user object
                uBackEnd = new UserImpersonation(this.txtUserName.Text, this.txtPassword.Text);
                // Exceptions from the constructor or this call fall to the generic catch, which
                // reports a failed login rather than an authorization failure.
                uBackEnd.BeginImpersonation();


                // (Ref: http://www.codeproject.com/Tips/71643/UAC-Token-Groups-Explained-A-Case-Study)
                // This is to prevent elevated (admin) users from logging in.
                if (Environment.MachineName == WindowsIdentity.GetCurrent().Name.Split('\\')[0])
                {
                    throw new AccessDeniedException();
                }

                // Step 2: Is this user authorized to use the service? Authorization is 
                // based on the provided user's membership in the authorized user group.
                loggedInUsrGroupMemberships = DSOps.GetLoggedInUserGroupMemberships(uBackEnd);

                // For local requests, use the NetBios domain name to find the user in the
                // Domain Admins group, else check the authorized and blacklist groups
                if (!Request.IsLocal)
                {
                    // The configured group name is turned into the FDN form used by the membership
                    // list, so Contains can match it exactly.
                    string strAuthorizedGrpFDN = UserAccountTranslation.GetObjectFDNFromNT4Account(Environment.UserDomainName, Config.AuthorizedUsersGroup, true);
                    
                    if (Config.BlacklistUsersGroup != "")
                    {
                        string strBlacklistGrpFDN = UserAccountTranslation.GetObjectFDNFromNT4Account(Environment.UserDomainName, Config.BlacklistUsersGroup, true);
                        // The blacklist is tested first, so a user in both the blacklist and the
                        // authorized group is refused.
                        if (loggedInUsrGroupMemberships.Contains(strBlacklistGrpFDN))
                        {
                            throw new AccessDeniedException();
                        }
                    }

                    if (!loggedInUsrGroupMemberships.Contains(strAuthorizedGrpFDN))
                    {
                        throw new AccessDeniedException();
                    }
                }
                else
                {
                    string strNetBiosDomain = NETShare.GetMachineNetBiosDomain();
                    // Local requests look up the group in the machine's NetBIOS domain, e.g.
                    // domain CORP gives "CORP\Domain Admins", so they need domain-admin membership
                    // instead of the configured groups.
                    string strDomAdmGrpFDNName = UserAccountTranslation.GetObjectFDNFromNT4Account(strNetBiosDomain, strNetBiosDomain + "\\Domain Admins", true);
                    
                    if (!loggedInUsrGroupMemberships.Contains(strDomAdmGrpFDNName))
                    {
                        throw new AccessDeniedException();
                    }

                }

            }
            catch (AccessDeniedException)
            {
                // User does not belong to auth group, not authorized
                try { if (uBackEnd != null) uBackEnd.EndImpersonation(); } catch { }
                this.lblFailure.Text = "You are not authorized to use this service.";
                return;
            }
            catch
            {
                // User could not log in (not valid creds or some other error)
                try { if (uBackEnd != null) uBackEnd.EndImpersonation(); }
                catch { }
                this.lblFailure.Text = "Your login attempt was not successful. Please try again.";
                return;
            }

            // All ok - user logged in
            // Build the storage system
            try
            {
                // Stored before the storage build; pages derived from CCAuthenticatedUserPage
                // treat an authenticated request without this session value as an invalid session.
                LoggedInUser = uBackEnd;
                string loggedInUserHomeFolder; 
                Dictionary<string, string> loggedInUserStorageMappings;
                Dictionary<string, string> loggedInUserAuxFolders;
                Dictionary<string, string> loggedInUserCollabFolders;
                // Maps root hints to folder paths for FSOps; keys ignore case, and a later source
                // writing the same hint replaces the earlier path.
                Dictionary<string, string> rootHintMap = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                // HF starts empty so it exists even when the home-folder lookup throws; CS, AS and
                // SM below follow the same pattern.
                Session["HF"] = "";
                try
                {
                    loggedInUserHomeFolder = DSOps.GetLoggedInUserHomeFolder(uBackEnd);
                    Session["HF"] = loggedInUserHomeFolder;
                    // An exception from the lookup skips both the session value and this hint.
                    rootHintMap[FSOps.GetHomeFolderRootHint()] = loggedInUserHomeFolder;
                }
                catch { }
                Session["CS"] = new Dictionary<string, string>();
                if (Config.EnableFSFCollabStorage)
                {
                    try
                    {
                        loggedInUserCollabFolders = DSOps.GetLoggedInUserCollabFolders(uBackEnd,
                            loggedInUsrGroupMemberships);
                        // Ordered by folder path, the dictionary value, not by key; auxiliary
                        // folders below are ordered the same way.
                        var sortedLoggedInUserCollabFolders =
                            from entry in loggedInUserCollabFolders
                            orderby entry.Value ascending
                            select entry;
                        Session["CS"] = sortedLoggedInUserCollabFolders.ToDictionary(x => x.Key, x => x.Value);
                        foreach (KeyValuePair<string, string> kvp in sortedLoggedInUserCollabFolders)
                        {
                            rootHintMap[FSOps.GetCollabRootHint(kvp.Key)] = kvp.Value;
                        }
                    }
                    catch { }
                }

                Session["AS"] = new Dictionary<string, string>();
                {
                    if (Config.EnableFSFAuxStorage)
                    {
                        try
                        {
                            loggedInUserAuxFolders = DSOps.GetLoggedInUserAuxFolders(uBackEnd);
                            var sortedLoggedInUserAuxFolders = from entry in loggedInUserAuxFolders
                                                               orderby entry.Value ascending
                                                               select entry;
                            Session["AS"] = sortedLoggedInUserAuxFolders.ToDictionary(x => x.Key, x => x.Value);
                            foreach (KeyValuePair<string, string> kvp in sortedLoggedInUserAuxFolders)
                            {
                                rootHintMap[FSOps.GetAuxRootHint(kvp.Key)] = kvp.Value;
                            }

                        }
                        catch { }
                    }

                    Dictionary<string, AuroraStorageMapping> userStorageMappings =
                        new Dictionary<string, AuroraStorageMapping>(); // empty
                    {
                        {
                            try
                            {
                                // Deserialize (XML -> mappings held in memory)
                                var configMappings = AuroraStorageMapping.LoadFromFile(StorageMappingsPath);

                                // Sort by alias, as a form of customization we do before creating the storage system. 
                                var sortedMappings =
                                    from entry in configMappings
                                    orderby entry.Value.Alias ascending
                                    select entry;
                                foreach (var kvp in sortedMappings)
                                {
                                    // The per-mapping try means an account that cannot be resolved
                                    // drops only its own mapping.
                                    try
                                    {
                                        string groupFdn = UserAccountTranslation.GetObjectFDNFromNT4Account(Environment.UserDomainName, kvp.Value.Account, true);
                                        if (loggedInUsrGroupMemberships.Contains(groupFdn))
                                        {
                                            userStorageMappings[kvp.Key] = kvp.Value;
                                            rootHintMap[FSOps.GetStorageMappingRootHint(kvp.Key)] = kvp.Value.Path;
                                        }
                                    }
                                    catch { }
                                }

                            }
                            catch { }

                        }
                    }
                    // Written after the loop, so SM holds an empty dictionary when no mapping
                    // matched or the file failed to load.
                    Session["SM"] = userStorageMappings;

                }

                // Final step - build the storage system and redirect for real
                {
                    FSOps fs = new FSOps(true, true);
                    fs.SetRootHints(rootHintMap);
                    Session["FileSystem"] = fs;
                    // Issues a non-persistent forms authentication ticket for the impersonated
                    // Windows user name and redirects to the return URL or the default page.
                    System.Web.Security.FormsAuthentication.RedirectFromLoginPage(
                        uBackEnd.currentWindowsUsername, false);
                }
            }
            catch (Exception ex)
            {
                this.lblFailure.Text = ex.Message;
            }
            finally
            {
                // Runs on success too: impersonation ends here after the session is populated,
                // while the UserImpersonation object stays in session.
                if (uBackEnd != null)
                    uBackEnd.EndImpersonation();
            }
        }

    }
}
