// Stand-in for the game's app-service back end: accounts kept in memory, products and files from catalog.json.
// Activation is a licence server's part: this stand-in always refuses it and grants nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

using UnityJsonInterface;
using WebCommu;


namespace BackendServer
{
	public class BackendServerClass
	{
		private class CatalogClass
		{
			public List<WebProductInfo> Products;
			public Dictionary<int, List<WebFileInfo>> Files;
		}

		private HttpListener m_Listener = new HttpListener();
		private JsonInterface m_Json = new JsonInterface();
		private WebCallClass m_WebCall = new WebCallClass();
		private ByteSerializator m_Serializator = new ByteSerializator();
		private CatalogClass m_Catalog;
		private Dictionary<string, string> m_Passes = new Dictionary<string, string>();
		private Dictionary<string, string> m_NickNames = new Dictionary<string, string>();
		private Dictionary<string, List<ProductActivateInfo>> m_Activations = new Dictionary<string, List<ProductActivateInfo>>();

		public BackendServerClass(string prefix)
		{
			m_Listener.Prefixes.Add(prefix);
			m_Catalog = m_Json.DeserializeObject<CatalogClass>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalog.json")));
		}

		public void Start()
		{
			m_Listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		// activation records start empty; nothing but a test's own call adds one
		public void AddActivation(string devID, ProductActivateInfo info)
		{
			if (!m_Activations.ContainsKey(devID))
				m_Activations[devID] = new List<ProductActivateInfo>();
			m_Activations[devID].Add(info);
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext lContext = m_Listener.GetContext();
				WebQueryClass lQuery = new WebQueryClass();
				int.TryParse(lContext.Request.QueryString["Action"], out lQuery.Action);
				long.TryParse(lContext.Request.QueryString["Time"], out lQuery.Time);
				lQuery.Data = lContext.Request.QueryString["Data"];

				object lOut = Answer(lQuery);
				WebQueryClass lReturn = new WebQueryClass();
				lReturn.Action = lOut == null ? -1 : lQuery.Action;
				lReturn.Time = DateTime.UtcNow.Ticks;
				lReturn.Data = m_Serializator.Serialization(new CryptClass().EncryptString(m_Json.SerializeObject(lOut), lReturn.Time));

				// a client that hung up (a cancelled request) must not stop the server
				try
				{
					lContext.Response.OutputStream.Write(Encoding.UTF8.GetBytes(m_Json.SerializeObject(lReturn)));
					lContext.Response.Close();
				}
				catch (HttpListenerException)
				{
				}
			}
		}

		// the request's InClass, or null where it can't be decoded
		private T Decode<T>(WebQueryClass query) where T : class
		{
			T lIn = null;
			m_WebCall.DecodeReturnPack(ref lIn, m_Json.SerializeObject(query), m_Json);
			return lIn;
		}

		private int CheckPass(string phone, string pass)
		{
			if (!m_Passes.ContainsKey(phone))
				return ResultClass.Result_UserNotExist;
			if (m_Passes[phone] != pass)
				return ResultClass.Result_WrongPass;
			return ResultClass.Result_SUCCESS;
		}

		private object Answer(WebQueryClass query)
		{
			const int lDecodeError = ResultClass.Result_InDataDecodeError;
			switch ((WebActionCode)query.Action)
			{
			case WebActionCode.Signup:
				{
					UserSignupClass.InClass lIn = Decode<UserSignupClass.InClass>(query);
					int lResult = lIn == null ? lDecodeError : m_Passes.ContainsKey(lIn.Phone) ? ResultClass.Result_SignupAlreadyExist : ResultClass.Result_SUCCESS;
					if (lResult == ResultClass.Result_SUCCESS)
					{
						m_Passes[lIn.Phone] = lIn.Pass;
						m_NickNames[lIn.Phone] = lIn.NickName;
					}
					UserSignupClass.OutClass lOut = new UserSignupClass.OutClass();
					lOut.Create(lResult);
					return lOut;
				}
			case WebActionCode.Signin:
				{
					UserSigninClass.InClass lIn = Decode<UserSigninClass.InClass>(query);
					UserSigninClass.OutClass lOut = new UserSigninClass.OutClass();
					lOut.Create(lIn == null ? lDecodeError : CheckPass(lIn.Phone, lIn.Pass));
					return lOut;
				}
			case WebActionCode.ChangePassword:
				{
					ChangePassClass.InClass lIn = Decode<ChangePassClass.InClass>(query);
					int lResult = lIn == null ? lDecodeError : CheckPass(lIn.Phone, lIn.Pass);
					if (lResult == ResultClass.Result_SUCCESS)
						m_Passes[lIn.Phone] = lIn.NewPass;
					ChangePassClass.OutClass lOut = new ChangePassClass.OutClass();
					lOut.Create(lResult);
					return lOut;
				}
			case WebActionCode.ResetPassword:
				{
					ResetPassClass.InClass lIn = Decode<ResetPassClass.InClass>(query);
					int lResult = lIn == null ? lDecodeError : m_Passes.ContainsKey(lIn.Phone) ? ResultClass.Result_SUCCESS : ResultClass.Result_UserNotExist;
					if (lResult == ResultClass.Result_SUCCESS)
						m_Passes[lIn.Phone] = lIn.NewPass;
					ResetPassClass.OutClass lOut = new ResetPassClass.OutClass();
					lOut.Create(lResult);
					return lOut;
				}
			case WebActionCode.ChangeNickName:
				{
					ChangeNickNameClass.InClass lIn = Decode<ChangeNickNameClass.InClass>(query);
					int lResult = lIn == null ? lDecodeError : m_Passes.ContainsKey(lIn.Phone) ? ResultClass.Result_SUCCESS : ResultClass.Result_UserNotExist;
					if (lResult == ResultClass.Result_SUCCESS)
						m_NickNames[lIn.Phone] = lIn.NewName;
					ChangeNickNameClass.OutClass lOut = new ChangeNickNameClass.OutClass();
					lOut.Create(lResult, lIn?.NewName);
					return lOut;
				}
			case WebActionCode.GetSMS:
				{
					GetSMSCodeClass.InClass lIn = Decode<GetSMSCodeClass.InClass>(query);
					int lResult = lIn == null ? lDecodeError : lIn.Mode == 1 && !m_Passes.ContainsKey(lIn.Phone) ? ResultClass.Result_UserNotExist : ResultClass.Result_SUCCESS;
					string lCode = null;
					if (lResult == ResultClass.Result_SUCCESS)
					{
						lCode = Random.Shared.Next(100000, 1000000).ToString();
						Console.WriteLine("SMS to " + lIn.Phone + ": " + lCode);
					}
					GetSMSCodeClass.OutClass lOut = new GetSMSCodeClass.OutClass();
					lOut.Create(lResult, lCode);
					return lOut;
				}
			case WebActionCode.Activation:
				{
					ActivationClass.InClass lIn = Decode<ActivationClass.InClass>(query);
					ActivationClass.OutClass lOut = new ActivationClass.OutClass();
					lOut.Create(lIn == null ? lDecodeError : m_Passes.ContainsKey(lIn.Phone) ? ResultClass.Result_CodeNotCorrect : ResultClass.Result_UserNotRegist);
					return lOut;
				}
			case WebActionCode.GetActCode:
				{
					GetActivationCodeClass.InClass lIn = Decode<GetActivationCodeClass.InClass>(query);
					GetActivationCodeClass.OutClass lOut = new GetActivationCodeClass.OutClass();
					lOut.Create(lIn == null ? lDecodeError : m_Passes.ContainsKey(lIn.Phone) ? ResultClass.Result_ReactiveUser : ResultClass.Result_UserNotRegist, null);
					return lOut;
				}
			case WebActionCode.GetProductInfo:
				{
					GetProductInfoClass.InClass lIn = Decode<GetProductInfoClass.InClass>(query);
					GetProductInfoClass.OutClass lOut = new GetProductInfoClass.OutClass();
					lOut.Create(lIn == null ? lDecodeError : ResultClass.Result_SUCCESS);
					if (lIn != null)
						lOut.ProdInfos = m_Catalog.Products;
					return lOut;
				}
			case WebActionCode.GetFileInfo:
				{
					GetFileInfoClass.InClass lIn = Decode<GetFileInfoClass.InClass>(query);
					GetFileInfoClass.OutClass lOut = new GetFileInfoClass.OutClass();
					lOut.Create(lIn == null ? lDecodeError : ResultClass.Result_SUCCESS);
					if (lIn != null)
						lOut.FileInfos = m_Catalog.Files.GetValueOrDefault(lIn.Platform, lOut.FileInfos).Where(f => lIn.FileIDs.Contains(f.FileID)).ToList();
					return lOut;
				}
			case WebActionCode.GetActivateInfo:
				{
					GetProductActivationClass.InClass lIn = Decode<GetProductActivationClass.InClass>(query);
					GetProductActivationClass.OutClass lOut = new GetProductActivationClass.OutClass();
					lOut.Create(lIn == null ? lDecodeError : ResultClass.Result_SUCCESS);
					if (lIn != null)
						lOut.ActInfos = m_Activations.GetValueOrDefault(lIn.DevID, lOut.ActInfos);
					return lOut;
				}
			default:
				return null;
			}
		}
	}
}
