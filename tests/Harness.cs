using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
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
		// A new process starts with no singletons and no subscribers: drop the game's static references
		// to the last test's (destroyed) objects and its static events.
		foreach (var t in typeof(Main).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)))
					f.SetValue(null, null);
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

	/// <summary>Clicks Play and runs frames until the candy and the pet are out and the pet moves sideways.</summary>
	public static void StartRound(Commands c)
	{
		Assert.Equal("", c.Run("click PlayBtn"));
		for (int i = 0; i < 600 && !Sideways(c); i++) { }
		Assert.True(Main.Instance.initObj, "the round did not start");
	}

	/// <summary>Taps when the pet will be over the candy (perfect: at its middle; edge: near its edge; miss: far off
	/// while the candy passes), then runs frames until the score changes or the round ends.</summary>
	public static void Shoot(Commands c, string aim)
	{
		int score = Main.Score;
		for (int i = 0; i < 900; i++)
		{
			var pet = Main.Instance._currenMonster;
			float x = pet ? pet.transform.position.x : 0;
			if (!Sideways(c)) continue;
			var candy = Main.Instance._currentCandy;
			float gap = pet.GetComponent<BoxCollider2D>().bounds.min.y - candy.GetComponent<BoxCollider2D>().bounds.max.y;
			int n = (int)Math.Ceiling(gap / 16f * 60); // frames, from the tap on, until the shot candy (16 units a second) reaches the pet
			float vx = pet.transform.position.x - x, border = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x;
			// Where the pet is t frames on: straight on, turning back at the side borders.
			Func<int, float> off = t =>
			{
				float q = ((pet.transform.position.x + vx * t + border) % (4 * border) + 4 * border) % (4 * border);
				return Math.Abs((q > 2 * border ? 4 * border - q : q) - border - candy.transform.position.x);
			};
			if (aim == "perfect" ? off(n) < 0.15f : aim == "edge" ? off(n) > 0.6f && off(n) < 0.7f : Enumerable.Range(n - 2, 11).All(t => off(t) > 1.1f))
			{
				c.Run("tap");
				for (int f = 0; f < 200 && Main.Score == score && Main.Instance.GameStatus == GameState.Playing && !Main.Instance.respawn; f++) c.Run("frames 1");
				return;
			}
		}
		Assert.Fail("no moment to shoot came");
	}

	/// <summary>Sends a request to the leaderboard server (a POST when a form is given) and returns the reply.</summary>
	public static string Server(string path, params (string, string)[] form)
	{
		using (var http = new System.Net.Http.HttpClient())
		{
			var reply = form.Length == 0 ? http.GetAsync(ServerUrl + path).Result
				: http.PostAsync(ServerUrl + path, new System.Net.Http.FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)))).Result;
			return reply.Content.ReadAsStringAsync().Result;
		}
	}

	/// <summary>Runs one frame; true when the pet, out in a round, moved sideways and kept its height.</summary>
	static bool Sideways(Commands c)
	{
		var pet = Main.Instance._currenMonster;
		Vector3 before = pet ? pet.transform.position : Vector3.zero;
		c.Run("frames 1");
		return Main.Instance.GameStatus == GameState.Playing && pet && Main.Instance._currenMonster == pet && Main.Instance._currentCandy &&
			pet.transform.position.y == before.y && pet.transform.position.x != before.x;
	}
}
