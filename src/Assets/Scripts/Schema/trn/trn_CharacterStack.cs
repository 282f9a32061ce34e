using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// キャラクタースタックテーブル
	/// </summary>
	[Serializable]
	public class trn_CharacterStack : TrnBase {

		/// <summary>
		/// キャラクタースタックID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// キャラクターマスタID
		/// </summary>
		public int mst_character_id;
		/// <summary>
		/// 名前
		/// </summary>
		public string name;
		/// <summary>
		/// 名前かな
		/// </summary>
		public string kana;
		/// <summary>
		/// レア度
		/// </summary>
		public int rare;
		/// <summary>
		/// 組織
		/// </summary>
		public int organization_id;
		/// <summary>
		/// 思想
		/// </summary>
		public int thought_id;
		/// <summary>
		/// レベル
		/// </summary>
		public int level;
		/// <summary>
		/// 経験値
		/// </summary>
		[SerializeField]
		private string exp;
		/// <summary>
		/// 次のレベルの経験値
		/// </summary>
		public string next_exp;
		/// <summary>
		/// HP
		/// </summary>
		public int hp;
		/// <summary>
		/// 撃剣
		/// </summary>
		public int str;
		/// <summary>
		/// 防御
		/// </summary>
		public int vit;
		/// <summary>
		/// 銃術
		/// </summary>
		public int dex;
		/// <summary>
		/// 医術
		/// </summary>
		public int pie;
		/// <summary>
		/// 俊敏
		/// </summary>
		public int agi;
		/// <summary>
		/// 学識
		/// </summary>
		public int @int;
		/// <summary>
		/// 命運
		/// </summary>
		public int luk;
		/// <summary>
		/// 死亡状態 (0 = 正常、1～2 = 要治療、3 = 死亡)
		/// </summary>
		public int dead_flg;
		/// <summary>
		/// 状態異常
		/// </summary>
		public string abnormal_condition;
		/// <summary>
		/// ロック (0 / 1)
		/// </summary>
		public int isLock;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_CharacterStack() {}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// 経験値
		/// </summary>
		public int Exp { get { return int.Parse(exp); } }

		/// <summary>
		/// 次のレベルの経験値
		/// </summary>
		public int Next_exp { get { return int.Parse(next_exp); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// ID parses id as long and throws on a non-numeric or null id. name, kana and
			// abnormal_condition are escaped and quoted; exp and next_exp go in as their raw
			// strings, not through Exp or Next_exp, so no int parse runs. The int column is filled
			// from the @int field, and placeholders {0} to {20} must follow column order.
			string sql = string.Format(@"insert into trn_character_stack(
id, mst_character_id, name, kana, rare,
organization_id, thought_id, level, exp, next_exp,
hp, str, vit, dex, pie,
agi, int, luk, dead_flg, abnormal_condition,
isLock)
values(
{0}, {1}, '{2}', '{3}', {4}, 
{5}, {6}, {7}, {8}, {9}, 
{10}, {11}, {12}, {13}, {14}, 
{15}, {16}, {17}, {18}, '{19}', 
{20});", ID, mst_character_id, mst.SqlText.Escape(name), mst.SqlText.Escape(kana), rare, organization_id, thought_id, level, exp, next_exp, hp, str, vit, dex, pie, agi, @int, luk, dead_flg, mst.SqlText.Escape(abnormal_condition), isLock);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// Same escaping and argument order as the insert; {0} is used only in the where
			// clause, so the id itself is never changed.
			string sql = string.Format(@"update trn_character_stack set
mst_character_id = {1}, name = '{2}', kana = '{3}', rare = {4},
organization_id = {5}, thought_id = {6}, level = {7}, exp = {8},
next_exp = {9}, hp = {10}, str = {11}, vit = {12},
dex = {13}, pie = {14}, agi = {15}, int = {16},
luk = {17}, dead_flg = {18}, abnormal_condition = '{19}', isLock = {20}
where id = {0};", ID, mst_character_id, mst.SqlText.Escape(name), mst.SqlText.Escape(kana), rare, organization_id, thought_id, level, exp, next_exp, hp, str, vit, dex, pie, agi, @int, luk, dead_flg, mst.SqlText.Escape(abnormal_condition), isLock);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// replace into removes any row with the same id and inserts this one, so every column,
			// including the text ones, is overwritten.
			string sql = string.Format(@"replace into trn_character_stack(
id, mst_character_id, name, kana, rare,
organization_id, thought_id, level, exp, next_exp,
hp, str, vit, dex, pie,
agi, int, luk, dead_flg, abnormal_condition,
isLock)
values(
{0}, {1}, '{2}', '{3}', {4}, 
{5}, {6}, {7}, {8}, {9}, 
{10}, {11}, {12}, {13}, {14}, 
{15}, {16}, {17}, {18}, '{19}', 
{20});", ID, mst_character_id, mst.SqlText.Escape(name), mst.SqlText.Escape(kana), rare, organization_id, thought_id, level, exp, next_exp, hp, str, vit, dex, pie, agi, @int, luk, dead_flg, mst.SqlText.Escape(abnormal_condition), isLock);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// Uses the raw id string rather than ID, so no long parse happens on this path.
			string sql = string.Format(@"delete from trn_character_stack where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
