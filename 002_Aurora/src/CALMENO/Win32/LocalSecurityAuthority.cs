/*
 * Grants and removes Windows LSA account rights, and creates and configures local accounts and
 * groups. LocalSecurityAuthority resolves an account name to a SID with two LookupAccountName
 * calls, the first only sizing the buffers. It then opens the local LSA policy, adds or removes
 * rights, and returns a Win32 error code in which 0 means success. LSAAccount holds a domain or
 * machine name, an account name and a type; SetLSAPrivileges passes each privilege through
 * SetRight, while the other methods use the WinNT ADSI provider through DirectoryEntry. LSAAccount
 * reports failure by returning false and setting LastError and LastErrorString rather than by
 * throwing.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.DirectoryServices.AccountManagement;

namespace CALMENO.Win32
{
	/**
	 * Helps manage and set local security authority privileges for accounts.
	 */
	public class LocalSecurityAuthority
	{
		/// <summary>
		/// Privilege names, passed as strings to SetRight and from there to LsaAddAccountRights.
		/// </summary>
		public const string SE_CREATE_TOKEN = "SeCreateTokenPrivilege";
		public const string SE_ASSIGNPRIMARYTOKEN = "SeAssignPrimaryTokenPrivilege"; 
		public const string SE_LOCK_MEMORY = "SeLockMemoryPrivilege";
		public const string SE_INCREASE_QUOTA = "SeIncreaseQuotaPrivilege";
		public const string SE_UNSOLICITED_INPUT = "SeUnsolicitedInputPrivilege";
		public const string SE_MACHINE_ACCOUNT = "SeMachineAccountPrivilege";
		public const string SE_TCB = "SeTcbPrivilege";
		public const string SE_SECURITY = "SeSecurityPrivilege";
		public const string SE_TAKE_OWNERSHIP = "SeTakeOwnershipPrivilege";
		public const string SE_LOAD_DRIVER = "SeLoadDriverPrivilege";
		public const string SE_SYSTEM_PROFILE = "SeSystemProfilePrivilege";
		public const string SE_SYSTEMTIME = "SeSystemtimePrivilege";
		public const string SE_PROF_SINGLE_PROCESS = "SeProfileSingleProcessPrivilege";
		public const string SE_INC_BASE_PRIORITY = "SeIncreaseBasePriorityPrivilege";
		public const string SE_CREATE_PAGEFILE = "SeCreatePagefilePrivilege";
		public const string SE_CREATE_PERMANENT = "SeCreatePermanentPrivilege";
		public const string SE_BACKUP = "SeBackupPrivilege";
		public const string SE_RESTORE = "SeRestorePrivilege";
		public const string SE_SHUTDOWN = "SeShutdownPrivilege";
		public const string SE_DEBUG = "SeDebugPrivilege";
		public const string SE_AUDIT = "SeAuditPrivilege";
		public const string SE_SYSTEM_ENVIRONMENT = "SeSystemEnvironmentPrivilege";
		public const string SE_CHANGE_NOTIFY = "SeChangeNotifyPrivilege";
		public const string SE_REMOTE_SHUTDOWN = "SeRemoteShutdownPrivilege";
		public const string SE_UNDOCK = "SeUndockPrivilege";
		public const string SE_SYNC_AGENT = "SeSyncAgentPrivilege";
		public const string SE_ENABLE_DELEGATION = "SeEnableDelegationPrivilege";
		public const string SE_MANAGE_VOLUME = "SeManageVolumePrivilege";
		public const string SE_IMPERSONATE = "SeImpersonatePrivilege";
		public const string SE_CREATE_GLOBAL = "SeCreateGlobalPrivilege";
		public const string SE_TRUSTED_CREDMAN_ACCESS = "SeTrustedCredManAccessPrivilege";
		public const string SE_RELABEL = "SeRelabelPrivilege";
		public const string SE_INC_WORKING_SET = "SeIncreaseWorkingSetPrivilege";
		public const string SE_TIME_ZONE = "SeTimeZonePrivilege";
		public const string SE_CREATE_SYMBOLIC_LINK = "SeCreateSymbolicLinkPrivilege";

		/// <summary>
		/// Logon rights follow the same path as privileges; the Deny variants are separate rights
		/// that are granted, not removals of the allow rights.
		/// </summary>
		public const string SE_INTERACTIVE_LOGON = "SeInteractiveLogonRight";
		public const string SE_NETWORK_LOGON = "SeNetworkLogonRight";
		public const string SE_BATCH_LOGON = "SeBatchLogonRight";
		public const string SE_SERVICE_LOGON = "SeServiceLogonRight";
		public const string SE_DENY_INTERACTIVE_LOGON = "SeDenyInteractiveLogonRight";
		public const string SE_DENY_NETWORK_LOGON = "SeDenyNetworkLogonRight";
		public const string SE_DENY_BATCH_LOGON = "SeDenyBatchLogonRight";
		public const string SE_DENY_SERVICE_LOGON = "SeDenyServiceLogonRight";
		public const string SE_REMOTE_INTERACTIVE_LOGON = "SeRemoteInteractiveLogonRight";
		public const string SE_DENY_REMOTE_INTERACTIVE_LOGON = "SeDenyRemoteInteractiveLogonRight";

		/// <summary>
		/// Holds no state; every operation is static.
		/// </summary>
		public LocalSecurityAuthority()
		{
		}

		/**
		 * Sets a privilege for the account whose name is taken in the string argument
		 * 'accountName' (for local or domain accounts).
		 */
		public static long SetRight(string accountName, string privilegeName)
		{
			// The result is a Win32 error code: from GetLastError if the SID lookup fails,
			// otherwise from LsaNtStatusToWinError for the open or add step. A value of 0 means
			// the right was added.
			long winErrorCode = 0;

			IntPtr pSid = IntPtr.Zero;
			int cbSid = 0;
			var referencedDomainName = new StringBuilder();
			int cbReferencedDomainName = 0;
			int use = 0;

			// Create buffers.
			Win32.Native.AdvApi32.LookupAccountName(string.Empty, accountName, pSid, ref cbSid, referencedDomainName, ref cbReferencedDomainName, ref use);
			// The first lookup, called with a zero-size SID buffer, only reports the required
			// sizes in cbSid and cbReferencedDomainName; its return value is ignored.
			referencedDomainName = new StringBuilder(cbReferencedDomainName);
			// Released through FreeHGlobal at the end; the early return after a failed lookup skips
			// that release.
			pSid = Marshal.AllocHGlobal(cbSid);

			// Obtain the SID of the specified account.
			bool retval = Win32.Native.AdvApi32.LookupAccountName(
				string.Empty,                // machine name
				accountName,                // account name
				pSid,						// SID
				ref cbSid,					// size of SID
				referencedDomainName,		// domain
				ref cbReferencedDomainName, // size of domain
				ref use						// type of account
			);
			// Reached when the second lookup cannot resolve the name, for example for an account
			// that does not exist.
			if (!retval)
			{
				winErrorCode = Win32.Native.Kernel32.GetLastError();
				return winErrorCode;
			}

			// Open the policy on the target system.
			Win32.Native.AdvApi32.LSA_UNICODE_STRING systemName;
			// A zeroed system name opens the policy on the local computer.
			systemName = new Win32.Native.AdvApi32.LSA_UNICODE_STRING();
			int policyDesiredAccess = 0x1FFF; // all specific policy access rights

			IntPtr hPolicy = IntPtr.Zero;
			Win32.Native.AdvApi32.LSA_OBJECT_ATTRIBUTES ObjectAttributes;
			ObjectAttributes = new Win32.Native.AdvApi32.LSA_OBJECT_ATTRIBUTES();
			// All members are zero, as LsaOpenPolicy expects for its object attributes.
			ObjectAttributes.Length = 0;
			ObjectAttributes.RootDirectory = IntPtr.Zero;
			ObjectAttributes.Attributes = 0;
			ObjectAttributes.SecurityDescriptor = IntPtr.Zero;
			ObjectAttributes.SecurityQualityOfService = IntPtr.Zero;

			uint resultPolicy = Win32.Native.AdvApi32.LsaOpenPolicy(ref systemName, ref ObjectAttributes, policyDesiredAccess, out hPolicy);
			// The NTSTATUS result is mapped to a Win32 code so that every return path reports the
			// same kind of value.
			winErrorCode = Win32.Native.AdvApi32.LsaNtStatusToWinError(resultPolicy);

			if (winErrorCode == 0)
			{
				// Now add the right to the account
				Win32.Native.AdvApi32.LSA_UNICODE_STRING[] userRights = new Win32.Native.AdvApi32.LSA_UNICODE_STRING[1];
				userRights[0] = new Win32.Native.AdvApi32.LSA_UNICODE_STRING();
				userRights[0].Buffer = Marshal.StringToHGlobalUni(privilegeName);
				// Lengths are in bytes: Length excludes the terminator and MaximumLength includes
				// it. For example, SE_BATCH_LOGON has 17 characters, giving 34 and 36.
				userRights[0].Length = (UInt16)(privilegeName.Length * UnicodeEncoding.CharSize);
				userRights[0].MaximumLength = (UInt16)((privilegeName.Length + 1) * UnicodeEncoding.CharSize);

				// The count of 1 must match the length of the userRights array.
				uint res = Win32.Native.AdvApi32.LsaAddAccountRights(hPolicy, pSid, userRights, 1);
				winErrorCode = Win32.Native.AdvApi32.LsaNtStatusToWinError(res);

				// Closed only inside this branch, because a handle exists only if the open
				// succeeded.
				Win32.Native.AdvApi32.LsaClose(hPolicy);
			}

			// Freed after the LSA call, which reads the SID from this buffer.
			Marshal.FreeHGlobal(pSid);

			return winErrorCode;
		}

		/**
		 * Removes all privileges for the account whose name is taken in the string argument
		 * 'accountName' (for local or domain accounts).
		 */
		public static long ClearAllRights(string accountName)
		{
			// Uses the same lookup and policy steps as SetRight but removes rights instead of
			// adding one; returns a Win32 error code, with 0 on success.
			long winErrorCode = 0;

			IntPtr pSid = IntPtr.Zero;
			int cbSid = 0;
			var referencedDomainName = new StringBuilder();
			int cbReferencedDomainName = 0;
			int use = 0;

			// Create buffers.
			Win32.Native.AdvApi32.LookupAccountName(string.Empty, accountName, pSid, ref cbSid, referencedDomainName, ref cbReferencedDomainName, ref use);
			referencedDomainName = new StringBuilder(cbReferencedDomainName);
			pSid = Marshal.AllocHGlobal(cbSid);

			// Obtain the SID of the specified account.
			bool retval = Win32.Native.AdvApi32.LookupAccountName(
				string.Empty,               // machine name
				accountName,                // account name
				pSid,                       // SID
				ref cbSid,                  // size of SID
				referencedDomainName,       // domain
				ref cbReferencedDomainName, // size of domain
				ref use                     // type of account
			);
			if (!retval)
			{
				winErrorCode = Win32.Native.Kernel32.GetLastError();
				return winErrorCode;
			}

			// Open the policy on the target system.
			Win32.Native.AdvApi32.LSA_UNICODE_STRING systemName;
			systemName = new Win32.Native.AdvApi32.LSA_UNICODE_STRING();
			int policyDesiredAccess = 0x1FFF; // all specific policy access rights

			IntPtr hPolicy = IntPtr.Zero;
			Win32.Native.AdvApi32.LSA_OBJECT_ATTRIBUTES ObjectAttributes;
			ObjectAttributes = new Win32.Native.AdvApi32.LSA_OBJECT_ATTRIBUTES();
			ObjectAttributes.Length = 0;
			ObjectAttributes.RootDirectory = IntPtr.Zero;
			ObjectAttributes.Attributes = 0;
			ObjectAttributes.SecurityDescriptor = IntPtr.Zero;
			ObjectAttributes.SecurityQualityOfService = IntPtr.Zero;

			uint resultPolicy = Win32.Native.AdvApi32.LsaOpenPolicy(ref systemName, ref ObjectAttributes, policyDesiredAccess, out hPolicy);
			winErrorCode = Win32.Native.AdvApi32.LsaNtStatusToWinError(resultPolicy);

			if (winErrorCode == 0)
			{
				// Now remove all rights from the account
				uint res = Win32.Native.AdvApi32.LsaRemoveAccountRights(hPolicy, pSid, true, null, 0);
				winErrorCode = Win32.Native.AdvApi32.LsaNtStatusToWinError(res);

				Win32.Native.AdvApi32.LsaClose(hPolicy);
			}

			Marshal.FreeHGlobal(pSid);

			return winErrorCode;
		}
	}

	/**
	 * Provides helper methods for adding, setting and/or removing properties of
	 * a local account or local group.
	 */
	public class LSAAccount
	{
		/// <summary>
		/// Chooses the ADSI schema class, User or Group, that GetSchemaClass passes to
		/// Children.Find and Children.Add.
		/// </summary>
		public enum AccountType
		{
			User,
			Group
		}

		/// <summary>
		/// Only the methods that call ClearLastError reset this, so after SetPassword or
		/// SetUserAccountProperties succeed it may still hold an earlier message. SetLSAPrivileges
		/// appends to it, so its message starts with a newline.
		/// </summary>
		public string LastErrorString
		{
			get { return _lastErrorString; }
		}

		/// <summary>
		/// Holds a Win32 code from SetLSAPrivileges, a COM ErrorCode from ADSI failures, or -1 for
		/// other exceptions; it is 0 after ClearLastError.
		/// </summary>
		public long LastError
		{
			get { return _lastError; }
		}

		private AccountType _accttype;
		private string _username = string.Empty;
		private string _domain = string.Empty;
		private string _lastErrorString = string.Empty;
		private long _lastError = 0;

		public LSAAccount(string domain, string samaccount, AccountType eAcctType = AccountType.User)
		{
			_username = samaccount;
			_domain = domain;
			_accttype = eAcctType;
		}

		/// <summary>
		/// Returns the ADSI class name matching _accttype; Find and Add look the entry up by this
		/// class.
		/// </summary>
		private string GetSchemaClass()
		{
			switch (_accttype)
			{
				case AccountType.User: return "User";
				case AccountType.Group: return "Group";
				default: return "Unknown";
			}
		}

		/// <summary>
		/// Grants the privileges in list order and stops at the first failure, leaving the earlier
		/// ones granted; returns true for an empty list.
		/// </summary>
		public bool SetLSAPrivileges(List<string> lstPrivileges)
		{
			ClearLastError();
			long winErroCode = 0;
			string accountName = _username;
			// For example, domain "HOST" and account "svc" give "HOST\svc"; with an empty domain
			// the bare name is looked up.
			if (_domain.Length > 0)
			{
				accountName = _domain + "\\" + _username;
			}

			foreach (string privilege in lstPrivileges)
			{
				winErroCode = LocalSecurityAuthority.SetRight(accountName, privilege);
				if (0 != winErroCode)
				{
					_lastErrorString += "\nError setting privilege '" + privilege + "': " + winErroCode;
					_lastError = winErroCode;
					return (false);
				}
			}

			return (true);
		}

		/// <summary>
		/// Marked obsolete with error set to true, so any call is a compile error; the method only
		/// bundles six privileges for SetLSAPrivileges.
		/// </summary>
		[Obsolete("This privileges set in this function were originally designed for Kanaka eDir on Windows. Please set these privilileges per application, instead.", true)]
		public bool SetProxyAccountLSAPrivileges()
		{
			List<string> privileges = new List<string>();
			privileges.Add(LocalSecurityAuthority.SE_IMPERSONATE);
			privileges.Add(LocalSecurityAuthority.SE_CHANGE_NOTIFY);
			privileges.Add(LocalSecurityAuthority.SE_BATCH_LOGON);
			privileges.Add(LocalSecurityAuthority.SE_SECURITY);
			privileges.Add(LocalSecurityAuthority.SE_CREATE_TOKEN);
			privileges.Add(LocalSecurityAuthority.SE_SYNC_AGENT);

			return (SetLSAPrivileges(privileges));
		}

		/// <summary>
		/// Adds the account to the local Administrators group unless a member with the same name is
		/// already present; returns false with LastError -1 on any exception.
		/// </summary>
		public bool AddBuiltinAdministratorMembership()
		{
			ClearLastError();
			try
			{
				System.Security.Principal.SecurityIdentifier builtinAdministratorsSid = new System.Security.Principal.SecurityIdentifier("S-1-5-32-544");
				// Translating the well-known SID gives the group name in the system's own
				// language, for example "BUILTIN\Administrators", of which only the part after the
				// backslash is kept.
				System.Security.Principal.NTAccount acct = (System.Security.Principal.NTAccount)builtinAdministratorsSid.Translate(typeof(System.Security.Principal.NTAccount));
				string[] accountParts = acct.Value.Split('\\');
				// A name without a backslash has no group part; the exception is caught below and
				// turned into a false result.
				if (accountParts.Length < 2)
				{
					throw new Exception("Invalid built-in account name for Administrators group: '" + acct.Value + "'");
				}
				string administratorsGroupName = accountParts[1];
				// Find throws if the group or the account is missing, which also ends in the catch
				// block.
				using (System.DirectoryServices.DirectoryEntry machineEntry = new System.DirectoryServices.DirectoryEntry(string.Format("WinNT://{0}", _domain)))
				using (System.DirectoryServices.DirectoryEntry group = machineEntry.Children.Find(administratorsGroupName, "Group"))
				using (System.DirectoryServices.DirectoryEntry account = machineEntry.Children.Find(_username, GetSchemaClass()))
				{
					// Already a member?
					bool bAlreadyMember = false;
					foreach (object member in (System.Collections.IEnumerable)group.Invoke("Members", new object[0]))
					{
						using (System.DirectoryServices.DirectoryEntry uEntry = new System.DirectoryServices.DirectoryEntry(member))
						{
							// Compares names case-insensitively so that an existing membership is
							// not added a second time.
							if (uEntry.Name.Equals(account.Name, StringComparison.OrdinalIgnoreCase))
							{
								bAlreadyMember = true;
								break;
							}
						}
					}
					if (!bAlreadyMember)
					{
						// Add takes the account's ADsPath, not its name.
						group.Invoke("Add", new object[] { account.Path });
					}
				}
			}
			catch (Exception ex)
			{
				_lastError = -1;
				_lastErrorString = "Error adding service account to built-in Adminsitrators group: " + ex.Message;
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// Find throws when the entry is missing, so the normal not-found result is false with the
		/// COM ErrorCode in LastError; the method returns true only when Find returns.
		/// </summary>
		public bool AccountExists()
		{
			bool bSuccess = false;
			ClearLastError();

			System.DirectoryServices.DirectoryEntry machineEntry = null;
			try
			{
				machineEntry = new System.DirectoryServices.DirectoryEntry(string.Format("WinNT://{0}", _domain));
				using (System.DirectoryServices.DirectoryEntry entry = machineEntry.Children.Find(_username, GetSchemaClass()))
				{
					bSuccess = true;
				}
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				_lastError = ex.ErrorCode;
				_lastErrorString = ex.Message;
			}
			catch (System.Exception ex)
			{
				_lastError = -1;
				_lastErrorString = ex.Message;
			}
			finally
			{
				// machineEntry is created inside the try and outside any using block, so it is
				// disposed here.
				if (null != machineEntry)
				{
					machineEntry.Dispose();
				}
			}

			return (bSuccess);
		}

		/// <summary>
		/// Generates a password and discards it, so the caller has no way to read the password of a
		/// user created here.
		/// </summary>
		public bool CreateAccount(string description = "")
		{
			string junkPass = "";
			return(CreateAccount(out junkPass, description));
		}

		/// <summary>
		/// Creates the entry under the WinNT container and commits it. Users get a new random
		/// password, groups get none, and both get the description.
		/// </summary>
		public bool CreateAccount(out string password, string description = "")
		{
			ClearLastError();
			bool bSuccess = false;
			// Set before the try so that the out value is defined on every path; once a password
			// is generated it stays in password even if the commit later fails.
			password = "";

			using (System.DirectoryServices.DirectoryEntry machineEntry = new System.DirectoryServices.DirectoryEntry(string.Format("WinNT://{0}", _domain)))
			{
				try
				{
					using (System.DirectoryServices.DirectoryEntry entry = machineEntry.Children.Add(_username, GetSchemaClass()))
					{
						if (AccountType.User == _accttype)
						{
							// The password is applied before CommitChanges, so it is part of the
							// same creation.
							password = GenerateRandomPassword();
							entry.Invoke("SetPassword", new object[] { password });

						}
						entry.Properties["Description"].Value = description;
						entry.CommitChanges();
						bSuccess = true;
					}
				}
				catch (System.Runtime.InteropServices.COMException comEx)
				{
					_lastErrorString = "COM error " + comEx.ErrorCode + ": " + comEx.Message;
					_lastError = comEx.ErrorCode;
				}
				catch (System.Exception ex)
				{
					_lastErrorString = "Failed to add user: " + ex.Message;
					_lastError = -1;
				}
			}

			return (bSuccess);
		}

		/// <summary>
		/// The out password is set even when SetPassword fails and returns false.
		/// </summary>
		public bool SetRandomPassword(out string password)
		{
			password = GenerateRandomPassword();
			return (SetPassword(password));
		}

		/// <summary>
		/// Looks up the existing entry, invokes SetPassword and commits; on an error it stores the
		/// message with the stack trace appended.
		/// </summary>
		public bool SetPassword(string password)
		{
			bool bSuccess = false;
			System.DirectoryServices.DirectoryEntry entry = null;
			try
			{
				using (System.DirectoryServices.DirectoryEntry machineEntry = new System.DirectoryServices.DirectoryEntry(string.Format("WinNT://{0}", _domain)))
				{
					entry = machineEntry.Children.Find(_username, GetSchemaClass());
					entry.Invoke("SetPassword", new object[] { password });
					entry.CommitChanges();
					bSuccess = true;
				}
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				_lastError = comEx.ErrorCode;
				_lastErrorString = comEx.Message;
				_lastErrorString += comEx.StackTrace;
			}
			catch (System.Exception ex)
			{
				_lastError = -1;
				_lastErrorString = ex.Message;
				_lastErrorString += ex.StackTrace;
			}
			finally
			{
				// entry is declared outside the using block, so it needs its own dispose here.
				if (null != entry)
				{
					entry.Dispose();
				}
			}
			return (bSuccess);
		}

		/// <summary>
		/// Rewrites UserFlags so that the account is enabled, requires a password, has no expired
		/// password, and has a password that never expires.
		/// </summary>
		public bool SetUserAccountProperties()
		{
			bool bSuccess = false;
			System.DirectoryServices.DirectoryEntry entry = null;

			try
			{
				const uint ADS_UF_ACCOUNTDISABLE = 0x2;
				const uint ADS_UF_DONT_EXPIRE_PASSWD = 0x10000;
				const uint ADS_UF_PASSWD_NOTREQD = 0x20;
				const uint ADS_UF_PASSWORD_EXPIRED = 0x800000;

				using (System.DirectoryServices.DirectoryEntry machineEntry = new System.DirectoryServices.DirectoryEntry(string.Format("WinNT://{0}", _domain)))
				{
					entry = machineEntry.Children.Find(_username, GetSchemaClass());
					int userFlags = (int)entry.Properties["UserFlags"].Value;
					// For example, flags 0x22 (disabled and no password needed) become 0x0 after
					// clearing and 0x10000 after setting; the expired bit is already clear, so
					// 0x10000 is written.
					userFlags &= ~(int)ADS_UF_ACCOUNTDISABLE;
					userFlags &= ~(int)ADS_UF_PASSWD_NOTREQD;
					userFlags |= (int)ADS_UF_DONT_EXPIRE_PASSWD;
					userFlags &= ~(int)ADS_UF_PASSWORD_EXPIRED;

					// Only the four flags above change; all other bits carry over from the value
					// that was read.
					entry.Properties["UserFlags"].Value = userFlags;
					entry.CommitChanges();
					bSuccess = true;
				}
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				_lastError = comEx.ErrorCode;
				_lastErrorString = comEx.Message;
				_lastErrorString += comEx.StackTrace;
			}
			catch (System.Exception ex)
			{
				_lastError = -1;
				_lastErrorString = ex.Message;
				_lastErrorString += ex.StackTrace;
			}
			finally
			{
				if (null != entry)
				{
					entry.Dispose();
				}
			}

			return (bSuccess);
		}

		/// <summary>
		/// Called at the start of the methods that should report errors from a clean state.
		/// </summary>
		private void ClearLastError()
		{
			_lastErrorString = string.Empty;
			_lastError = 0;
		}

		/// <summary>
		/// Builds a 32-character password. Each character first picks one of the three sets with
		/// equal chance, then a character from that set, so a given password may lack one of the
		/// classes.
		/// </summary>
		public static string GenerateRandomPassword()
		{
			string strPass = string.Empty;
			char[] chars = "abcdefghijklmnopqrstuvwxyz".ToCharArray();
			char[] charsUpper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
			char[] numeralsAndPunc = "!@#$%^*()_-+=;:[]{}/?.~".ToCharArray();

			using (RandomNumberGenerator rng = new RNGCryptoServiceProvider())
			{
				while (strPass.Length < 32)
				{
					// NextRandom(rng, 1, 4) returns 1, 2 or 3, so every pass matches a case and
					// adds exactly one character.
					switch (NextRandom(rng, 1, 4))
					{
						case 1:
							strPass += chars[NextRandom(rng, 0, chars.Length)];
							break;
						case 2:
							strPass += charsUpper[NextRandom(rng, 0, charsUpper.Length)];
							break;
						case 3:
							strPass += numeralsAndPunc[NextRandom(rng, 0, numeralsAndPunc.Length)];
							break;
					}
				}
			}

			return strPass;
		}

		/// <summary>
		/// Returns a value in [minValue, maxValue) by rejection sampling. maxValue must be greater
		/// than minValue, because a range of 0 makes the modulo throw DivideByZeroException.
		/// </summary>
		private static int NextRandom(RandomNumberGenerator rng, int minValue, int maxValue)
		{
			uint range = (uint)(maxValue - minValue);
			// limit is a multiple of range, so values below it fall evenly onto each remainder.
			// For example, range 26 gives 4294967274, and draws at or above it are retried; range
			// 3 rejects only uint.MaxValue.
			uint limit = uint.MaxValue - (uint.MaxValue % range);
			byte[] buffer = new byte[4];
			uint value;
			do
			{
				rng.GetBytes(buffer);
				value = BitConverter.ToUInt32(buffer, 0);
			} while (value >= limit);
			return minValue + (int)(value % range);
		}
	}
}
