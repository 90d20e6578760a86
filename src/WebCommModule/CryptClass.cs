using System;
using System.Security.Cryptography;
using System.Text;


namespace WebCommu
{
	public class CryptClass
	{
		// AES, key and IV derived from the request's Time ticks
		public byte[] EncryptString(string text, long key)
		{
			using (Aes lAes = CreateAes(key))
			{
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
			byte[] lHash = SHA384.HashData(BitConverter.GetBytes(key));
			Aes lAes = Aes.Create();
			lAes.Key = lHash[..32];
			lAes.IV = lHash[32..];
			return lAes;
		}
	}
}
