/*
 * Validates a license file through a challenge-response exchange with the native library. It gets
 * the forest root domain DNS name and builds request XML holding a fresh random secret, the
 * license path and that domain. It signs those values and passes request and signature to the
 * native VerifyLicense. The response must echo the secret and carry a signature equal to one
 * recomputed here from the returned organisation name, the secret and the first line of the
 * license file. Any mismatch or error throws. On success the license type, organisation, unit
 * count and expiry are returned. The native library is owned by this object and released in
 * Dispose.
 */
using System;
using System.Linq;
using System.Web;
using System.Xml;
using System.Text;
using System.IO;
using System.DirectoryServices;
using CALMENO.Utility;
using CALMENO.Comm;

namespace Aurora
{
    class AuroraLicense : IDisposable
    {
        #region Private variables

        /// <summary>
        /// Created in the constructor and released in Dispose.
        /// </summary>
        private AuroraLib _lib;
        /// <summary>
        /// Sent in the request, and read again when checking the response signature.
        /// </summary>
        private string _licPath;
        /// <summary>
        /// Produces the salted hex hashes for both the outgoing request signature and the check of
        /// the response signature.
        /// </summary>
        private AuroraSignature _signature = new AuroraSignature();

        #endregion

        #region Constructor

        public AuroraLicense(string strAuroraDLLPath, string strLicensePath)
        {
            // Loading the DLL happens here and throws if it or any export is missing.
            _lib = new AuroraLib(strAuroraDLLPath);
            _licPath = strLicensePath;
        }

        #endregion

        #region IDisposable members

        public void Dispose()
        {
            if (_lib != null)
                _lib.Dispose();
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Discards the parsed details but still throws on any failure, so it serves as a pass/fail
        /// check.
        /// </summary>
        public void VerifyLicenseFile()
        {
            int nLicenseType = -1;
            string sForestDomain = "";
            string sOrgName = "";
            int nUnits = 0;
            DateTime tExpires = new DateTime();


            VerifyLicenseFile(ref nLicenseType, ref sForestDomain, ref sOrgName, ref nUnits, ref tExpires);
        }

        /// <summary>
        /// Order matters: the domain is needed to build the request, and the same secret must be
        /// used both in the request and when parsing the response.
        /// </summary>
        public void VerifyLicenseFile(ref int nLicenseType, ref string sForestDomain, ref string sOrgName, ref int nUnits, ref DateTime tExpires)
        {
            int rc = 0;

            // Find the forest root domain
            StringBuilder sbForestDomain = new StringBuilder(2048);

            // The buffer capacity of 2048 characters is passed as the limit. A non-OK status
            // becomes an exception carrying the CCErrors text.
            rc = _lib.GetForestRootDomainDNS(sbForestDomain, sbForestDomain.Capacity);
            if (rc != (int)CCStatus.OK)
                throw new Exception("Unable to get Forest Root Domain DNS: " + CCErrors.getErrorMessage(rc));
            sForestDomain = sbForestDomain.ToString();

            // Other variables
            string sSecret = GetRandomSecret();
            string sSignature = "";
            // The signature comes back through the out parameter and is computed from the same
            // path, secret and domain placed in the XML.
            string sLicenseRequestXML = GetLicenseRequestXML(_licPath, sSecret, sForestDomain, out sSignature);

            // Now call the license DLL for further validation
            StringBuilder sbLicenseResponseXML = new StringBuilder(10240);
            // The 10240-character capacity is the limit handed to the native call for the response
            // XML.
            rc = _lib.VerifyLicense(sLicenseRequestXML, sSignature, sbLicenseResponseXML, sbLicenseResponseXML.Capacity);
            if (rc != (int)CCStatus.OK)
                throw new Exception("License check failed: " + CCErrors.getErrorMessage(rc));

            string sLicenseResponseXML = sbLicenseResponseXML.ToString();
            ParseLicenseResponse(sLicenseResponseXML, sSecret, out nLicenseType, out sOrgName, out nUnits, out tExpires);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The signature covers path, secret and domain concatenated in that order, matching the
        /// element order in the XML.
        /// </summary>
        private string GetLicenseRequestXML(string slicPath, string sSecret, string sForestDomain, out string sSignature)
        {
            string ret = "";

            ret += "<LicenseRequest>";
            ret += "<Secret>" + sSecret + "</Secret>"; // Secret ensures againt replay attack
            ret += "<Path>" + slicPath + "</Path>";
            ret += "<Tree>" + sForestDomain + "</Tree>";
            ret += "</LicenseRequest>";

            sSignature = _signature.GetSignature(slicPath + sSecret + sForestDomain);


            return ret;
        }

        /// <summary>
        /// A missing node causes a NullReferenceException and a malformed number a FormatException.
        /// Both are caught and rethrown as one invalid-response exception with the cause kept as
        /// the inner exception. The expiry check runs after the try, so its exception is not
        /// wrapped.
        /// </summary>
        private void ParseLicenseResponse(string sResponseXML, string sSecret, out int nLicenseType, out string sOrgName, out int nUnits, out DateTime tExpires)
        {
            long nExpires = 0;
            XmlDocument xml = new XmlDocument();
            // With a null resolver, external entities and DTDs referenced by the response are not
            // fetched.
            xml.XmlResolver = null;
            string sSignature;

            try
            {
                xml.LoadXml(sResponseXML);

                // A bare name matches only a document element called LicenseResponse. Otherwise
                // root is null, and the next access throws into the catch.
                XmlNode root = xml.SelectSingleNode("LicenseResponse");


                // Check if TOKEN response contains same secret
                if (root.SelectSingleNode("Secret").InnerText != sSecret)
                    throw new Exception();

                // check if Signature length is valid 
                sSignature = root.SelectSingleNode("Signature").InnerText;
                // 32 is the length of AuroraSignature output: 16 MD5 bytes at two hex characters
                // each.
                if (sSignature.Length != 32)
                    throw new Exception();

                // check if organization name exist
                sOrgName = root.SelectSingleNode("OrgName").InnerText;
                if (string.IsNullOrWhiteSpace(sOrgName))
                    throw new Exception();

                // Mutual client-server authentication
                var reader = File.ReadLines(_licPath, new System.Text.ASCIIEncoding());
                // Only the first line is used. An empty file makes lines[0] throw, which ends as
                // the invalid-response error. ASCII decoding turns non-ASCII bytes into '?', and
                // the hash is computed over that text.
                var lines = reader.ToList();
                var sLicense = lines[0];

                // Server-side key = orgname + secret(from client) + license(from client)
                // Then it will response the signature built by Server-side key
                // check if signature is valid
                string successTesting = _signature.GetSignature(sOrgName + sSecret + sLicense);

                // The comparison is case-sensitive, and GetSignature emits uppercase hex, so the
                // response signature must also be uppercase.
                if (successTesting != sSignature)
                    throw new Exception("Mutual component authentication failed");


                // Type, Expires and Count are read only after the secret, organisation and
                // signature checks pass.
                nLicenseType = int.Parse(root.SelectSingleNode("Type").InnerText);
                nExpires = long.Parse(root.SelectSingleNode("Expires").InnerText);
                nUnits = int.Parse(root.SelectSingleNode("Count").InnerText);

            }
            // Rethrow as generic error
            catch (Exception ex)
            {
                throw new Exception("License response XML is invalid.", ex);
            }

            // CCDateTime converts the numeric Expires value. This runs outside the try, so errors
            // here are not rewrapped.
            tExpires = new CCDateTime(nExpires).DateTimeObj();

            // The expiry is compared with local time.
            if (tExpires < System.DateTime.Now)
                throw new Exception("License is expired");
        }

        /// <summary>
        /// Each Path.GetRandomFileName call yields an 8.3 name of 12 characters from a
        /// cryptographic generator. Ten calls give a 120-character secret containing ten dots.
        /// </summary>
        private string GetRandomSecret()
        {
            string ret = "";

            for (int i = 0; i < 10; i++)
                ret += Path.GetRandomFileName();

            return ret;
            }

        #endregion
        }
    }
