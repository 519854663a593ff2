// Stand-in for the game's backend server: the command line, `dotnet run --project stubs/GameServer -- --port 8080`.
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		const string Usage = "usage: GameServer [--port N] [--game-data STREAMING_ASSETS_DIR] [--verify-purchases] [--product ID=GOLD]... [--starting-gold N] [--quiet]";

		public static int Main(string[] args)
		{
			int port = 8080, startingGold = 0;
			string gameData = null;
			bool verify = false, quiet = false;
			Dictionary<string, int> products = new Dictionary<string, int>();
			try
			{
				for (int i = 0; i < args.Length; i++)
				{
					switch (args[i])
					{
						case "--port": port = int.Parse(args[++i]); break;
						case "--game-data": gameData = args[++i]; break;
						case "--verify-purchases": verify = true; break;
						case "--product": string[] pair = args[++i].Split('='); products[pair[0]] = int.Parse(pair[1]); break;
						case "--starting-gold": startingGold = int.Parse(args[++i]); break;
						case "--quiet": quiet = true; break;
						default: throw new ArgumentException(args[i]);
					}
				}
			}
			catch (Exception)
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}

			Server server = new Server(port) { VerifyPurchases = verify, StartingGold = startingGold };
			if (gameData != null) server.LoadGameData(gameData);
			foreach (KeyValuePair<string, int> product in products) server.ProductGold[product.Key] = product.Value;
			if (!quiet) server.Log = Console.WriteLine;
			server.Start();
			Console.WriteLine("Game server stand-in listening on " + server.BaseUrl + " (" + server.GachaponCatalog.Count + " gachapon in the catalog)");

			ManualResetEventSlim stopped = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();
			stopped.Wait();
			server.Stop();
			return 0;
		}
	}
}
