using System;
using UnityEngine;

/// <summary>
/// The start: starts the leaderboard server, builds the scene, then runs frames as typed commands
/// ask, one command a line, until the input ends, `quit`, or the game quits.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// The engine reads GAME_DATA_DIR itself; touching the path makes sure the folder exists.
		Console.WriteLine("data: " + Application.persistentDataPath);
		// The server listens where the game's client sends (setting LEADERBOARD_URL).
		var server = new LeaderboardServer(HTTPControllerScript.url, Environment.GetEnvironmentVariable("LEADERBOARD_SEED"));
		server.Start();
		try
		{
			SceneBuilder.Build();
			var commands = new Commands();
			commands.Run("frames 3");
			Console.WriteLine(Commands.Help);
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				string output = commands.Run(line);
				if (output.Length > 0) Console.WriteLine(output);
				if (line.Trim() == "quit") break;
			}
			if (EngineHost.QuitRequested) Console.WriteLine("the game quit");
		}
		finally
		{
			server.Stop();
		}
	}
}
