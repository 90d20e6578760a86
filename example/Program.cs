// The start: does the engine's part, running one job's coroutine against the back end that WEBCOMM_URL names, sharing the secret WEBCOMM_KEY with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityJsonInterface;
using WebCommu;


namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Main prints this text and returns 1 when the command is unknown, its argument count is
		/// wrong, or either setting is empty.
		/// </summary>
		private const string m_Usage = @"usage: WEBCOMM_URL=http://127.0.0.1:8080/app_http_service.jspx? WEBCOMM_KEY=SECRET Example COMMAND
  signup PHONE PASS NICKNAME
  signin PHONE PASS
  changepass PHONE PASS NEWPASS
  resetpass PHONE NEWPASS
  nickname PHONE NEWNAME
  sms PHONE [check]
  activate PHONE DEVID PID CODE
  actcode PHONE
  products
  files PLATFORM FILEID...
  cancelfiles PLATFORM FILEID...
  activations DEVID";

		/// <summary>
		/// One serializer is shared by every job started here and by PrintList, which writes each
		/// list item as a line of JSON.
		/// </summary>
		private static JsonInterface m_Json = new JsonInterface();

		/// <summary>
		/// Print has the (code, string) shape that the single-result jobs take as their callback.
		/// </summary>
		private static void Print(int code, string str)
		{
			Console.WriteLine("result " + code + ": " + str);
		}

		/// <summary>
		/// PrintList is passed as a method group, so T is inferred from the delegate type each list
		/// job asks for; a null list prints only the result line.
		/// </summary>
		private static void PrintList<T>(int code, string str, List<T> list)
		{
			Print(code, str);
			if (list != null)
			{
				foreach (T lItem in list)
				{
					Console.WriteLine(m_Json.SerializeObject(lItem));
				}
			}
		}

		public static int Main(string[] args)
		{
			string lUrl = Environment.GetEnvironmentVariable("WEBCOMM_URL");
			WebCallClass lHelper = new WebCallClass();
			lHelper.SetBaseUrl(lUrl);
			WebCallResultClass lResult = null;
			IEnumerator lJob = null;
			int lCount = args.Length;

			// With no arguments the switch gets an empty string, which matches no case, so lJob
			// stays null and the usage text follows.
			switch (lCount > 0 ? args[0] : "")
			{
			case "signup":
				// Each count includes the command word, so signup's three values make four.
				if (lCount == 4)
					lJob = UserSignupClass.UserSignup(args[1], args[2], args[3], Print, lHelper, m_Json);
				break;
			case "signin":
				if (lCount == 3)
					lJob = UserSigninClass.UserSignin(args[1], args[2], Print, lHelper, m_Json);
				break;
			case "changepass":
				if (lCount == 4)
					lJob = ChangePassClass.ChangeUserPass(args[1], args[2], args[3], Print, lHelper, m_Json);
				break;
			case "resetpass":
				if (lCount == 3)
					lJob = ResetPassClass.ResetUserPass(args[1], args[2], Print, lHelper, m_Json);
				break;
			case "nickname":
				if (lCount == 3)
					lJob = ChangeNickNameClass.ChangeNickName(args[1], args[2], Print, lHelper, m_Json);
				break;
			case "sms":
				if (lCount >= 2)
					lJob = GetSMSCodeClass.GetSMSCode(args[1], lCount > 2 && args[2] == "check", Print, lHelper, m_Json);
				break;
			case "activate":
				if (lCount == 5)
					lJob = ActivationClass.ProductActivate(args[1], args[2], int.Parse(args[3]), args[4], Print, lHelper, m_Json);
				break;
			case "actcode":
				if (lCount == 2)
					lJob = GetActivationCodeClass.GetActivateCode(args[1], Print, lHelper, m_Json);
				break;
			case "products":
				// products ignores any arguments after the command.
				lJob = GetProductInfoClass.GetProductInfos(PrintList, lHelper, m_Json);
				break;
			case "files":
				if (lCount >= 3)
					lJob = GetFileInfoClass.GetFileInfos(int.Parse(args[1]), new HashSet<string>(args.Skip(2)), PrintList, lHelper, m_Json);
				break;
			case "cancelfiles":
				if (lCount >= 3)
				{
					// lResult is set only here, so the cancel in the loop and the final print
					// apply only to cancelfiles.
					lResult = new WebCallResultClass();
					lJob = GetFileInfoClass.GetFileInfos(int.Parse(args[1]), new HashSet<string>(args.Skip(2)), PrintList, lResult, lHelper, m_Json);
				}
				break;
			case "activations":
				if (lCount == 2)
					lJob = GetProductActivationClass.GetActivateInfos(args[1], PrintList, lHelper, m_Json);
				break;
			}

			// The key is read here only so Main can stop early; the encryption reads the setting
			// again on each request.
			if (lJob == null || string.IsNullOrEmpty(lUrl) || string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEBCOMM_KEY")))
			{
				Console.WriteLine(m_Usage);
				return 1;
			}
			// step the coroutine to its end, as Unity does; cancelfiles cancels after its first step
			while (lJob.MoveNext())
			{
				// Cancel is called again after each later step as well, not only after the first.
				if (lResult != null)
					lResult.Cancel();
			}
			if (lResult != null)
				Console.WriteLine("m_Result " + lResult.m_Result);
			// The exit code is 0 whenever a job ran; a failure reported by the back end appears
			// only in the printed result line.
			return 0;
		}
	}
}
