// The start: `dotnet run --project host` boots the game to its first scene and reads commands from standard input.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data";
		string documents = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine("run", "data");
		GameHost host = new GameHost(dataDir, documents);
		host.Boot();
		Console.WriteLine("ready: frames N, wait, screen, tap NAME, set NAME VALUE, key NAME, drag NAME TARGET, quit");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit" && !EngineHost.QuitRequested)
		{
			string output = host.Run(line);
			if (output.Length > 0) Console.WriteLine(output.TrimEnd());
		}
		host.Server.Stop();
		return 0;
	}
}
