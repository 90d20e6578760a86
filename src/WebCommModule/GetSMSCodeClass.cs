/*
 * Requests an SMS verification code for a phone number and returns it through a callback.
 * GetSMSCode maps its flag onto InClass.Mode and sends the data as an encrypted WWW query built by
 * WebCallClass. It decodes the reply into OutClass, whose Code field becomes the callback's string
 * on a decoded reply.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

using UnityJsonInterface;



namespace WebCommu
{
	public class GetSMSCodeClass
	{
		[Serializable]
		public class InClass
		{
			public string Phone;
			public int Mode; // 0 signup mode, 1 , forget passwd mode
			public int endflag;

			public InClass(string phone,int mode)
			{
				this.Phone = phone;
				this.Mode = mode;
				this.endflag = 1;
			}
		}
		[Serializable]
		public class OutClass
		{
			public string Code;
			public ResultClass Result = new WebCommu.ResultClass();

			internal void Create(int result,string code)
			{
				this.Code = code;
				switch (result)
				{
				case WebCommu.ResultClass.Result_InDataDecodeError:
					Result.Create(result,"InData Decode Error");
					break;
				case WebCommu.ResultClass.Result_UserNotExist:
					Result.Create(result,"User Not existed");
					break;
				default:
					Result.Create(result,null);
					break;
				}
			}
			public int GetResult()
			{
				return Result.GetResult();
			}
		}

		public static IEnumerator GetSMSCode(string phone, bool checkuser,UnityAction<int,string> callbackAction,WebCallClass helper,JsonInterface json)
		{
			// Create json
			int   nAction = (int)WebCommu.WebActionCode.GetSMS;
			// checkuser true sends Mode 1, and false sends Mode 0.
			InClass linClass = new InClass(phone,checkuser?1:0);
			string jStr;
			jStr = json.SerializeObject(linClass);

			// Create Query String
			string query;
			query = helper.CreateQueryString(nAction,jStr);
			UnityEngine.WWW www = new WWW(query);
			// wait for reply
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				callbackAction(WebCommu.ResultClass.Result_CONNECTION_ERROR,www.error);
			}
			else
			{
				OutClass  loutClass = new OutClass();
				if (helper.DecodeReturnPack(ref loutClass,www.text,json))
				{
					// The string passed here is the code itself, not the result text, so on a
					// decoded failure it is whatever Code the reply carried.
					callbackAction(loutClass.GetResult(),loutClass.Code);
				}
				else
				{
					callbackAction(WebCommu.ResultClass.Result_CONNECTION_ERROR,"Return Value Invalid");
				}
			}
			// clear connection
			www.Dispose();

		}
	}

}
