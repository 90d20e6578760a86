/*
 * One product entry, its PID and Name, carried in product-info lists as JSON.
 */
using System;


namespace WebCommu
{
	[Serializable]
	public class WebProductInfo
	{
		public int PID;
		public string Name;
	}
}
