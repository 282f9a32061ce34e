/*
 * Base for the game tests. The constructor starts one server on first use and keeps it in a static
 * for later tests, while each test gets a new data folder through the environment and a reset
 * player loop and database; the assembly attribute runs tests one at a time because this state is
 * shared. Helpers forward console commands, read the screen and the loaded scenes, query SQLite,
 * and call the server API under the device's login id. NewAccount and Login chain the title,
 * tutorial and wait steps most tests start from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the example does: the server stand-in in-process on a loopback port,
// a fresh persistentDataPath for each test, scenes loaded through the engine stand-in.
public abstract class GameTest
{
	/// <summary>
	/// Shared by every test in the run; started once and not stopped here.
	/// </summary>
	protected static GameServer.Server server;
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
		// Every test gets a new empty folder, so no local files carry over from an earlier test,
		// while the accounts on the server do.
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

	// テストの準備用: このアカウントのサーバー側の状態
	protected static GameServer.Player ServerPlayer
	{
		// Uses the device's current login id, so it follows a new account or a take-over.
		get { return server.PlayerOf(Device.LoginId); }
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

	protected static string Scene()
	{
		// For example "MyPage,Log" while the log is open over MyPage.
		return string.Join(",", PlayerLoop.LoadedScenes);
	}

	protected static int Count(string query)
	{
		DataTable table;
		SqliteManager.ExecuteQuery(query, out table);
		return table.Rows.Count;
	}

	protected static string Value(string query)
	{
		DataTable table;
		SqliteManager.ExecuteQuery(query, out table);
		// Text of the first column of the first row, or null when there are no rows.
		return table.Rows.Count == 0 ? null : table.Rows[0][table.Columns[0]].ToString();
	}

	// 新しい端末で利用規約からアカウントを作り, マスタを落として Start まで進む
	protected static void NewAccount()
	{
		Start("Title");
		Run("call TitleScene.OnClick_StartButton");
		Run("call TitleScene.OnClick_TermsYes");
		Run("call TutorialSlideScene.OnClick_Skip");
		Run("call TutorialScene.OnClick_RegisterButton");
		Run("call TutorialScene.OnClick_RegisterYesButton");
		Run("call TutorialScene.OnClick_End");
		Login();
	}

	// 贈物箱の「入隊の支度」(武具と補給品) を受け取る
	protected static void ReceiveStarterKit()
	{
		Run("call MenuManager.ChangeSubScene Present");
		Run("call PresentScene.Onclick_PresentBox 入隊の支度");
		Run("call PresentScene.OnClick_YesButton");
		Run("click DialogButton");
	}

	protected static void Login()
	{
		Run("call TitleScene.OnClick_StartButton");
		// The wait gives the login and any master download time to finish before the caller checks
		// the scene.
		Run("wait 30");
	}

	// テストの準備に使う: サーバーの API を直接呼ぶ
	protected static JsonNode Api(string path, params string[] fields)
	{
		using (HttpClient client = new HttpClient())
		{
			List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
			form.Add(new KeyValuePair<string, string>("data[login_id]", Device.LoginId));
			// fields come in name/value pairs: fields[i] is sent as data[fields[i]] with the value
			// fields[i + 1].
			for (int i = 0; i < fields.Length; i += 2)
			{
				form.Add(new KeyValuePair<string, string>("data[" + fields[i] + "]", fields[i + 1]));
			}
			// Blocks on Result for the response and parses the body as JSON; for example,
			// Api("player/changeover") returns an object holding trn_change_over.
			string json = client.PostAsync(ServerUrl + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
			return JsonNode.Parse(json);
		}
	}
}
