// Stand-in of the game's server: one player's state as the stand-in keeps it.
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Player
	{
		public string login_id;
		public string token;
		// trn_ テーブル名 → その行 (後の issue で埋める)
		public JsonObject tables = new JsonObject();
	}
}
