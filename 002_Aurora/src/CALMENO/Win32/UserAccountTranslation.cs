using System;
using System.Text;
using System.Runtime.InteropServices;


namespace CALMENO.Win32 {
    class UserAccountTranslation {

        // Constants used in SID/NT4/FDN Name translation
        const Int32 NO_ERROR = 0;
        /// <summary>
        /// Win32 code meaning the supplied buffers were too small; the required sizes come back
        /// through the count arguments.
        /// </summary>
        const Int32 ERROR_INSUFFICIENT_BUFFER = 122;
        /// <summary>
        /// Win32 code meaning the SID has no account name that the lookup host can resolve.
        /// </summary>
        const Int32 ERROR_NONE_MAPPED = 1332;


        /// <summary>
        /// Translates the given user account SID to a NT4 user account name for the given host.
        /// </summary>
        /// <param name="sServer">A server name with "\\" in front (or null for localhost).</param>
        /// <param name="sSID">SID of account to translate (usually as .ToString() of System.Security.Principal.SecurityIdentifier, can optionally have "*S-" in front).</param>
        /// <param name="eSIDType">Type of SID is returned with this out parameter.</param>
        /// <returns>NT4 user account name (domain\username) for the given SID.</returns>
        public static string GetNT4AccountFromSid(string sServer, string sSID, out Native.AdvApi32.SID_NAME_USE eSIDType) {
            // get SID in binary form
            System.Security.Principal.SecurityIdentifier oSID = new System.Security.Principal.SecurityIdentifier(sSID.TrimStart('*'));
            // The buffer must be exactly BinaryLength bytes, because GetBinaryForm writes the
            // whole SID from offset zero.
            byte[] arrSID = new byte[oSID.BinaryLength];
            oSID.GetBinaryForm(arrSID, 0);

            // The SecurityIdentifier constructor throws on a malformed SID string before any
            // native call is made.
            return GetNT4AccountFromSid(sServer, arrSID, out eSIDType);
        }


        /// <summary>
        /// Translates the given binary SID to a NT4 user account name for the given host.
        /// </summary>
        /// <param name="sServer">A server name with "\\" in front (or null for localhost).</param>
        /// <param name="arrSID">SID of account to translate as binary array of bytes.</param>
        /// <param name="eSIDType">Type of SID is returned with this out parameter.</param>
        /// <returns>NT4 user account name (domain\username) for the given SID.</returns>
        public static string GetNT4AccountFromSid(string sServer, byte[] arrSID, out Native.AdvApi32.SID_NAME_USE eSIDType) {
        
            // matches structure in the arguments of Native.AdvApi32.LookupAccountSid()
            StringBuilder sb_Name = new StringBuilder();
            // The capacity of an empty StringBuilder is small, so the first call may fail with
            // ERROR_INSUFFICIENT_BUFFER and report the needed size in cchName.
            uint cchName = (uint)sb_Name.Capacity;
            StringBuilder sb_ReferencedDomainName = new StringBuilder();
            uint cchReferencedDomainName = (uint)sb_ReferencedDomainName.Capacity;
            // Stays NO_ERROR only if one of the two lookups succeeds, and that decides between
            // returning and throwing below.
            int Win32ErrorCode = NO_ERROR;
            if (!Native.AdvApi32.LookupAccountSid(sServer, arrSID, sb_Name, ref cchName, sb_ReferencedDomainName, ref cchReferencedDomainName, out eSIDType)) {
                Win32ErrorCode = Marshal.GetLastWin32Error();
                // if first call fails due to insufficient buffer, enlarge buffers and call again
                if (Win32ErrorCode == ERROR_INSUFFICIENT_BUFFER) {
                    // After the failed call, cchName and cchReferencedDomainName hold the required
                    // character counts, so the builders are grown to fit before the retry.
                    sb_Name.EnsureCapacity((int)cchName);
                    sb_ReferencedDomainName.EnsureCapacity((int)cchReferencedDomainName);
                    Win32ErrorCode = NO_ERROR;
                    // Only one retry is made; if this call fails as well, its error code is kept
                    // and turned into an exception.
                    if (!Native.AdvApi32.LookupAccountSid(sServer, arrSID, sb_Name, ref cchName, sb_ReferencedDomainName, ref cchReferencedDomainName, out eSIDType)) {
                        Win32ErrorCode = Marshal.GetLastWin32Error();
                    }
                }
            }

            // throw exception if error
            if (Win32ErrorCode != NO_ERROR) {
                switch (Win32ErrorCode) {
                    // An unmapped SID gets a fixed message instead of the system text.
                    case ERROR_NONE_MAPPED:
                        throw new UserAccountTranslationException("No mapping between account names and SIDs was done.");
                    default:
                        String sMessageText = "";
                        try {
                            // GetErrorMessage throws when FormatMessage returns zero, and the
                            // catch below then builds a message that holds the raw error code.
                            sMessageText = Native.GetErrorMessage(Win32ErrorCode);
                        }
                        catch { // error message not found => fill with info that is known
                            sMessageText = "No mapping between account names and SIDs was done. System error code: " + Win32ErrorCode + ".";
                        }
                        throw new UserAccountTranslationException(sMessageText);
                }
            } else {
                // The result is always DOMAIN\name, even when the referenced domain comes back
                // empty.
                return sb_ReferencedDomainName.ToString() + "\\" + sb_Name.ToString();
            }
        }


        /// <summary>
        /// Compute the FDN (fully distinguished name) of an object based on its SID.
        /// </summary>
        /// <param name="sHostServerOrDomainDNS">Host server or domain in DNS format owning the account (local computer account or local/global domain account).</param>
        /// <param name="sSID">SID of account which user's FDN is to be resolved as SID in string format.</param>
        /// <param name="bHostIsDomainDNS">True if the host is given as a domain in DNS format, false if it is a server name.</param>
        /// <returns>FDN of user account in form of CN={UserName},CN={RestOfContainers}.</returns>
        public static string GetObjectFDNFromSid(string sHostServerOrDomainDNS, string sSID, bool bHostIsDomainDNS) {
            ActiveDs.IADsNameTranslate tran = null;
            string sFDN = "";
            try {
                // Resolves the ADSI NameTranslate COM class by ProgID; it returns null when the
                // class is not registered.
                Type nameTranslateType = Type.GetTypeFromProgID("NameTranslate"); // get type instance for "NameTranslate" COM object
                if (nameTranslateType == null)
                    throw new Exception("Cannot create instance of the " + "IADSNameTranslate COM interface.");
                tran = Activator.CreateInstance(nameTranslateType) as ActiveDs.IADsNameTranslate; // create new instance
                if (tran == null)
                    throw new Exception("Cannot create instance of the " + "IADSNameTranslate COM interface.");
                string sDomain = sHostServerOrDomainDNS;
                if (!bHostIsDomainDNS) {
                    // A server name is resolved through DNS, and everything after the first dot of
                    // its full host name is taken as the domain; for example host.corp.example
                    // gives corp.example.
                    string sFQDN = System.Net.Dns.GetHostEntry(sHostServerOrDomainDNS).HostName;
                    // When the resolved host name has no dot, IndexOf returns -1, so the whole
                    // host name is used as the domain.
                    sDomain = sFQDN.Substring(sFQDN.IndexOf('.') + 1);
                }
                // Must be set before Init so that lookups in other domains follow referrals.
                tran.ChaseReferral = 1; // chase after referral for remote machines
                // Init must come before Set and Get, which work against the provider chosen here.
                tran.Init(1, sDomain); // initialization for using the domain controller for lookups before usage
                // The numeric name types passed to Set and Get select the input and output
                // formats, so changing them changes what is translated.
                tran.Set(12, sSID); // set the SID to be translated
                // Get does the actual directory lookup and returns the distinguished name in the
                // format asked for.
                sFDN = tran.Get(1); // configure the object and make user account FDN available
                return sFDN;
            }
            catch (Exception e) {
                // Every failure, including DNS and COM errors, is wrapped with the SID in the
                // message, and the original error is kept as the inner exception.
                throw new UserAccountTranslationException("Cannot translate SID " + sSID + " to FDN.", e);
            }
            finally {
                // Released in finally so that the COM object is freed on both the success path and
                // the exception path.
                if (tran != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(tran);
            }
        }


        /// <summary>
        /// Compute the FDN (fully distinguished name) of an object based on its NT4 compatible account name.
        /// </summary>
        /// <param name="sHostServerOrDomainDNS">Host server or domain in DNS format owning the account (local computer account or local/global domain account).</param>
        /// <param name="sNT4Account">Name of account which FDN is to be resolved in NT4 form: "{DOMAIN}\{USERNAME}".</param>
        /// <param name="bHostIsDomainDNS">True if the host is given as a domain in DNS format, false if it is a server name.</param>
        /// <returns>FDN of user account in form of CN={UserName},CN={RestOfContainers}.</returns>
        public static string GetObjectFDNFromNT4Account(string sHostServerOrDomainDNS, string sNT4Account, bool bHostIsDomainDNS) {
            ActiveDs.IADsNameTranslate tran = null;
            string sFDN = "";
            try {
                Type nameTranslateType = Type.GetTypeFromProgID("NameTranslate"); // get type instance for "NameTranslate" COM object
                if (nameTranslateType == null)
                    throw new Exception("Cannot create instance of the " + "IADSNameTranslate COM interface.");
                tran = Activator.CreateInstance(nameTranslateType) as ActiveDs.IADsNameTranslate; // create new instance
                if (tran == null)
                    throw new Exception("Cannot create instance of the " + "IADSNameTranslate COM interface.");
                string sDomain = sHostServerOrDomainDNS;
                if (!bHostIsDomainDNS) {
                    string sFQDN = System.Net.Dns.GetHostEntry(sHostServerOrDomainDNS).HostName;
                    sDomain = sFQDN.Substring(sFQDN.IndexOf('.') + 1);
                }
                tran.ChaseReferral = 1; // chase after referral for remote machines
                tran.Init(1, sDomain); // initialization for using the domain controller for lookups before usage
                // The name passed in is expected as DOMAIN\USERNAME, matching what
                // GetNT4AccountFromSid returns.
                tran.Set(3, sNT4Account); // set user account name - aka SAMAccountName
                sFDN = tran.Get(1); // configure the object and make user account FDN available
                return sFDN;
            }
            catch (Exception e) {
                // Wraps every inner failure, and the account name is included for diagnosis.
                throw new UserAccountTranslationException("Cannot translate NT4 Account " + sNT4Account + " to FDN.", e);
            }
            finally {
                // We have to release Interop based COM reference manually: we do not know when garbage collector could step in alone.
                if (tran != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(tran);
            }
        }
        #region Exceptions
        /// <summary>
        /// Carries a failed translation; when one is given, the underlying exception is kept as the
        /// inner exception.
        /// </summary>
        public class UserAccountTranslationException : Exception {
            public UserAccountTranslationException(String message) : base(message) { }

            public UserAccountTranslationException(String message, Exception ex) : base(message, ex) { }
        }
        #endregion
    }
}
