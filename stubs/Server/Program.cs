// Stand-in for the game's server: `dotnet run --project stubs/Server -- <port> [resources folder]`
// serves on http://127.0.0.1:<port>/ (default 5080, the address in src/Resources/PMFSettings.json) until Ctrl+C.
using System;
using System.Threading;

namespace GameServerStub
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			var server = new Server(args.Length > 1 ? args[1] : Content.FindResources());
			port = server.Start(port);
			Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
