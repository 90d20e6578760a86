/*
 * Fetches file information for a set of file ids on a given platform and delivers the list to a
 * callback. Both GetFileInfos overloads serialize InClass, send it as an encrypted WWW query built
 * by WebCallClass, and decode the reply into OutClass, whose list is handed back. Connection,
 * decoding and cancel failures pass a null list. The second overload also shares the in-flight WWW
 * with a WebCallResultClass so the caller can cancel it, and it checks that object's cancel flag
 * when the coroutine resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using UnityJsonInterface;



namespace WebCommu
{
	public class GetFileInfoClass
	{
		[Serializable]
		public class InClass
		{
			public int Platform;
			public HashSet<string> FileIDs;
			public int    endflag;

			public InClass(int  platform, HashSet<string> fileIDs)
			{
				this.Platform = platform;
				FileIDs = fileIDs;
				this.endflag = 1;
			}
		}

		[Serializable]
		public class OutClass
		{
			public List<WebFileInfo> FileInfos;
			public ResultClass Result;

			public OutClass()
			{
				FileInfos = new List<WebFileInfo>();
				Result = new ResultClass();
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


		public static IEnumerator GetFileInfos(int platform, HashSet<string> fileIDs, UnityAction<int,string,List<WebFileInfo> > callbackAction, WebCallClass helper,JsonInterface json)
		{
			int   nAction = (int)WebCommu.WebActionCode.GetFileInfo;

			InClass lInClass = new InClass(platform,fileIDs);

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
					callbackAction(loutClass.GetResult(),loutClass.Result.RStr,loutClass.FileInfos);
				}
				else
				{
					callbackAction(WebCommu.ResultClass.Result_CONNECTION_ERROR,"Return Value Invalid",null);
				}
			}

			// clear connection
			www.Dispose();

		}


		public static IEnumerator GetFileInfos(int platform, HashSet<string> fileIDs, UnityAction<int,string,List<WebFileInfo> > callbackAction, WebCallResultClass resultClass, WebCallClass helper,JsonInterface json)
		{
			int   nAction = (int)WebCommu.WebActionCode.GetFileInfo;

			InClass lInClass = new InClass(platform,fileIDs);

			string jStr;
			jStr = json.SerializeObject(lInClass);

			// Create Query String
			string query;
			query = helper.CreateQueryString(nAction,jStr);
			UnityEngine.WWW www = new WWW(query);

			// Publishing the request lets WebCallResultClass.Cancel dispose it while this
			// coroutine is still waiting.
			resultClass.m_WWW = www;

			// wait for reply
			yield return www;

			// Cleared once the wait ends, so a later Cancel call finds no request and leaves the
			// cancel flag unset.
			resultClass.m_WWW = null;

			// When cancelled, the result is recorded on resultClass as well as sent to the
			// callback. The method then exits without its own Dispose, because Cancel has already
			// disposed the request.
			if (resultClass.IsCancelled() == true)
			{
				resultClass.m_Result = WebCommu.ResultClass.Result_CANCELLED;
				callbackAction(WebCommu.ResultClass.Result_CANCELLED,"User Cancelled",null);
				yield break;
			}


			if (!string.IsNullOrEmpty(www.error))
			{
				callbackAction(WebCommu.ResultClass.Result_CONNECTION_ERROR,www.error,null);
			}
			else
			{           
				OutClass  loutClass = new OutClass();
				if (helper.DecodeReturnPack(ref loutClass,www.text,json))
				{
					callbackAction(loutClass.GetResult(),loutClass.Result.RStr,loutClass.FileInfos);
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
