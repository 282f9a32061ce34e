// Stand-in of the game's server: answers the game's API (common/URL.cs) with plain JSON on 127.0.0.1, serves /res/, keeps the players in players.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	public partial class Server
	{
		private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
		{
			IncludeFields = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		private readonly string dataFolder;
		private readonly object gate = new object();
		private readonly Dictionary<string, Func<Dictionary<string, string>, object>> api;
		private HttpListener listener;
		private Task loop;
		private string savedJson;
		private int port;

		// login_id → プレイヤー
		private Dictionary<string, Player> players = new Dictionary<string, Player>();
		// 処理中のリクエストの応答 (ヘッダーを足すとき用)
		private HttpListenerResponse response;

		public string BaseUrl
		{
			get { return "http://127.0.0.1:" + port + "/api/"; }
		}

		private string RootUrl
		{
			get { return "http://127.0.0.1:" + port + "/"; }
		}

		private string PlayersPath
		{
			get { return Path.Combine(dataFolder, "players.json"); }
		}

		public Server(string dataFolder)
		{
			this.dataFolder = dataFolder;
			// [Api("path")] の付いたメソッドが API
			api = new Dictionary<string, Func<Dictionary<string, string>, object>>();
			foreach (MethodInfo method in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				ApiAttribute attribute = method.GetCustomAttribute<ApiAttribute>();
				if (attribute != null)
				{
					api.Add(attribute.Path, method.CreateDelegate<Func<Dictionary<string, string>, object>>(this));
				}
			}
		}

		public void Start()
		{
			if (File.Exists(PlayersPath))
			{
				savedJson = File.ReadAllText(PlayersPath);
				players = JsonSerializer.Deserialize<Dictionary<string, Player>>(savedJson, jsonOptions);
			}
			else
			{
				savedJson = JsonSerializer.Serialize(players, jsonOptions);
			}

			TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			port = ((IPEndPoint)tcp.LocalEndpoint).Port;
			tcp.Stop();

			listener = new HttpListener();
			listener.Prefixes.Add(RootUrl);
			listener.Start();
			loop = Task.Run(Loop);
		}

		public void Stop()
		{
			listener.Close();
			loop.Wait();
		}

		private void Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				lock (gate)
				{
					Handle(context);
				}
			}
		}

		private void Handle(HttpListenerContext context)
		{
			response = context.Response;
			string path = WebUtility.UrlDecode(context.Request.Url.AbsolutePath);
			try
			{
				if (path.StartsWith("/api/"))
				{
					Dictionary<string, string> form = ReadForm(context.Request);
					string name = path.Substring(5);
					object answer;
					Func<Dictionary<string, string>, object> method;
					if (api.TryGetValue(name, out method))
					{
						answer = method(form);
						Save();
					}
					else
					{
						answer = Error("unknown api " + name, 404);
					}
					Write("application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, jsonOptions)));
				}
				else
				{
					byte[] body = path.StartsWith("/res/") ? StaticFiles.Get(path.Substring(5)) : null;
					if (body == null)
					{
						response.StatusCode = 404;
						body = new byte[0];
					}
					Write("application/octet-stream", body);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("GameServer: " + path + ": " + e);
				Write("application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Error(e.Message, 500), jsonOptions)));
			}
			response = null;
		}

		private void Write(string contentType, byte[] body)
		{
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}

		// data[field]=v → "field", data[field][0]=v → "field[0]"
		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
				if (key.StartsWith("data[") && key.IndexOf(']') > 0)
				{
					int close = key.IndexOf(']');
					key = key.Substring(5, close - 5) + key.Substring(close + 1);
				}
				form[key] = value;
			}
			return form;
		}

		// 変わっていれば players.json に書く
		private void Save()
		{
			string json = JsonSerializer.Serialize(players, jsonOptions);
			if (json == savedJson)
			{
				return;
			}
			Directory.CreateDirectory(dataFolder);
			File.WriteAllText(PlayersPath, json);
			savedJson = json;
		}

		// リクエストの login_id のプレイヤー (いなければ null)
		private Player FindPlayer(Dictionary<string, string> form)
		{
			string loginId;
			Player player;
			if (form.TryGetValue("login_id", out loginId) && players.TryGetValue(loginId, out player))
			{
				return player;
			}
			return null;
		}

		// テストの準備用: login_id のプレイヤー
		public Player PlayerOf(string loginId)
		{
			return players[loginId];
		}

		private static object Error(string message, int code)
		{
			return new { message = new { message = message, code = code } };
		}

		private static string RandomHex()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}

		[Api("accessurl/get")]
		private object AccessUrlGet(Dictionary<string, string> form)
		{
			string sessionId = RandomHex();
			response.AppendHeader("Set-Cookie", "PHPSESSID=" + sessionId + "; path=/");
			return new
			{
				access_url = new
				{
					web = BaseUrl,
					game = BaseUrl,
					resource = RootUrl + "res/",
					site = RootUrl + "site/",
					store = RootUrl + "store/",
				},
				session_data = new
				{
					session_id = sessionId,
					ValidateUniqId = RandomHex(),
				},
			};
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ApiAttribute : Attribute
	{
		public readonly string Path;
		public ApiAttribute(string path) { Path = path; }
	}
}
