/*
 * Loads a native library from a given path and looks up three cdecl Unicode exports by name. Each
 * public method then forwards its arguments to one of them and returns the native int status
 * unchanged. The constructor throws if the library or any export cannot be found, so a constructed
 * object always has all three delegates bound. Dispose frees the module handle.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.DirectoryServices;

namespace Aurora
{
    class AuroraLib : IDisposable
    {
        #region Native Interface

        /// <summary>
        /// Handle returned by LoadLibraryEx. Zero means the library is not loaded or has already
        /// been freed, which is what Dispose checks.
        /// </summary>
        IntPtr _phModule = IntPtr.Zero;
        /// <summary>
        /// Delegates are bound once in the constructor, and each wrapper method calls exactly one
        /// of them.
        /// </summary>
        AuroraLibNative.VerifyLicense _funcVerifyLicense;
        AuroraLibNative.GetForestRootDomainDNS _funcGetForestRootDomainDNS;
        AuroraLibNative.CreateProxyAccount _funcCreateProxyAccount;

        /// <summary>
        /// Delegate signatures for the exports: cdecl, with strings marshalled as UTF-16. Output
        /// text is written into a caller-supplied StringBuilder, and its length in characters is
        /// passed alongside.
        /// </summary>
        class AuroraLibNative
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
            public delegate int VerifyLicense(string sRequestXML, string sSignature, StringBuilder sResponseXMLBuffer, int nResponseXMLBufferLength);


            [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
            public delegate int GetForestRootDomainDNS(StringBuilder sForestRootDomainDNS, int nForestRootDomainDNSLength);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
            public delegate int CreateProxyAccount(string sProxyNT4Account);

        }

        public AuroraLib(string dllPath)
        {
            // With LOAD_WITH_ALTERED_SEARCH_PATH and an absolute path, Windows resolves the DLL's
            // own dependencies starting from that DLL's directory.
            _phModule = CALMENO.Win32.Native.Kernel32.LoadLibraryEx(dllPath, IntPtr.Zero, CALMENO.Win32.Native.Kernel32.LOAD_WITH_ALTERED_SEARCH_PATH);
            IntPtr procaddr = IntPtr.Zero;
            string funcName = null;


            if (_phModule == IntPtr.Zero)
                throw new CALMENO.Win32.Win32Exception("Unable to load AuroraLib dll from the path '" + dllPath + "'");

            // Exports are matched by exact name. A missing one throws, and no delegate is created
            // for it.
            funcName = "VerifyLicense";
            procaddr = CALMENO.Win32.Native.Kernel32.GetProcAddress(_phModule, funcName);
            if (procaddr == IntPtr.Zero)
                throw new CALMENO.Win32.Win32Exception("Unable to GetProcAddress() for function '" + funcName + "' on AuroraLib dll from the path '" + dllPath + "'");
            // The delegate type must match the real export's parameters and calling convention;
            // otherwise arguments or the stack are corrupted at call time.
            _funcVerifyLicense = (AuroraLibNative.VerifyLicense)Marshal.GetDelegateForFunctionPointer(procaddr, typeof(AuroraLibNative.VerifyLicense));

            funcName = "GetForestRootDomainDNS";
            procaddr = CALMENO.Win32.Native.Kernel32.GetProcAddress(_phModule, funcName);
            if (procaddr == IntPtr.Zero)
                throw new CALMENO.Win32.Win32Exception("Unable to GetProcAddress() for function '" + funcName + "' on AuroraLib dll from the path '" + dllPath + "'");
            _funcGetForestRootDomainDNS = (AuroraLibNative.GetForestRootDomainDNS)Marshal.GetDelegateForFunctionPointer(procaddr, typeof(AuroraLibNative.GetForestRootDomainDNS));

            funcName = "CreateProxyAccount";
            procaddr = CALMENO.Win32.Native.Kernel32.GetProcAddress(_phModule, funcName);
            if (procaddr == IntPtr.Zero)
                throw new CALMENO.Win32.Win32Exception("Unable to GetProcAddress() for function '" + funcName + "' on AuroraLib dll from the path '" + dllPath + "'");
            _funcCreateProxyAccount = (AuroraLibNative.CreateProxyAccount)Marshal.GetDelegateForFunctionPointer(procaddr, typeof(AuroraLibNative.CreateProxyAccount));

        }

        #endregion

        #region Wrapped Methods

        /// <summary>
        /// Callers compare the result with CCStatus.OK. The length passed should not exceed the
        /// StringBuilder capacity, because that is the limit given to the native side.
        /// </summary>
        public int VerifyLicense(string sRequestXML, string sSignature, StringBuilder sResponseXMLBuffer, int nResponseXMLBufferLength)
        {
            return _funcVerifyLicense(sRequestXML, sSignature, sResponseXMLBuffer, nResponseXMLBufferLength);
        }

        public int GetForestRootDomainDNS(StringBuilder sForestRootDomainDNS, int nForestRootDomainDNSLength)
        {
            return _funcGetForestRootDomainDNS(sForestRootDomainDNS, nForestRootDomainDNSLength);
        }

        public int CreateProxyAccount(string sProxyNT4Account)
        {
            return _funcCreateProxyAccount(sProxyNT4Account);
        }
        #endregion

        #region IDisposable members


        /// <summary>
        /// Zeroing the handle makes a second Dispose do nothing. The delegates still point into the
        /// freed module, so no wrapper may be called afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_phModule != IntPtr.Zero)
            {
                CALMENO.Win32.Native.Kernel32.FreeLibrary(_phModule);
                _phModule = IntPtr.Zero;
            }
        }
        #endregion

    }
}
