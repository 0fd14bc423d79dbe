using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zenbedex.Helpers
{
    /// <summary>
    /// Encrypts the password that is stored on the device.
    /// </summary>
    public static class Encryption
    {
        static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("Zenbedex.Droid.RealmUser.Password"));

        /// <summary>
        /// AES (Rijndael with 128-bit blocks) in CBC mode with a random IV written before the cipher
        /// text; the result is Base64.
        /// </summary>
        public static string EncryptRijndael(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(text);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }
    }
}
