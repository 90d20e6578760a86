/*
 * Looks up the activation records of a device and returns them through a callback.
 * GetActivateInfos sends the device id through WebCallClass's encrypted WWW query, decodes the
 * reply into OutClass and hands its ActInfos list to the callback. When the request or the
 * decoding fails, it passes a null list with Result_CONNECTION_ERROR instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using UnityJsonInterface;


namespace WebCommu
{
	public class GetProductActivationClass
	{
		[Serializable]
		public class InClass
		{
			public string DevID;
			public int    endflag;

			public InClass(string devID)
			{
				this.DevID = devID;
				this.endflag = 1;
			}
		}

		[Serializable]
		public class OutClass
		{
			public List<ProductActivateInfo> ActInfos;
			public ResultClass Result;

			public OutClass()
			{
				Result = new ResultClass();
				ActInfos = new List<ProductActivateInfo>();
			}

			internal void Create(int result)
			{
				switch(result)
				{
					// indata decode error
				case ResultClass.Result_InDataDecodeError:
					{
						Result.Create(result,"InData Decode Error");
					}
					break;
				default:
					{
						Result.Create(result,null);
					}
					break;
				}
			}
			public int GetResult()
			{
				return Result.GetResult();
			}


		}


		public static IEnumerator GetActivateInfos(string devID,UnityAction<int,string,List<ProductActivateInfo>> callbackAction, WebCallClass helper,JsonInterface json)
		{
			int   nAction = (int)WebCommu.WebActionCode.GetActivateInfo ;

			InClass lInClass = new InClass(devID);

			string jStr;
			jStr = json.SerializeObject(lInClass);

			// Create Query String
			string query;
			query = helper.CreateQueryString(nAction,jStr);
			UnityEngine.WWW www = new WWW(query);
			// wait for reply
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				callbackAction(WebCommu.ResultClass.Result_CONNECTION_ERROR,www.error,null);
			}
			else
			{           
				OutClass  loutClass = new OutClass();
				if (helper.DecodeReturnPack(ref loutClass,www.text,json))
				{
					// On a decoded reply, the callback's string argument is the requested devID,
					// not Result.RStr. On failures the same argument carries error text instead.
					callbackAction(loutClass.GetResult(),devID,loutClass.ActInfos);
				}
				else
				{
					callbackAction(WebCommu.ResultClass.Result_CONNECTION_ERROR,"Return Value Invalid",null);
				}
			}

			// clear connection
			www.Dispose();

		}
	}
}
