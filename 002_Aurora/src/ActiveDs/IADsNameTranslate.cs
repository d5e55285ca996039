using System;
using System.Runtime.InteropServices;


namespace ActiveDs {
    /// <summary>
    /// A COM interop declaration for the ADSI NameTranslate object; the DispIds and member order
    /// must stay as they are to match the COM interface.
    /// </summary>
    [Guid("B1B272A3-3625-11D1-A3A4-00C04FB950DC"), TypeIdentifier, ComImport]
    public interface IADsNameTranslate {
        /// <summary>
        /// Sets boolean value specifying whether referral chasing should be anabled.
        /// </summary>
        /// <param name="lnChaseReferrals">One from ADS_CHASE_REFERRALS enumeration.</param>
        int ChaseReferral {
            // Write-only; UserAccountTranslation sets it before Init.
            [DispId(1)]
            [param: In]
            set;
        }

        /// <summary>
        /// Resets the provider and server to the specified values. Once a call is made to the Init method, use the Set and Get methods for succeeding name manipulations.
        /// </summary>
        /// <param name="lnSetType">One value from the ADS_NAME_INITTYPE enumeration specifying how to set the provider and server (domain distinguished name, LDAP Server name or simple name## for this domain entry).</param>
        /// <param name="bstrADsPath">The case-sensitive name of the server or domain, or null if using the serverless binding.</param>
        [DispId(2)]
        void Init([In] int lnSetType, [In, MarshalAs(UnmanagedType.BStr)] string bstrADsPath);

        /// <summary>
        /// Like Init, with the credentials to bind with. Declared so that Set and Get keep their slots.
        /// </summary>
        [DispId(3)]
        void InitEx([In] int lnSetType, [In, MarshalAs(UnmanagedType.BStr)] string bstrADsPath, [In, MarshalAs(UnmanagedType.BStr)] string bstrUserID, [In, MarshalAs(UnmanagedType.BStr)] string bstrDomain, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);

        /// <summary>
        /// Once a name translate object is initialized, you can use the Set method to translate the names among several formats.
        /// </summary>
        /// <param name="lnSetType">Indicates what type of name value is provided from the ADS_NAME_TYPEENUM enumeration (distinguished name, cannonical name, staff navigator DN, user principal name...).</param>
        /// <param name="bstrADsPath">The name to set for the specified name type.</param>
        [DispId(4)]
        void Set([In] int lnSetType, [In, MarshalAs(UnmanagedType.BStr)] string bstrADsPath);

        /// <summary>
        /// Retrieves the name of the object using the specified format.
        /// </summary>
        /// <param name="lnFormatType">Value from the ADS_NAME_TYPEENUM enumeration (distinguished name, cannonical name, staff navigator DN, user principal name...).</param>
        /// <returns>The requested name, <Null /> if the IADsPathname object is invalid.</returns>
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Get([In] int lnFormatType);
    }
}
