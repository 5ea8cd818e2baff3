/*
 * Runs one example: engine (the Unity toolkit on the engine stand-in), network (FenteFen host and
 * client) or master (the master-server client; start stubs/MasterServer first).
 */
using System;

namespace Examples
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			switch (args.Length > 0 ? args[0] : string.Empty)
			{
				case "engine":
					EngineExample.Run();
					return 0;
				case "network":
					NetworkExample.Run();
					return 0;
				case "master":
					return MasterExample.Run(args.Length > 1 ? int.Parse(args[1]) : 25001);
				default:
					Console.WriteLine("usage: dotnet run --project examples -- engine|network|master [port]");
					return 1;
			}
		}
	}
}
