using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using BackendServer;
using UnityJsonInterface;
using WebCommu;
using Xunit;


namespace WebCommModule.Tests
{
	// the back-end stand-in, started once in-process on a free loopback port, sharing the tests' secret
	public class BackendFixture
	{
		public const string m_Secret = "test secret";
		public BackendServerClass m_Server;
		public string m_BaseUrl;

		public BackendFixture()
		{
			// This must come before any request, because the encryption reads the setting on every
			// call; one test changes it and restores it afterwards.
			Environment.SetEnvironmentVariable("WEBCOMM_KEY", m_Secret);
			string lPrefix = "http://127.0.0.1:" + FreePort() + "/";
			m_Server = new BackendServerClass(lPrefix);
			m_Server.Start();
			// The base URL takes the same form as the example's WEBCOMM_URL: the server prefix
			// plus the service path and a trailing "?".
			m_BaseUrl = lPrefix + "app_http_service.jspx?";
		}

		/// <summary>
		/// Binding to port 0 makes the OS pick a free port; the listener reads that port and
		/// releases it for the caller.
		/// </summary>
		public static int FreePort()
		{
			TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
			lListener.Start();
			int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
			lListener.Stop();
			return lPort;
		}
	}

	public class JobTests : IClassFixture<BackendFixture>
	{
		private BackendFixture m_Backend;
		private WebCallClass m_Helper = new WebCallClass();
		private JsonInterface m_Json = new JsonInterface();
		/// <summary>
		/// m_Code, m_Str and m_List hold what the last callback received, so each assert sees only
		/// the most recent job.
		/// </summary>
		private int m_Code;
		private string m_Str;
		private IList m_List;

		public JobTests(BackendFixture backend)
		{
			m_Backend = backend;
			// Each test gets its own helper, so NothingListening's change of URL stays within that
			// test.
			m_Helper.SetBaseUrl(backend.m_BaseUrl);
		}

		private void Callback(int code, string str)
		{
			m_Code = code;
			m_Str = str;
		}

		private void ListCallback<T>(int code, string str, List<T> list)
		{
			Callback(code, str);
			m_List = list;
		}

		// steps the coroutine to its end, as Unity does
		private void Run(IEnumerator job)
		{
			// Stepping to the end of the coroutine lets its callback run before the caller's
			// asserts.
			while (job.MoveNext())
			{
			}
		}

		private void Signup(string phone, string pass)
		{
			// The nickname is always "Ann"; a repeated phone leaves Result_SignupAlreadyExist in
			// m_Code.
			Run(UserSignupClass.UserSignup(phone, pass, "Ann", Callback, m_Helper, m_Json));
		}

		[Fact]
		public void SignupStoresTheAccount()
		{
			Signup("1001", "pw");
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
			Assert.Equal("SUCCESS", m_Str);
		}

		[Fact]
		public void SigninWithTheRightPass()
		{
			Signup("1002", "pw");
			Run(UserSigninClass.UserSignin("1002", "pw", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
		}

		[Fact]
		public void ChangePassThenSigninWithTheNewOne()
		{
			Signup("1003", "pw");
			Run(ChangePassClass.ChangeUserPass("1003", "pw", "new", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
			Run(UserSigninClass.UserSignin("1003", "new", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
		}

		[Fact]
		public void ResetPassThenSigninWithTheNewOne()
		{
			Signup("1004", "pw");
			Run(ResetPassClass.ResetUserPass("1004", "new", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
			Run(UserSigninClass.UserSignin("1004", "new", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
		}

		[Fact]
		public void ChangeNickNameAnswersTheNewName()
		{
			Signup("1005", "pw");
			Run(ChangeNickNameClass.ChangeNickName("1005", "Bob", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
			Assert.Equal("Bob", m_Str);
		}

		[Fact]
		public void SMSCodeHasSixDigits()
		{
			Run(GetSMSCodeClass.GetSMSCode("1006", false, Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
			Assert.Matches("^[0-9]{6}$", m_Str);
		}

		[Fact]
		public void ActivationIsRefused()
		{
			Signup("1007", "pw");
			Run(ActivationClass.ProductActivate("1007", "dev7", 1, "CODE", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_CodeNotCorrect, m_Code);
			Assert.Equal("ActivateCode Incorrect", m_Str);
		}

		[Fact]
		public void ActivationCodeIsRefused()
		{
			Signup("1008", "pw");
			Run(GetActivationCodeClass.GetActivateCode("1008", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_ReactiveUser, m_Code);
			Assert.Null(m_Str);
		}

		[Fact]
		public void ProductInfosComeFromTheCatalog()
		{
			Run(GetProductInfoClass.GetProductInfos(ListCallback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
			// The count and the name come from catalog.json, which the server reads from the test
			// assembly's folder.
			Assert.Equal(2, m_List.Count);
			Assert.Equal("Piano Lessons", ((WebProductInfo)m_List[0]).Name);
		}

		[Fact]
		public void FileInfosOfOnePlatformAndTheIDsAsked()
		{
			// Two IDs are asked for but one entry is expected, because the server keeps only those
			// files of the platform whose FileID is in the set.
			Run(GetFileInfoClass.GetFileInfos(1, new HashSet<string> { "lesson1", "lesson2" }, ListCallback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
			WebFileInfo lFile = Assert.IsType<WebFileInfo>(Assert.Single(m_List));
			Assert.Equal("http://files.app-service.example/android/lesson1.pak", lFile.URL);
		}

		[Fact]
		public void CancelledFileInfos()
		{
			WebCallResultClass lResult = new WebCallResultClass();
			// The first MoveNext starts the request, Cancel runs before the remaining steps, and
			// the cancellation shows up both in the callback and in lResult.m_Result.
			IEnumerator lJob = GetFileInfoClass.GetFileInfos(0, new HashSet<string> { "lesson1" }, ListCallback, lResult, m_Helper, m_Json);
			lJob.MoveNext();
			lResult.Cancel();
			Run(lJob);
			Assert.Equal(ResultClass.Result_CANCELLED, m_Code);
			Assert.Equal("User Cancelled", m_Str);
			Assert.Equal(ResultClass.Result_CANCELLED, lResult.m_Result);
		}

		[Fact]
		public void ActivationInfosOfOneDevice()
		{
			// This writes straight into the server's activation records, since no request adds
			// one.
			m_Backend.m_Server.AddActivation("devA", new ProductActivateInfo { PID = 1, Phone = "1009" });
			Run(GetProductActivationClass.GetActivateInfos("devA", ListCallback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_SUCCESS, m_Code);
			// The list job hands back the device ID as its string.
			Assert.Equal("devA", m_Str);
			Assert.Equal("1009", ((ProductActivateInfo)Assert.Single(m_List)).Phone);
			Run(GetProductActivationClass.GetActivateInfos("devB", ListCallback, m_Helper, m_Json));
			// An unknown device gives an empty list here, not null.
			Assert.Empty(m_List);
		}

		[Fact]
		public void WrongPassAndUnknownPhone()
		{
			Signup("1010", "pw");
			Run(UserSigninClass.UserSignin("1010", "bad", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_WrongPass, m_Code);
			Assert.Equal("Pass Incorrect", m_Str);
			Run(UserSigninClass.UserSignin("1999", "pw", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_UserNotExist, m_Code);
			Run(ActivationClass.ProductActivate("1999", "dev9", 1, "CODE", Callback, m_Helper, m_Json));
			// Activating with an unknown phone yields UserNotRegist, while signin with an unknown
			// phone yields UserNotExist.
			Assert.Equal(ResultClass.Result_UserNotRegist, m_Code);
		}

		[Fact]
		public void SecondSignupOfOnePhone()
		{
			Signup("1011", "pw");
			Signup("1011", "pw");
			// The second signup fails, and the first account keeps its password.
			Assert.Equal(ResultClass.Result_SignupAlreadyExist, m_Code);
			Assert.Equal("User Already existed", m_Str);
		}

		// the Time travels with the pack; without the shared secret it reads nothing
		[Fact]
		public void PackUnderAnotherSecretIsRefused()
		{
			ResultClass lIn = new ResultClass();
			lIn.Create(ResultClass.Result_SUCCESS, null);
			// Time 5 is both the field in the pack and the value the key is derived from, so a
			// reader needs only the secret to decrypt the pack.
			string lPack = "{\"Action\":1,\"Time\":5,\"Data\":\"" + new ByteSerializator().Serialization(new CryptClass().EncryptString(m_Json.SerializeObject(lIn), 5)) + "\"}";
			ResultClass lOut = null;
			Assert.True(m_Helper.DecodeReturnPack(ref lOut, lPack, m_Json));
			Environment.SetEnvironmentVariable("WEBCOMM_KEY", "another secret");
			// A different secret derives a different AES key and IV, so decryption fails and
			// DecodeReturnPack returns false.
			bool lRead = m_Helper.DecodeReturnPack(ref lOut, lPack, m_Json);
			// The secret is restored before the assert, so a failed assert cannot leave the wrong
			// key set for the other tests.
			Environment.SetEnvironmentVariable("WEBCOMM_KEY", BackendFixture.m_Secret);
			Assert.False(lRead);
		}

		[Fact]
		public void NothingListening()
		{
			// This port was just released, so the request is expected to find no listener and to
			// report a connection error with a message.
			m_Helper.SetBaseUrl("http://127.0.0.1:" + BackendFixture.FreePort() + "/app_http_service.jspx?");
			Run(UserSigninClass.UserSignin("1002", "pw", Callback, m_Helper, m_Json));
			Assert.Equal(ResultClass.Result_CONNECTION_ERROR, m_Code);
			Assert.False(string.IsNullOrEmpty(m_Str));
		}
	}
}
