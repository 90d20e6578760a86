/*
 * Lets a caller cancel a GetFileInfos request. Cancel disposes the shared WWW and sets the flag
 * only while a request is registered, and Reset readies the object for reuse.
 */
using UnityEngine;
using UnityEngine.Events;


namespace WebCommu
{
	public class WebCallResultClass
	{
		public int 	m_Result;
		private bool  m_bCancelled;

		public UnityEngine.WWW  m_WWW;  

		public WebCallResultClass()
		{
			m_Result = WebCommu.ResultClass.Result_SUCCESS;
			m_WWW    = null;
			m_bCancelled = false;
		}

		public void Cancel()
		{
			if (m_WWW != null)
			{
				m_WWW.Dispose();
				m_WWW = null;
				m_bCancelled = true;
			}
		}

		public void Reset()
		{
			m_WWW = null;
			m_bCancelled = false;
			m_Result = WebCommu.ResultClass.Result_SUCCESS;
		}

		// 取消
		internal bool IsCancelled ()
		{
			return m_bCancelled;
		}
	}
}
