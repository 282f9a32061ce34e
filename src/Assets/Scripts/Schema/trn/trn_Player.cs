using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// プレイヤーテーブル (1行のみ)
	/// </summary>
	[Serializable]
	public class trn_Player : TrnBase {

		/// <summary>
		/// 名前
		/// </summary>
		public string name;
		/// <summary>
		/// 一族名
		/// </summary>
		public string clan_name;
		/// <summary>
		/// 誕生日
		/// </summary>
		public string birthday;
		/// <summary>
		/// ソウルID
		/// </summary>
		public string soul_id;
		/// <summary>
		/// 無償の金
		/// </summary>
		public int free_rg;
		/// <summary>
		/// 有償の金
		/// </summary>
		public int charge_rg;
		/// <summary>
		/// 銀
		/// </summary>
		public int adventure_point;
		/// <summary>
		/// 銭
		/// </summary>
		[SerializeField]
		private string game_coin;
		/// <summary>
		/// 受注できるクエスト数の上限
		/// </summary>
		public int max_quest_order_number;
		/// <summary>
		/// 倉庫の上限
		/// </summary>
		public int max_storage_value;
		/// <summary>
		/// 所持できるキャラクター数の上限
		/// </summary>
		public int max_unique_character_number;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_Player() {}

		/// <summary>
		/// 銭
		/// </summary>
		public long Game_coin { get { return long.Parse(game_coin); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// No key column: this class maps the single trn_player row. The four text fields are
			// escaped and quoted. game_coin is written from its string field, not through
			// Game_coin, so it is not parsed here.
			string sql = string.Format(@"insert into trn_player(
name, clan_name, birthday, soul_id, free_rg,
charge_rg, adventure_point, game_coin, max_quest_order_number, max_storage_value,
max_unique_character_number)
values(
'{0}', '{1}', '{2}', '{3}', {4}, 
{5}, {6}, {7}, {8}, {9}, 
{10});", mst.SqlText.Escape(name), mst.SqlText.Escape(clan_name), mst.SqlText.Escape(birthday), mst.SqlText.Escape(soul_id), free_rg, charge_rg, adventure_point, game_coin, max_quest_order_number, max_storage_value, max_unique_character_number);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// There is no where clause, so every row in trn_player is rewritten; this relies on
			// the table holding exactly one row.
			string sql = string.Format(@"update trn_player set
name = '{0}', clan_name = '{1}', birthday = '{2}', soul_id = '{3}',
free_rg = {4}, charge_rg = {5}, adventure_point = {6}, game_coin = {7},
max_quest_order_number = {8}, max_storage_value = {9}, max_unique_character_number = {10};", mst.SqlText.Escape(name), mst.SqlText.Escape(clan_name), mst.SqlText.Escape(birthday), mst.SqlText.Escape(soul_id), free_rg, charge_rg, adventure_point, game_coin, max_quest_order_number, max_storage_value, max_unique_character_number);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
