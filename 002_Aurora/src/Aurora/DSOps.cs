using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Xml;
using System.Security.Principal;         
using CALMENO.Win32;

namespace Aurora {
	/// <summary>
	/// Directory/LDAP server operations performed under the logged-in user's impersonation.
	/// </summary>
	internal class DSOps {
		/// <summary>
		/// Get an ActiveDirectory entry by full-distinguished-name
		/// </summary>
		/// <param name="sFDN"></param>
		/// <returns></returns>
		public static DirectoryEntry GetObjectFromDS(UserImpersonation userImpersonation, string sFDN) {
			// Every method here requires an active impersonation, so directory binds run as the
			// logged-in user and not as the pool identity.
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			// The entry is bound without explicit credentials, so it uses the current impersonated
			// identity. The caller owns and must dispose it. A slash in a name is escaped, since it
			// separates the server from the name in an ADsPath.
			DirectoryEntry dirObj = new DirectoryEntry("LDAP://" + sFDN.Replace("/", "\\/"));
			return dirObj;
		}
		/// <summary>
		/// Get the ActiveDirectory entry for the current impersonated user
		/// </summary>
		public static DirectoryEntry GetLoggedInUserFromDS(UserImpersonation userImpersonation) {
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			// The FDN is resolved from the impersonated user's name within the process's current
			// domain.
			string userFdn = UserAccountTranslation.GetObjectFDNFromNT4Account(Environment.UserDomainName, userImpersonation.currentWindowsUsername, true);
			return GetObjectFromDS(userImpersonation, userFdn);
		}
		/// <summary>
		/// retrieve the user's home folder, if any
		/// </summary>
		public static string GetLoggedInUserHomeFolder(UserImpersonation userImpersonation) {
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			string retHome = "";
			// A missing homeDirectory makes Value null and ToString throws. The empty catch turns
			// that into an empty string.
			using (DirectoryEntry userEntry = GetLoggedInUserFromDS(userImpersonation)) {
				try {
					retHome = userEntry.Properties["homeDirectory"].Value.ToString();
				}
				catch {
				}
			}
			return retHome;
		}
		/// <summary>
		/// retrieve the user's profile folder, if any
		/// </summary>
		/// <param name="bUseV2">Whether to mandate v2 profiles</param>
		/// <returns></returns>
		public static string GetLoggedInUserProfilePath(UserImpersonation userImpersonation, bool bUseV2) {
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			string retProfile = "";
			using (DirectoryEntry userEntry = GetLoggedInUserFromDS(userImpersonation)) {
				try {
					retProfile = userEntry.Properties["profilePath"].Value.ToString();
					// The ".V2" suffix is added only when the attribute exists; a missing
					// profilePath still returns an empty string.
					if (bUseV2) {
						retProfile += ".V2";
					}
				}
				catch {
				}
			}
			return retProfile;
		}
		/// <summary>
		/// Using the user's IIS impersonation, retrieve the user's AuxiliaryStorage folders, if any. The returned dictionary has
		/// the folder tag as the 'key', and the full OS pathname as the 'value'. Only enabled entries are returned.
		/// </summary>
		/// <returns>The (potentially empty) list of auxiliary folders</returns>
		public static Dictionary<string, string> GetLoggedInUserAuxFolders(UserImpersonation userImpersonation) {
			// Only null is checked here, but GetLoggedInUserFromDS below still throws when no
			// impersonation is active.
			if (null == userImpersonation) {
				throw new ArgumentNullException("userImpersonation");
			}
			Dictionary<string, string> auxDictionary = new Dictionary<string, string>();
			using (DirectoryEntry userEntry = GetLoggedInUserFromDS(userImpersonation)) {
				try {
					List<string> auxEntries = new List<string>();
					// the attribute is either a single string or a multi-valued list
					string singleEntry = userEntry.Properties["ccx-FSFAuxiliaryStorage"].Value as string;
					// A single-valued attribute comes back as a string and a multi-valued one as
					// object[]. When the attribute is missing, multiEntries is null and the outer
					// catch returns an empty dictionary.
					if (null == singleEntry) {
						object[] multiEntries = userEntry.Properties["ccx-FSFAuxiliaryStorage"].Value as object[];
						foreach (object entryObj in multiEntries) {
							string entry = entryObj as string;
							// Blank values are skipped only in the multi-valued case; a single
							// blank value still reaches the XML parser and fails there.
							if (entry.Trim().Length > 0) {
								auxEntries.Add(entry);
							}
						}
					}
					else {
						auxEntries.Add(singleEntry);
					}
					foreach (string auxXml in auxEntries) {
						// Each entry is parsed on its own, so one malformed or incomplete XML
						// value drops only that entry.
						try {
							XmlDocument auxDoc = new XmlDocument();
							// With no resolver, external entities and DTDs in the attribute's XML
							// are not fetched.
							auxDoc.XmlResolver = null;
							auxDoc.LoadXml(auxXml);
							// Enabled must parse as an integer; any non-zero value counts as
							// enabled.
							bool bEnabled = int.Parse(auxDoc.SelectSingleNode("AuxXML/AuxDirective/Enabled").InnerText) != 0;
							if (bEnabled) {
								string managedPath = auxDoc.SelectSingleNode("AuxXML/ManagedPath").InnerText;
								string tag = auxDoc.SelectSingleNode("AuxXML/AuxDirective/Tag").InnerText;
								// A duplicate tag keeps the path of the later entry.
								auxDictionary[tag] = managedPath;
							}
						}
						catch {
						}
					}
				}
				catch {
				}
			}
			return auxDictionary;
		}
		/// <summary>
		/// Retrieve the FDNs of all groups the impersonated user belongs to.
		///   NOTE: we can't use any System.Security.Principal.NETGroup APIs to retrieve group membership, since
		/// these use the year-99 deprecated NetUserGetGlobalGroups Win32 API, which, while fully supported through
		/// Windows 2003, barfs on a Windows server 2008 domain ('The request is not supported.'). Instead, we use
		/// DirectoryEntry.RefreshCache, and look for the newer 'tokenGroups' directory property, which allows us to
		/// at least retrieve the group SID list for this user, and translate each SID to its FDN.
		/// </summary>
		/// <returns>The (potentially empty) list of group FDNs</returns>
		public static List<string> GetLoggedInUserGroupMemberships(UserImpersonation userImpersonation) {
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			List<string> groupFDNs = new List<string>();
			using (DirectoryEntry userEntry = GetLoggedInUserFromDS(userImpersonation)) {
				try {
					// tokenGroups is a constructed attribute, so it has to be requested explicitly
					// before it appears in Properties. It holds the transitive, nested group SIDs.
					userEntry.RefreshCache(new string[] { "tokenGroups" });
					foreach (byte[] sidBytes in userEntry.Properties["tokenGroups"]) {
						SecurityIdentifier groupSid = new SecurityIdentifier(sidBytes, 0);
						try {
							// A SID that cannot be translated, such as one from another domain, is
							// skipped without failing the whole list.
							string groupFdn = UserAccountTranslation.GetObjectFDNFromSid(Environment.UserDomainName, groupSid.ToString(), true);
							groupFDNs.Add(groupFdn);
						}
						catch {
						}
					}
				}
				catch {
				}
			}
			return groupFDNs;
		}
		/// <summary>
		/// Retrieve the user's collaboration folders, if any. The returned dictionary has the group's 'cn' as the 'key',
		/// and the group's managed path as the 'value'.
		/// </summary>
		/// <param name="groupFDNs">The optional list of group FDN pathnames; if NULL, will be retrieved here</param>
		/// <returns>The (potentially empty) list of collaboration folders</returns>
		public static Dictionary<string, string> GetLoggedInUserCollabFolders(UserImpersonation userImpersonation, List<string> groupFDNs = null) {
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			Dictionary<string, string> collabDictionary = new Dictionary<string,string>();
			// Callers that already hold the group list can pass it in to avoid a second
			// tokenGroups query.
			if (null == groupFDNs) {
				// this will retrieve all imputed groups no matter where in the tree they are located
				groupFDNs = GetLoggedInUserGroupMemberships(userImpersonation);
			}
			foreach (string fdn in groupFDNs) {
				try {
					using (DirectoryEntry groupObj = GetObjectFromDS(userImpersonation, fdn)) {
						string cn = groupObj.Properties["cn"].Value.ToString();
						// A group without ccx-FSFManagedPath throws here and is skipped. Groups
						// with the same cn keep the later path.
						collabDictionary[cn] = groupObj.Properties["ccx-FSFManagedPath"].Value.ToString();
					}
				}
				catch {
				}
			}
			return collabDictionary;
		}
		//
		// NOTE: You *MUST* run Aurora underneath the local account that was used to add the SeServiceLogonRight LSA privilege
		// for this admin task (via CC.Win32.LSAOps.AddOrRemoveAccountRights)...
		//
		/// <summary>
		/// Creates or resets an Aurora proxy account suitable for primary- and system-user username mapping.
		/// The easiest thing is to make this local on every directory server.
		/// </summary>
		/// <param name="sAcctDomain">NT domain in which to create the account</param>
		/// <param name="sAcctName">NT account name</param>
		/// <param name="bOverwrite">Whether to create-or-reset it (true); false fails whether or not it exists</param>
		/// <param name="sPassword">Newly assigned password for this account</param>
		public static void ProvisionProxyAccount(UserImpersonation userImpersonation, string sAcctDomain, string sAcctName, bool bOverwrite, out string sPassword) {
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			sPassword = "";
			LSAAccount account = new LSAAccount(sAcctDomain, sAcctName, LSAAccount.AccountType.User);
			bool bExisted = account.AccountExists();
			// With bOverwrite true, a missing account is created and an existing one gets a new
			// random password. With bOverwrite false the method always throws.
			if ((!bExisted) && (bOverwrite != false)) {
				if (!account.CreateAccount(out sPassword, "Aurora Proxy Account")) {
					throw new Exception("Unable to create Aurora proxy account: " + account.LastErrorString);
				}
			}
			else if ((bExisted) && (bOverwrite != false)) {
				if (!account.SetRandomPassword(out sPassword)) {
					throw new Exception("Unable to set Aurora proxy account password: " + account.LastErrorString);
				}
			}
			else if (!bOverwrite && !bExisted) {
				throw new Exception("Account '" + sAcctDomain + "\\" + sAcctName + "' does not exist");
			}
			else {
				throw new Exception("Account '" + sAcctDomain + "\\" + sAcctName + "' already exists");
			}
			// Runs for both the created and the reset account, so the property settings are
			// reapplied every time.
			if (!account.SetUserAccountProperties()) {  // password never expires, user can't change password
				throw new Exception("Unable to set Password Change Not Required to Aurora proxy account: " + account.LastErrorString);
			}
			List<string> listOfRights = new List<string>();
			// Only batch logon is granted, which is the right needed to log the account on for
			// impersonation.
			listOfRights.Add("SeBatchLogonRight");
			if (!account.SetLSAPrivileges(listOfRights)) {
				throw new Exception("Unable to grant LSA Privileges to Aurora proxy account: " + account.LastErrorString);
			}
		}
		//
		// NOTE: You *MUST* run Aurora underneath the local account that was used to add the SeServiceLogonRight LSA privilege
		// for this admin task (via CC.Win32.LSAOps.AddOrRemoveAccountRights)...
		//
		/// <summary>
		/// Creates or verifies the Authorized Users Library Group suitable for primary-user imputation.
		/// The easiest thing is to make this local on every directory server.
		/// </summary>
		/// <param name="sAcctDomain">NT domain in which to create the account</param>
		/// <param name="sAcctName">NT account name</param>
		/// <param name="bOverwrite">Whether to verify it exists (false) or create it if missing (true)</param>
		public static void ProvisionAuthUsersGroup(UserImpersonation userImpersonation, string sAcctDomain, string sAcctName, bool bOverwrite) {
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			LSAAccount account = new LSAAccount(sAcctDomain, sAcctName, LSAAccount.AccountType.Group);
			bool bExisted = account.AccountExists();
			// Unlike the proxy account, an existing group with bOverwrite false falls through
			// without any error and still gets the privileges.
			if ((!bExisted) && (bOverwrite != false)) {
				if (!account.CreateAccount("")) {
					throw new Exception("Unable to create Authorized Users Group '" + sAcctDomain + "\\" + sAcctName + "': " + account.LastErrorString);
				}
			}
			else if ((bExisted) && (bOverwrite != false)) {
				// the group already exists; only the privileges are granted below
			}
			else if (!bOverwrite && !bExisted) {
				throw new Exception("Authorized Users Group '" + sAcctDomain + "\\" + sAcctName + "' does not exist");
			}
			List<string> listOfRights = new List<string>();
			listOfRights.Add("SeBatchLogonRight");
			// The privilege is reapplied on every call, including when the group already existed.
			if (!account.SetLSAPrivileges(listOfRights)) {
				throw new Exception("Unable to grant LSA Privileges to Authorized Users Group '" + sAcctDomain + "\\" + sAcctName + "': " + account.LastErrorString);
			}
		}
		/// <summary>
		/// Verify the Authorized user group exists on our DC and is usable for impersonation
		/// </summary>
		/// <param name="sAcctDomain"></param>
		/// <param name="sAcctName"></param>
		public static void VerifyUsersGroup(UserImpersonation userImpersonation, string sAcctDomain, string sAcctName) {
			if ((null == userImpersonation) || (userImpersonation.Impersonating == false)) {
				throw new ArgumentException("No user account has been impersonated.");
			}
			LSAAccount account = new LSAAccount(sAcctDomain, sAcctName, LSAAccount.AccountType.Group);
			bool bExisted = account.AccountExists();
			if (!bExisted) {
				throw new Exception("Group '" + sAcctDomain + "\\" + sAcctName + "' does not exist");
			}
		}
	}
}
