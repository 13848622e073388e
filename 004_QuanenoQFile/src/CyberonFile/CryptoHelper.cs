using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quaneno.QFile.CyberonFile
{
    /// <summary>
    /// Hashing and decryption of the files inside a model archive.
    /// </summary>
    internal static class CryptoHelper
    {
        /// <summary>
        /// MD5 of the stream from its position to its end, as 32 lower-case hex digits.
        /// </summary>
        public static string CalcMd5(Stream stream)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(stream))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Decrypts the input from its position to its end into the output: AES in CBC mode with
        /// PKCS7 padding, the key being the SHA-256 of the key text (UTF-8) and the IV the MD5 of
        /// it. Throws CryptographicException when the data was not encrypted with that key.
        /// </summary>
        public static void DecryptWithKey(Stream input, Stream output, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            using (var aes = Aes.Create())
            using (var sha256 = SHA256.Create())
            using (var md5 = MD5.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = sha256.ComputeHash(keyBytes);
                aes.IV = md5.ComputeHash(keyBytes);
                using (var decryptor = aes.CreateDecryptor())
                using (var cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                {
                    cryptoStream.CopyTo(output);
                }
            }
        }
    }
}
