using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

using UnityJsonInterface;


namespace WebCommu
{
	public class ActivationClass
	{
		[Serializable]
		public class InClass
		{
			public string Phone;
			public int  PID;
			public string DevID;
			public string Code;
			public int  endflag;

			public InClass(string phone,int pid,string devid, string code)
			{
				this.Phone = phone;
				this.PID = pid;
				this.DevID = devid;
				this.Code = code;
				this.endflag = 1;
			}
		}

		[Serializable]
		public class OutClass
		{
			public ResultClass Result = new WebCommu.ResultClass();

			/// <summary>
			/// Fills Result with a code and a message. The messages here are specific to
			/// activation: -1 means an incorrect code and 0 a reached limit, while sibling classes
			/// read those numbers differently. Any other code gets null text, which ResultClass
			/// turns into SUCCESS for positive codes and FAILED otherwise.
			/// </summary>
			internal void Create(int result)
			{
				switch(result)
				{
				// User Not Registered
				case WebCommu.ResultClass.Result_UserNotRegist:
					{
						this.Result.Create(result,"User Not Registered");
					}
					break;
				// pid not match
				case WebCommu.ResultClass.Result_PIDNotMatch:
					{
						this.Result.Create(result,"PID not Match");
					}
					break;
				// indata decode error
				case WebCommu.ResultClass.Result_InDataDecodeError:
					{
						this.Result.Create(result,"InData Decode Error");
					}
					break;
				// activate code incorrect
				case WebCommu.ResultClass.Result_CodeNotCorrect:
					{
						this.Result.Create(result,"ActivateCode Incorrect");
					}
					break;
				// activate limit reached
				case WebCommu.ResultClass.Result_LimitReached:
					{
						this.Result.Create(result,"Activate limit reached");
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


		public static IEnumerator ProductActivate(string phonenum,string devid, int pid,string activationCode, UnityAction<int,string> callbackAction,WebCallClass helper,JsonInterface json)
		{
			// Create json
			int   nAction = (int)WebCommu.WebActionCode.Activation ;
			InClass linClass = new InClass(phonenum,pid,devid,activationCode);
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
					// A PID mismatch (-9) is reported as Result_Failed (-1) with the server's text
					// kept. The caller therefore sees the same number as for an incorrect code and
					// must tell the two apart by the text.
					if (loutClass.GetResult() == WebCommu.ResultClass.Result_PIDNotMatch)
					{
						callbackAction(WebCommu.ResultClass.Result_Failed, loutClass.Result.RStr);
					}
					else
					{
						callbackAction(loutClass.GetResult(),loutClass.Result.RStr);
					}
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
