using System;
using System.Security.Cryptography;
using System.Text;


namespace WebCommu
{
	public class CryptClass
	{
		// AES, key and IV derived from the secret shared with the back end (the WEBCOMM_KEY setting) and the request's Time ticks
		public byte[] EncryptString(string text, long key)
		{
			using (Aes lAes = CreateAes(key))
			{
				// PKCS7 padding is the default, so 20 bytes of text become 32.
				return lAes.EncryptCbc(Encoding.UTF8.GetBytes(text), lAes.IV);
			}
		}

		// throws on a wrong key or a damaged buffer
		public string DecryptBuffer(byte[] buf, long key)
		{
			using (Aes lAes = CreateAes(key))
			{
				return Encoding.UTF8.GetString(lAes.DecryptCbc(buf, lAes.IV));
			}
		}

		private Aes CreateAes(long key)
		{
			string lSecret = Environment.GetEnvironmentVariable("WEBCOMM_KEY");
			if (string.IsNullOrEmpty(lSecret))
				throw new InvalidOperationException("WEBCOMM_KEY is not set");
			// HMAC-SHA384 gives 48 bytes: 32 for the AES-256 key and 16 for the IV. The same
			// secret and ticks always give the same pair.
			byte[] lHash = HMACSHA384.HashData(Encoding.UTF8.GetBytes(lSecret), BitConverter.GetBytes(key));
			Aes lAes = Aes.Create();
			lAes.Key = lHash[..32];
			lAes.IV = lHash[32..];
			return lAes;
		}
	}
}
