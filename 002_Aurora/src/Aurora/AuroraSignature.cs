/*
 * Signs a message by wrapping it in a fixed prefix and suffix, hashing the UTF-8 bytes with MD5,
 * and returning the 16-byte digest as 32 uppercase hex characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Aurora
{
    class AuroraSignature
    {
        /// <summary>
        /// Virtual, so a subclass can supply different salts. Both signer and checker must use the
        /// same ones for signatures to match.
        /// </summary>
        protected virtual string GetSaltedMsg(string msg)
        {
            string strPrefixedSalt = "<PREFIX_SALT_PLACEHOLDER>";
            string strSuffixedSalt = "<SUFFIX_SALT_PLACEHOLDER>";
            return strPrefixedSalt + msg + strSuffixedSalt;
        }

        public string GetSignature(string msg)
        {
            UTF8Encoding UTFEncoder = new UTF8Encoding();
            MD5 md5Obj = new MD5CryptoServiceProvider();

            string msgSalted = GetSaltedMsg(msg);
            byte[] bytesMsg = UTFEncoder.GetBytes(msgSalted);
            byte[] bytesEncoded = md5Obj.ComputeHash(bytesMsg);

            string strSignature = string.Empty;
            // Example: byte 0x0a gives "0a", then "0A". Each byte adds two characters.
            for (int i = 0; i < bytesEncoded.Length; i++)
                strSignature += bytesEncoded[i].ToString("x2").ToUpper();

            return strSignature;
        }
    }
}
