// Stand-in for the game's servers: `dotnet run --project stubs/GameServer -- DATA_FOLDER [PORT]`.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: GameServer DATA_FOLDER [PORT]");
				return 2;
			}
			Server server = new Server();
			server.Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 8180);
			Console.WriteLine("game server on http://127.0.0.1:" + server.port + "/ serving " + args[0]);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
