// Stand-in of the game's server: its master data (master.json beside the server).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Master
	{
		private static readonly JsonObject data = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "master.json")));

		public static string Version
		{
			get { return (string)data["mst_version"]; }
		}

		public static string[] Tables
		{
			get { return data.Select(pair => pair.Key).Where(key => key.StartsWith("mst_") && key != "mst_version").ToArray(); }
		}

		public static JsonArray Table(string name)
		{
			return (JsonArray)data[name];
		}

		public static JsonObject Find(string table, long id, string key = "id")
		{
			return Table(table).Cast<JsonObject>().FirstOrDefault(row => (long)row[key] == id);
		}
	}
}
