/*
 * Turns a Base64 setting value back into its text: Decrypt builds an AES decryptor in CBC mode
 * with PKCS7 padding, loads the fixed key and IV through FromHex and decodes the decrypted bytes
 * as UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Calbevex.BELVIZA.Utilities
{
    /// <summary>
    /// Decrypts the passwords kept in the settings: Base64 text of AES-256-CBC with PKCS7 padding over UTF-8 text.
    /// </summary>
    public static class CertificateCryptoPassword
    {
        private const string KeyHex = "3cc90d7d6a08a6b45bf13b5de143addde4e66ac667095fd1f2e0852b1dbb8b93";
        private const string IvHex = "049b095a4771a4ecddabf433a62f1964";

        public static string Decrypt(string encrypted)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = FromHex(KeyHex);
                aes.IV = FromHex(IvHex);
                byte[] cipher = Convert.FromBase64String(encrypted);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
        }

        /// <summary>
        /// Reads two hex digits per byte, so the 64-digit key gives 32 bytes and the 32-digit IV
        /// gives 16; an odd last digit is dropped, and a pair that is not hex makes Convert.ToByte
        /// throw.
        /// </summary>
        private static byte[] FromHex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
