/*
 * Encrypts and decrypts strings under one key shared by every instance, so PasswordKey must be set
 * before either call. DescryptString reads only the layout EncryptString writes: the IV bytes
 * first, then the cipher text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lion
{
    /// <summary>
    /// AES cipher for the data tables. The key is the SHA-256 of PasswordKey (set from Data/key);
    /// the output is Base64 of a random IV followed by the cipher text.
    /// </summary>
    public class EncyptUtil
    {
        public static string PasswordKey { get; set; }

        static byte[] GetKey()
        {
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 always gives 32 bytes, so the key is AES-256 whatever the password's
                // length.
                return sha.ComputeHash(Encoding.UTF8.GetBytes(PasswordKey));
            }
        }

        public string EncryptString(string plain)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey();
                // A fresh IV each call makes equal plain texts encrypt differently.
                aes.GenerateIV();
                byte[] data = Encoding.UTF8.GetBytes(plain);
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                    // ToArray runs after the CryptoStream is disposed, which writes the final
                    // padded block; reading earlier would drop it.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public string DescryptString(string cipher)
        {
            // Trim strips spaces or line breaks around the stored text before decoding.
            byte[] data = Convert.FromBase64String(cipher.Trim());
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey();
                // AES blocks are 128 bits, so the IV is the first 16 bytes; 48 decoded bytes give
                // 32 bytes of cipher text.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    byte[] plain = dec.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
