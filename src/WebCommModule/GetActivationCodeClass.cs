/*
 * Requests an activation code for a phone number and hands the code to a callback. GetActivateCode
 * sends InClass through WebCallClass's encrypted query, waits for the WWW reply in the coroutine
 * and decodes it into OutClass. On a decoded reply the callback's string is OutClass.Code, not the
 * result message, so the same parameter carries either a code or an error text depending on the
 * path.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

using UnityJsonInterface;


namespace WebCommu
{
	public class GetActivationCodeClass
	{
		[Serializable]
		public class InClass
		{
			public string Phone;
			public int endflag;
			public InClass(string phone)
			{
				this.Phone = phone;
				this.endflag = 1;
			}
		}

		[Serializable]
		public class OutClass
		{
			public string Code;
			public ResultClass Result = new WebCommu.ResultClass();

			/// <summary>
			/// Stores the code first and then the result, so both travel together. For this
			/// request, 0 means a code was already sent and -1 means the number is not a former
			/// user.
			/// </summary>
			internal void Create(int result,string code)
			{
				
				this.Code = code;
				
				switch (result)
				{
				// User Not Registered
				case WebCommu.ResultClass.Result_UserNotRegist:
				{
					this.Result.Create(result,"User Not Registered");
				}
				break;
				// indata decode error
				case WebCommu.ResultClass.Result_InDataDecodeError:
				{
					this.Result.Create(result,"InData Decode Error");
				}
				break;
				// 非老用户
				case WebCommu.ResultClass.Result_ReactiveUser:
				{
					this.Result.Create(result,"Not a former user");
				}
				break;
				// 已获取过验证码
				case WebCommu.ResultClass.Result_TooOftenSend:
				{
					this.Result.Create(result,"Code is already sent");
				}
				break;
				default:
				{
					this.Result.Create(result,null);
				}
				break;
				}
			}
			public int GetResult()
			{
				return Result.GetResult();
			}
		}


		public static IEnumerator GetActivateCode(string phonenum, UnityAction<int,string> callbackAction,WebCallClass helper,JsonInterface json)
		{
			// Create json
			int   nAction = (int)WebCommu.WebActionCode.GetActCode ;
			InClass linClass = new InClass(phonenum);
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
					// The server's message in Result.RStr is not forwarded here; only the numeric
					// result tells the failure cases apart.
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
