// Stand-in for the game's app-service back end: serves every request of WebCommModule on the prefix given.
using System;
using System.Threading;


namespace BackendServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1 || string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEBCOMM_KEY")))
			{
				Console.WriteLine("usage: WEBCOMM_KEY=SECRET BackendServer http://127.0.0.1:8080/");
				return 1;
			}
			new BackendServerClass(args[0]).Start();
			Console.WriteLine("listening on " + args[0]);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
