using Newtonsoft.Json;


namespace UnityJsonInterface
{
	public class JsonInterface
	{
		/// <summary>
		/// Default Newtonsoft settings: public fields are written, and null gives the text null.
		/// </summary>
		public string SerializeObject(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		// classes with only a constructor with parameters are built through it
		public T DeserializeObject<T>(string str)
		{
			return JsonConvert.DeserializeObject<T>(str);
		}
	}
}
