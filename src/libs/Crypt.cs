/*
 * Encrypts and decrypts strings with AES, using a 256-bit key derived from the caller's salt
 * string with PBKDF2, a fixed salt and 1000 iterations. EncryptString puts the random IV before
 * the ciphertext and base64-encodes the whole. DecryptString splits that layout apart again, so
 * both sides must pass the same salt string.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Jet
{
    /// <summary>
    /// 文字列の暗号化 (AES、鍵はソルトから生成、結果は base64)
    /// </summary>
    public class Crypt
    {
        private static readonly byte[] KeySalt = Encoding.UTF8.GetBytes("Jet.Crypt");

        /// <summary>
        /// 暗号化 (先頭16バイトは IV)
        /// </summary>
        public static string EncryptString(string text, string salt)
        {
            using (var aes = CreateAes(salt))
            using (var encryptor = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                var crypted = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                return Convert.ToBase64String(aes.IV.Concat(crypted).ToArray());
            }
        }

        /// <summary>
        /// 復号 (base64 でなければ FormatException、鍵が違えば CryptographicException)
        /// </summary>
        public static string DecryptString(string text, string salt)
        {
            var bytes = Convert.FromBase64String(text);
            // Sixteen bytes are the IV alone. For example, 16 decoded bytes leave zero bytes to
            // decrypt.
            if (bytes.Length <= 16)
            {
                throw new CryptographicException("Data is too short");
            }
            using (var aes = CreateAes(salt))
            {
                aes.IV = bytes.Take(16).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 16, bytes.Length - 16));
                }
            }
        }

        private static Aes CreateAes(string salt)
        {
            var aes = Aes.Create();
            // The same salt string always yields the same key because salt and iteration count are
            // fixed. Aes.Create supplies a fresh random IV each call.
            using (var key = new Rfc2898DeriveBytes(salt, KeySalt, 1000))
            {
                aes.Key = key.GetBytes(32);
            }
            return aes;
        }
    }
}
