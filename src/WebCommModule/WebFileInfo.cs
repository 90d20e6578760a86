/*
 * One file entry, its FileID and download URL, carried in file-info lists as JSON.
 */
using System;


namespace WebCommu
{
	[Serializable]
	public class WebFileInfo
	{
		public string FileID;
		public string URL;
	}
}
