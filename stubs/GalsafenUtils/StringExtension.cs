// Stand-in for the studio's string helper: EncryptAES is AES-256-CBC with a key and IV derived from a fixed
// passphrase; the flag asks for Base64 text (else lowercase hex).
using System;
using System.Security.Cryptography;
using System.Text;

namespace GalsafenUtils
{
	public static class StringExtension
	{
		const string Passphrase = "stand-in passphrase";

		public static string EncryptAES(this string plain, bool base64)
		{
			using (Aes aes = Aes.Create())
			{
				byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Passphrase));
				aes.Key = hash;
				aes.IV = MD5.HashData(hash);
				byte[] data = Encoding.UTF8.GetBytes(plain ?? "");
				byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
				return base64 ? Convert.ToBase64String(cipher) : Convert.ToHexString(cipher).ToLowerInvariant();
			}
		}
	}
}
