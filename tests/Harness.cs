using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Shared set-up: a fresh world and data folder per test, one leaderboard server for the run.</summary>
public static class Harness
{
	static LeaderboardServer server;

	/// <summary>Base URL of the leaderboard server the tests share.</summary>
	public static string ServerUrl { get; private set; }

	/// <summary>A new empty data folder, a fresh engine, social graph logged out, the store unpaid.</summary>
	public static void Fresh()
	{
		if (server == null)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ServerUrl = "http://127.0.0.1:" + port + "/";
			server = new LeaderboardServer(ServerUrl, null);
			server.Start();
		}
		HTTPControllerScript.url = ServerUrl;
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		EngineHost.SetDataPath(dir);
		EngineHost.Reset();
		Facebook.Unity.FB.Init();
		OnePF.OpenIAB.testPays = false;
	}

	/// <summary>Builds the scene as the start does and runs a few frames.</summary>
	public static Commands Build()
	{
		SceneBuilder.Build();
		var commands = new Commands();
		commands.Run("frames 3");
		return commands;
	}

	public static Commands NewGame()
	{
		Fresh();
		return Build();
	}
}
