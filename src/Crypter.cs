/*
 * Reversibly encrypts and decrypts strings with AES in CBC mode, using a key and IV fixed for the
 * process, and carries the ciphertext as Base64 text. Null or empty input yields an empty string
 * in both directions, and each call builds and disposes its own Aes instance.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace torneTec.SessionManagerGUI.LicBConfigManager
{
    public class Crypter : ICrypter
    {
        /// <summary>
        /// These 32 UTF-8 bytes select AES-256, and the IV string below is 16 bytes, the AES block
        /// size that CBC requires.
        /// </summary>
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("LicBConfigManager-Key-0123456789");
        private static readonly byte[] IV = Encoding.UTF8.GetBytes("LicBConfig-IV-16");

        public string Encrypt(string text)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                using (Aes aes = CreateAes())
                {
                    result = Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), IV));
                }
            }

            return result;
        }

        public string Decrypt(string text)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                using (Aes aes = CreateAes())
                {
                    // Text that is not valid Base64 makes Convert.FromBase64String throw a
                    // FormatException instead of returning.
                    result = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), IV));
                }
            }

            return result;
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Key = Key;
            return aes;
        }
    }
}
