/*
 * Builds a self-signed RSA certificate for TLS server authentication and returns it as a .NET
 * X509Certificate2 that holds its private key. The key pair is generated by a Windows CSP and
 * handed to BouncyCastle, which builds and signs the certificate. The signed certificate is then
 * turned back into a .NET certificate and joined to the same CSP key.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace AuroraConfig
{
    class Certificate
    {
        public static System.Security.Cryptography.X509Certificates.X509Certificate2 CreateSelfSignedX509Certificate(int keyLength, int expireYears, string subject, string friendlyName)
        {
            X509Certificate2 x509 = null;

            // Set KeyContainer.MachineKeyStore (UseMachineKeyStore) in CspParameters
            CspParameters cspparam = new CspParameters();
            // A new container for each certificate, so that each one gets a key of its own.
            cspparam.KeyContainerName = Guid.NewGuid().ToString();
            // The key container goes into the machine key store instead of the user's, the key is
            // marked archivable, and the provider is told never to show a prompt.
            cspparam.Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseArchivableKey | CspProviderFlags.NoPrompt;
            using (var rsaCryptServProv = new RSACryptoServiceProvider(keyLength, cspparam))
            {
                // Creating a certificate.
                AsymmetricCipherKeyPair keyPair = Org.BouncyCastle.Security.DotNetUtilities.GetRsaKeyPair(rsaCryptServProv);

                X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
                // The serial number is the current tick count, so certificates created at
                // different moments get different serials.
                generator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
                // Issuer and subject are the same CN, which makes the certificate self-issued; it
                // is signed with its own private key when Generate runs.
                generator.SetIssuerDN(new X509Name(String.Format("CN={0}", subject)));
                generator.SetSubjectDN(new X509Name(String.Format("CN={0}", subject)));
                generator.SetNotBefore(DateTime.Now);
                generator.SetNotAfter(DateTime.Now.AddYears(expireYears));
                generator.SetPublicKey(keyPair.Public);
                generator.SetSignatureAlgorithm("SHA256WithRSAEncryption");
                // Key usage is marked critical, while extended key usage is non-critical and
                // allows only server authentication.
                generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment | KeyUsage.DataEncipherment));
                generator.AddExtension(X509Extensions.ExtendedKeyUsage.Id, false, new ExtendedKeyUsage(KeyPurposeID.IdKPServerAuth));
                Org.BouncyCastle.X509.X509Certificate cert = generator.Generate(keyPair.Private);

                // Converting Org.BouncyCastle.X509.X509Certificate to System.Security.Cryptography.X509Certificates.X509Certificate2.
                // System.Security.Cryptography.X509Certificates.X509Certificate --> System.Security.Cryptography.X509Certificates.X509Certificate2.
                System.Security.Cryptography.X509Certificates.X509Certificate cert2 = DotNetUtilities.ToX509Certificate(cert);
                // The raw certificate bytes carry only the public key.
                x509 = new X509Certificate2(cert2.GetRawCertData(), "", X509KeyStorageFlags.Exportable);
                // CopyWithPrivateKey returns a new certificate object tied to the CSP key, and
                // that object replaces the public-only one.
                x509 = x509.CopyWithPrivateKey(rsaCryptServProv);
                // The friendly name is set only on Windows NT platforms.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT) x509.FriendlyName = friendlyName;
            }

            return x509;
 
        }
    }
}
