/*
 * Logs a Windows account on at construction and lets the calling thread run as that account
 * between BeginImpersonation and EndImpersonation. The constructor keeps the logon token; the
 * first BeginImpersonation duplicates it and impersonates, and later calls only raise a nesting
 * count, so nested Begin/End pairs share one impersonation. The End that brings the count back to
 * zero undoes it and closes the duplicate, while Dispose ends one level and then closes the logon
 * token.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;


namespace CALMENO.Win32 {
    public class UserImpersonation : IDisposable {
        WindowsImpersonationContext _impersonatedUser;
        /// <summary>
        /// Begin twice then End once leaves impersonation active at depth 1; only the End that
        /// reaches 0 reverts.
        /// </summary>
        ulong _spinCount; // counter for proper impersonation and dispose
        /// <summary>
        /// Logon token from LogonUserW, kept open until Dispose so impersonation can be started
        /// again after it ends.
        /// </summary>
        IntPtr _tokenHandle = new IntPtr(0);
        IntPtr _dupeTokenHandle = new IntPtr(0);
        string _username = "";
        string _domainname = "";


        #region Exceptions
        public class ImpersonationException : Exception {
            public readonly int win32ErrorNumber;
            /// <summary>
            /// Trace: user "jdoe", domain "CORP", error 5 gives "Impersonation of CORP\jdoe failed!
            /// [5] " followed by the system text.
            /// </summary>
            public ImpersonationException(int win32ErrorNumber, string msg, string username, string domainname) : base(String.Format("Impersonation of {1}\\{0} failed! [{2}] {3}", username, domainname, win32ErrorNumber, msg)) {
                this.win32ErrorNumber = win32ErrorNumber;
            }
        }
        #endregion


        #region User credentians constructors
        public UserImpersonation(string userNT4Account, string password) {
            string domain = "";
            string userName = "";
            // "CORP\jdoe" gives domain "CORP" and user "jdoe"; with no backslash the domain stays
            // empty, and any part after a second backslash is dropped.
            string[] arrParts = userNT4Account.Split('\\'); // check wether username contains domain or not first
            if (arrParts.Length > 1) {
                domain = arrParts[0];
                userName = arrParts[1];
            }
            else { // if not, the whole account name is used as the user name
                userName = userNT4Account;
            }

            _username = userName;
            _domainname = domain;

            Authenticate(userName, password, domain);
        }
        public UserImpersonation(string username, string password, string domainname) {
            _username = username;
            _domainname = domainname;

            Authenticate(username, password, domainname);
        }

        /// <summary>
        /// Throws with the system text when logon fails; a successful logon leaves a token that
        /// only Dispose closes.
        /// </summary>
        private void Authenticate(string username, string password, string domainname) {
            int errorCode = 0;
            _tokenHandle = IntPtr.Zero;
            _dupeTokenHandle = IntPtr.Zero;
            
            // Call LogonUser to obtain a handle to an access token.
            if (!Native.AdvApi32.LogonUserW(username, domainname, password, Native.AdvApi32.LOGON32_LOGON_BATCH, Native.AdvApi32.LOGON32_PROVIDER_DEFAULT, ref _tokenHandle)) {
                errorCode = Marshal.GetLastWin32Error();
                throw new ImpersonationException(errorCode, Native.GetErrorMessage(errorCode), username, domainname);
            }
        }
        #endregion


        #region Impersonation control methods

        public void BeginImpersonation() {
            // Only the outermost call duplicates and impersonates; if DuplicateToken fails the
            // count is not raised, so no End call is owed.
            if (_spinCount == 0) {
                int _errorCode = 0 ;
                if (!Native.AdvApi32.DuplicateToken(_tokenHandle, Native.AdvApi32.SECURITY_IMPERSONATION_LEVEL_Impersonation, ref _dupeTokenHandle)) {
                    _errorCode =  Marshal.GetLastWin32Error();
                    throw new ImpersonationException(_errorCode, "Unable to duplicate token!", _username, _domainname);
                }
                WindowsIdentity newId = new WindowsIdentity(_dupeTokenHandle);
                _impersonatedUser = newId.Impersonate();
            }
            _spinCount++;
        }


        public void EndImpersonation() {
            // With no active impersonation this does nothing, which keeps the unsigned count from
            // wrapping below zero.
            if (_impersonatedUser != null) {
                _spinCount--;
                if (_spinCount == 0) {
                    // Restores the identity the thread had before the outermost Begin; the logon
                    // token stays open so Begin can run again.
                    _impersonatedUser.Undo();
                    _impersonatedUser = null;
                    if (!_dupeTokenHandle.Equals(IntPtr.Zero)) {
                        Native.Kernel32.CloseHandle(_dupeTokenHandle);
                        _dupeTokenHandle = new IntPtr(0);
                    }
                }
            }
        }
        #region IDispose implementation
        /// <summary>
        /// Ends a single nesting level, then closes the logon token.
        /// </summary>
        public void Dispose() {
            EndImpersonation();
            if (!_tokenHandle.Equals(IntPtr.Zero)) {
                Native.Kernel32.CloseHandle(_tokenHandle);
                _tokenHandle = new IntPtr(0);
            }
        }
        #endregion



        #endregion


        public string currentWindowsUsername {
            // Reads the thread's current identity, so it shows the impersonated account while
            // impersonating.
            get { return System.Security.Principal.WindowsIdentity.GetCurrent().Name; }
        }

        public bool Impersonating {
            get { return _impersonatedUser != null; }
        }
    }
}
