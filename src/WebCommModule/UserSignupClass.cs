/*
 * Registers a new user with phone, password and nickname and reports the outcome through a
 * callback. UserSignup builds InClass, sends it through WebCallClass's encrypted WWW query and
 * decodes the reply into OutClass. It passes on OutClass's code and text, or
 * Result_CONNECTION_ERROR when the request fails or the reply cannot be decoded.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

using UnityJsonInterface;

namespace WebCommu
{
	public class UserSignupClass
	{
		[Serializable]
		public class InClass
		{
			public string Phone;
			public string Pass;
			public string NickName;
			public int endflag;

			public InClass(string phone, string pass,string nickname)
			{
				this.Phone = phone;
				this.Pass  = pass;
				this.NickName = nickname;
				this.endflag = 1;
			}
		}
		[Serializable]
		public class OutClass
		{
			public ResultClass Result = new WebCommu.ResultClass();

			/// <summary>
			/// Here 0 means the account already exists. For example, Create(-2) makes ResultClass
			/// set R2 = R1*11+211, and GetResult recovers (11-17)/3 = -2, with the text InData
			/// Decode Error.
			/// </summary>
			internal void Create(int result)
			{
				switch (result)
				{
				case WebCommu.ResultClass.Result_InDataDecodeError:
					Result.Create(result,"InData Decode Error");
					break;
				case WebCommu.ResultClass.Result_SignupAlreadyExist:
					Result.Create(result,"User Already existed");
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

		public static IEnumerator UserSignup(string phone,string pass,string nickname,UnityAction<int,string> callbackAction,WebCallClass helper,JsonInterface json)
		{
			// Create json
			int   nAction = (int)WebCommu.WebActionCode.Signup ;
			InClass linClass = new InClass(phone,pass,nickname);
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
					callbackAction(loutClass.GetResult(),loutClass.Result.RStr);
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
