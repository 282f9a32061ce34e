using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the example does: the server stand-in in-process on a loopback port,
// a fresh persistentDataPath for each test, scenes loaded through the engine stand-in.
public abstract class GameTest
{
	private static GameServer.Server server;
	protected static string ServerUrl;

	protected GameTest()
	{
		if (server == null)
		{
			server = new GameServer.Server(NewFolder("server"));
			server.Start();
			ServerUrl = server.BaseUrl;
		}
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerUrl);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", NewFolder("data"));
		Application.quiet = true;
		PlayerLoop.Reset();
		SqliteManager.Reset();
	}

	private static string NewFolder(string name)
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", name + "-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	protected static string Run(string command)
	{
		return PlayerConsole.Execute(command);
	}

	protected static string Screen()
	{
		return PlayerConsole.Show();
	}

	protected static void Start(string scene)
	{
		PlayerConsole.Start(scene);
	}
}
