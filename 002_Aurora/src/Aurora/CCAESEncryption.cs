using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Aurora
{
    /// <summary>
    /// AES-256 encryption of text to Base64 text and back. Each cipher text carries its own random
    /// IV ahead of the encrypted UTF-8 bytes.
    /// </summary>
    public class CCAESEncryption : IDisposable
    {
        private static readonly byte[] KeySalt = Encoding.UTF8.GetBytes("CALMENO.CCAESEncryption");

        private Aes _aes;

        public CCAESEncryption()
        {
            _aes = Aes.Create();
            using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(typeof(CCAESEncryption).FullName, KeySalt, 1000))
            {
                _aes.Key = keyBytes.GetBytes(32);
            }
        }

        public string EncryptToString(string sPlainText)
        {
            _aes.GenerateIV();
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(_aes.IV, 0, _aes.IV.Length);
                using (CryptoStream cs = new CryptoStream(ms, _aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(sPlainText);
                    cs.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Throws on text that is not Base64 or not encrypted with this key.
        /// </summary>
        public string DecryptString(string sCipherText)
        {
            byte[] cipher = Convert.FromBase64String(sCipherText);
            byte[] iv = new byte[_aes.BlockSize / 8];
            Array.Copy(cipher, iv, iv.Length);

            using (ICryptoTransform decryptor = _aes.CreateDecryptor(_aes.Key, iv))
            {
                byte[] plain = decryptor.TransformFinalBlock(cipher, iv.Length, cipher.Length - iv.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }

        public void Dispose()
        {
            if (_aes != null)
            {
                _aes.Dispose();
                _aes = null;
            }
        }
    }
}
