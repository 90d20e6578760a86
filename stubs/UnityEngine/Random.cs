// Stand-in for Unity's engine class UnityEngine.Random.
namespace UnityEngine
{
	public static class Random
	{
		// max is exclusive
		public static int Range(int min, int max)
		{
			return System.Random.Shared.Next(min, max);
		}
	}
}
