/*
 * Builds encrypted request URLs and decodes encrypted replies for the web request classes.
 * CreateQueryString encrypts a JSON string with CryptClass, keyed by the current UTC tick count,
 * and serializes the bytes with ByteSerializator. It then appends the action, the time and the
 * data to the base URL. DecodeReturnPack reverses this for a reply, using the Time field of the
 * returned envelope as the decryption key.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

using UnityJsonInterface;


namespace WebCommu
{
	public enum WebActionCode
	{
		Signup         = 0,    // 0 账号注册
		Signin         = 1,    // 1 登录
		ChangePassword = 2,    // 2 修改密码
		ResetPassword  = 3,    // 3 恢复密码
		ChangeNickName = 4,    // 4 修改昵称
		GetSMS         = 7,    // 7 获取验证码
		Activation     = 11,   // 11 产品激活
		GetActCode     = 12,   // 12 获取激活码
		GetProductInfo = 16,   // 16 获取产品信息
		GetFileInfo    = 17,   // 17 获取文件信息
		GetActivateInfo= 18,   // 18 获取账户激活信息
	};

	[Serializable]
	public class WebQueryClass
	{
		public int  Action;
		public int  Ver;
		public long Time;
		public string Data;
	}



	public class WebCallClass
	{
		private ByteSerializator m_Serializator;

		private string m_BaseURL = "http://www.app-service.example/app_http_service.jspx?";

		public WebCallClass()
		{
			m_Serializator = new ByteSerializator();
		}

		public void SetBaseUrl(string url)
		{
			m_BaseURL = url;
		}

		public string CreateQueryString(int action, string jStr)
		{
			// The same tick value serves as both the Time parameter and the encryption key, so the
			// two must stay in step.
			long  ltm = DateTime.UtcNow.Ticks ;

			CryptClass lCrypt = new CryptClass();
			string retStr = CreateSecuData(jStr , lCrypt,ltm);

			return m_BaseURL + "Action=" + action.ToString()
				+ "&Time=" + ltm.ToString()
				+ "&Data=" + retStr;
		}

		private string CreateSecuData(string JStr,CryptClass cryptor, long key)
		{
			byte[] bsBuf = cryptor.EncryptString(JStr,key);
			return m_Serializator.Serialization(bsBuf);

		}

		/// <summary>
		/// Returns false rather than throwing. A null envelope, a negative Action, a null result or
		/// any exception during decoding all yield false, and outresult may be left unchanged.
		/// </summary>
		public bool DecodeReturnPack<T>( ref T outresult,string instr,JsonInterface json)
		{
			// decode pack
			try
			{
				WebQueryClass lReturnPack = json.DeserializeObject<WebQueryClass>(instr);
				if (lReturnPack == null)
					return false;
				if (lReturnPack.Action < 0)
					return false;
				// decode data
				CryptClass lCrypt = new CryptClass();
				byte[] lDeBuf;
				lDeBuf = m_Serializator.Deserialization(lReturnPack.Data);
				string lStr =  lCrypt.DecryptBuffer(lDeBuf,lReturnPack.Time);
				outresult = json.DeserializeObject<T>(lStr);
				if (outresult == null)
					return false;
				return true;
			}
			catch
			{
				return false;
			}
		}



	}
}
