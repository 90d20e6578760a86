/*
 * One activation record, a product PID and a phone, carried in activation lists as JSON.
 */
using System;


namespace WebCommu
{
	[Serializable]
	public class ProductActivateInfo
	{
		public int PID;
		public string Phone;
	}
}
