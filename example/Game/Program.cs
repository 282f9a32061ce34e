// The start: serves the server stand-in on a free loopback port, points the game at it
// (GAME_SERVER_URL), runs the player from the scene "Title", then reads console commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		string data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		if (string.IsNullOrEmpty(data))
		{
			data = Path.Combine(Directory.GetCurrentDirectory(), "ServerData");
		}
		GameServer.Server server = new GameServer.Server(data);
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);

		PlayerConsole.Start("Title");
		PlayerConsole.Run(Console.In, Console.Out);
		server.Stop();
	}
}
