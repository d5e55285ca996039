/*
 * Wraps Win32 calls from kernel32 and advapi32 for loading libraries, closing handles, logging
 * users on, managing LSA account rights and translating between SIDs and account names, and turns
 * Win32 error codes into text. GetErrorMessage has FormatMessage allocate the text and frees it
 * with LocalFree, so callers get a managed string and no native buffer is left behind.
 * Win32Exception builds a message that ends in the Win32 error number, either reading the code
 * itself or taking one from the caller. Imports marked SetLastError expect callers to read
 * Marshal.GetLastWin32Error straight after a failed call, as the impersonation and translation
 * code does.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace CALMENO.Win32 {
    public class Native {

        #region Generic functions

        /// <summary>
        /// Returns the system text for a Win32 error code, looked up in the system message table
        /// with inserts ignored, so any %1-style placeholders in the text come back unfilled.
        /// Throws when the system has no text for the code; the translation code catches this and
        /// builds its own message.
        /// </summary>
        public static string GetErrorMessage(int errorCode) {
            int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
            int FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
            int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
            // With the allocate flag this is the minimum size the system allocates, not a cap, so
            // longer messages still come back whole.
            int nMessageSize = 255;
            IntPtr lpMsgBuf = IntPtr.Zero;

            int dwFlags = FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS;
            IntPtr lpSource = IntPtr.Zero;
            IntPtr lpArguments = IntPtr.Zero;

            // lpMsgBuf goes by ref because the allocate flag makes FormatMessage write a pointer
            // to its own buffer there; language 0 lets the system choose the language, and the
            // return value is the count of characters written, 0 on failure.
            int retVal = Native.Kernel32.FormatMessage(dwFlags, lpSource, errorCode, 0, ref lpMsgBuf, nMessageSize, lpArguments);
            if (retVal == 0) {
                throw new Exception("Failed to format message for error code " + errorCode + ". ");
            }

            // The system allocated the text with LocalAlloc, so it is read and then freed here.
            string sMessage = Marshal.PtrToStringAnsi(lpMsgBuf, retVal);
            Native.Kernel32.LocalFree(lpMsgBuf);
            return sMessage;
        }
        #endregion


        #region kernel32.dll imports methods
        /// ------------------------------------------------------------------------------------
        /// <summary>
        /// Imports methods dealing with internal windows components
        /// </summary>
        /// ------------------------------------------------------------------------------------
        public class Kernel32 {
            /// <summary>
            /// Flag for LoadLibraryEx: given a full path, the DLL's dependencies are searched for
            /// starting from that DLL's folder rather than the application's folder.
            /// </summary>
            public const int LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008;
            /// <summary>
            /// Returns IntPtr.Zero on failure; hNULL is reserved and has to be IntPtr.Zero, and
            /// each loaded module is given back with FreeLibrary.
            /// </summary>
            [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr LoadLibraryEx(string dllToLoad, IntPtr hNULL, int nFlags);
            [DllImport("kernel32.dll")]
            public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);
            [DllImport("kernel32.dll")]
            public static extern bool FreeLibrary(IntPtr hModule);
            [DllImport("kernel32.dll")]
            public static extern int GetLastError();
            /// ------------------------------------------------------------------------------------
            [DllImport("kernel32.dll", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Auto)]
            public static extern bool CloseHandle(IntPtr handle);

            /// <summary>
            /// No CharSet is set, so the default ANSI marshalling binds FormatMessageA, which is
            /// why GetErrorMessage reads the buffer with PtrToStringAnsi.
            /// </summary>
            [DllImport("kernel32.dll")]
            public static extern int FormatMessage(int dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, ref IntPtr lpBuffer, int nSize, IntPtr Arguments);
            [DllImport("kernel32.dll")]
            public static extern IntPtr LocalFree(IntPtr hMem);
        }
        #endregion

        #region Advapi32.dll imports methods
        public class AdvApi32 {

            #region User Impersonation
            /// <summary>
            /// Batch logon requires the account to hold the batch logon right; the default provider
            /// is the system's standard logon provider.
            /// </summary>
            public const int LOGON32_LOGON_BATCH = 4;
            public const int LOGON32_PROVIDER_DEFAULT = 0;

            /// <summary>
            /// SecurityImpersonation level, passed to DuplicateToken so the copy can be used to act
            /// as the user on this machine.
            /// </summary>
            public const int SECURITY_IMPERSONATION_LEVEL_Impersonation = 2;

            /// <summary>
            /// CharSet.Auto with ExactSpelling marshals the strings as UTF-16 to match the W entry
            /// point. On success phToken holds a token the caller owns and must close with
            /// CloseHandle.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
            public static extern bool LogonUserW(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

            /// <summary>
            /// The new handle in DuplicateTokenHandle is separate from the original, and each of
            /// them has to be closed with CloseHandle.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
            public static extern bool DuplicateToken(IntPtr ExistingTokenHandle, int SECURITY_IMPERSONATION_LEVEL, ref IntPtr DuplicateTokenHandle);
            #endregion

            #region Account Grant/Remove rights


            /// <summary>
            /// Each value is a single bit, so values combine with bitwise OR; the long result must
            /// be cast to the Int32 that LsaOpenPolicy takes.
            /// </summary>
            public enum LSAAccessPolicy : long {
                POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
                POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
                POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
                POLICY_TRUST_ADMIN = 0x00000008L,
                POLICY_CREATE_ACCOUNT = 0x00000010L,
                POLICY_CREATE_SECRET = 0x00000020L,
                POLICY_CREATE_PRIVILEGE = 0x00000040L,
                POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
                POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
                POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
                POLICY_SERVER_ADMIN = 0x00000400L,
                POLICY_LOOKUP_NAMES = 0x00000800L,
                POLICY_NOTIFICATION = 0x00001000L
            }
            /// <summary>
            /// Length and MaximumLength count bytes, not characters, and Buffer need not end in a
            /// null: "SeServiceLogonRight" has 19 characters, so Length is 38.
            /// </summary>
            public struct LSA_UNICODE_STRING {

                public UInt16 Length;
                public UInt16 MaximumLength;
                public IntPtr Buffer;
            }
            /// <summary>
            /// LsaOpenPolicy does not use these members but expects them zeroed, which a default
            /// instance already is.
            /// </summary>
            public struct LSA_OBJECT_ATTRIBUTES {

                public int Length;
                public IntPtr RootDirectory;
                public LSA_UNICODE_STRING ObjectName;
                public UInt32 Attributes;
                public IntPtr SecurityDescriptor;
                public IntPtr SecurityQualityOfService;
            }

            /// <summary>
            /// Returns an NTSTATUS, 0 on success, instead of setting the last error; convert a
            /// failure with LsaNtStatusToWinError before formatting it, and release the handle with
            /// LsaClose.
            /// </summary>
            [DllImport("advapi32.dll", PreserveSig = true)]
            public static extern UInt32 LsaOpenPolicy(ref LSA_UNICODE_STRING SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes, Int32 DesiredAccess, out IntPtr PolicyHandle);

            /// <summary>
            /// Also returns an NTSTATUS; CountOfRights must equal the number of entries in
            /// UserRights.
            /// </summary>
            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern UInt32 LsaAddAccountRights(IntPtr PolicyHandle, IntPtr AccountSid, LSA_UNICODE_STRING[] UserRights, UInt32 CountOfRights);

            /// <summary>
            /// With bDeleteAllRights true every right is removed and UserRights is ignored.
            /// </summary>
            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern UInt32 LsaRemoveAccountRights(IntPtr PolicyHandle, IntPtr AccountSid, bool bDeleteAllRights, LSA_UNICODE_STRING[] UserRights, UInt32 CountOfRights);

            [DllImport("advapi32")]
            public static extern void FreeSid(IntPtr pSid);
            #endregion

            #region SID & Domain/Account Name translation methods

            /// <summary>
            /// Numbered from 1, so SidTypeGroup is 2 and SidTypeComputer is 9.
            /// </summary>
            public enum SID_NAME_USE : int {
                SidTypeUser = 1,
                SidTypeGroup,
                SidTypeDomain,
                SidTypeAlias,
                SidTypeWellKnownGroup,
                SidTypeDeletedAccount,
                SidTypeInvalid,
                SidTypeUnknown,
                SidTypeComputer
            }


            /// <summary>
            /// Meant to be called twice: a first call with psid IntPtr.Zero and cbsid 0 fails with
            /// ERROR_INSUFFICIENT_BUFFER and writes the SID size in bytes and the domain length in
            /// characters that the second call needs.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern Boolean LookupAccountName(
                String lpSystemName,
                String lpAccountName,
                IntPtr psid,
                ref Int32 cbsid,
                StringBuilder domainName,
                ref Int32 cbdomainLength,
                ref Int32 use);

            /// <summary>
            /// The two lengths count characters; on ERROR_INSUFFICIENT_BUFFER they come back
            /// holding the sizes needed, null included, which the translation code uses to grow its
            /// StringBuilders before retrying.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool LookupAccountSid(
                string lpSystemName,
                [MarshalAs(UnmanagedType.LPArray)] byte[] Sid,
                StringBuilder lpName,
                ref uint cchName,
                StringBuilder ReferencedDomainName,
                ref uint cchReferencedDomainName,
                out SID_NAME_USE peUse
                );


            [DllImport("advapi32.dll")]
            public static extern bool IsValidSid(IntPtr pSid);

            [DllImport("advapi32.dll")]
            public static extern long LsaClose(IntPtr ObjectHandle);

            /// <summary>
            /// Maps an NTSTATUS from the Lsa functions to a Win32 code usable with GetErrorMessage
            /// and Win32Exception.
            /// </summary>
            [DllImport("advapi32.dll")]
            public static extern UInt32 LsaNtStatusToWinError(UInt32 status);
            #endregion
        }
        #endregion
    }

    #region CALMENO Win32 Exceptions

    /// <summary>
    /// Message is the caller's text followed by the Win32 error number, and LastError keeps that
    /// number for code that branches on it.
    /// </summary>
    public class Win32Exception : Exception {
        readonly int _lastError;
        readonly string _message;

        public int LastError {
            get { return _lastError; }
        }
        public override string Message {
            get { return _message; }
        }

        /// ------------------------------------------------------------------------------------
        public Win32Exception(string message) : base() {
            // Reads the code at construction, so this constructor has to run straight after the
            // failing call; message must not be null, since EndsWith is called on it.
            _lastError = Native.Kernel32.GetLastError();
            _message = message;
            // Trace: "Logon failed" with error 5 gives "Logon failed. Win32 error 5."; text
            // already ending in a period gets "Win32 error 5." appended with no space.
            if (!_message.EndsWith(".")) {
                _message += ". ";
            }
            _message += GetLastErrorString();
        }

        /// ------------------------------------------------------------------------------------
        string GetLastErrorString() {
            return "Win32 error " + _lastError + ".";
        }

        /// ------------------------------------------------------------------------------------
        public Win32Exception(int nLastError) {
            _lastError = nLastError;
            _message = GetLastErrorString();
        }

        /// ------------------------------------------------------------------------------------
        public Win32Exception(int nLastError, string message) {
            _lastError = nLastError;
            _message = message;
            if (!_message.EndsWith(".")) {
                _message += ". ";
            }
            _message += GetLastErrorString();
        }
    }
    #endregion
}
