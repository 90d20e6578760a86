using System;


namespace WebCommu
{
	public class ByteSerializator
	{
		// hex text, safe in a URL as it is
		public string Serialization(byte[] buf)
		{
			return Convert.ToHexString(buf);
		}

		/// <summary>
		/// Accepts either case; an odd length or a non-hex character throws FormatException.
		/// </summary>
		public byte[] Deserialization(string str)
		{
			return Convert.FromHexString(str);
		}
	}
}
