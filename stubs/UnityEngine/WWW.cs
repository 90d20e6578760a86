// Stand-in for Unity's engine class UnityEngine.WWW: an HTTP GET started when it is created.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient m_Client = new HttpClient();

		private CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private Task<HttpResponseMessage> m_Request;
		private bool m_bDone;
		private string m_Error;
		private string m_Text;

		public WWW(string url)
		{
			m_Request = Task.Run(() => m_Client.GetAsync(url, m_Cancel.Token));
		}

		public string error
		{
			get
			{
				Wait();
				return m_Error;
			}
		}

		public string text
		{
			get
			{
				Wait();
				return m_Text;
			}
		}

		// blocks until the answer is in, as the coroutine has yielded this WWW
		private void Wait()
		{
			if (m_bDone)
				return;
			m_bDone = true;
			try
			{
				HttpResponseMessage lResponse = m_Request.GetAwaiter().GetResult();
				m_Text = lResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!lResponse.IsSuccessStatusCode)
					m_Error = (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e.Message;
				m_Text = "";
			}
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}
	}
}
