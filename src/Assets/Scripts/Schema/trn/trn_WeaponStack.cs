/*
 * Writes a weapon stack record to the local SQLite table trn_weapon_stack. Each of the four
 * overrides formats the object's fields into an SQL string with string.Format, passes it to
 * SqliteManager.ExecuteNonQuery and returns that call's bool. All fields except mst_weapon_id are
 * inherited from TrnEquipment.
 */
using System;

namespace trn {
	/// <summary>
	/// 武器スタックテーブル
	/// </summary>
	[Serializable]
	public class trn_WeaponStack : TrnEquipment {

		/// <summary>
		/// 所持武器マスタID
		/// </summary>
		public int mst_weapon_id;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_WeaponStack() {}

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// Placeholders {0} to {12} follow the argument list, from ID through isLock, and the
			// column list must use the same order. Adding a column means changing the column list,
			// the values list and the arguments together.
			string sql = string.Format(@"insert into trn_weapon_stack(
id, mst_weapon_id, training_value, max_training_value, training_count,
mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5,
mst_enchant_id_6, trn_character_stack_id, isLock)
values(
{0}, {1}, {2}, {3}, {4}, 
{5}, {6}, {7}, {8}, {9}, 
{10}, {11}, {12});", ID, mst_weapon_id, training_value, max_training_value, training_count, mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5, mst_enchant_id_6, trn_character_stack_id, isLock);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// The arguments are in the same order as in the insert, but {0} (ID) appears only in
			// the where clause, so only the row with that id changes.
			string sql = string.Format(@"update trn_weapon_stack set
mst_weapon_id = {1}, training_value = {2}, max_training_value = {3}, training_count = {4},
mst_enchant_id_1 = {5}, mst_enchant_id_2 = {6}, mst_enchant_id_3 = {7}, mst_enchant_id_4 = {8}, mst_enchant_id_5 = {9},
mst_enchant_id_6 = {10}, trn_character_stack_id = {11}, isLock = {12}
where id = {0};", ID, mst_weapon_id, training_value, max_training_value, training_count, mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5, mst_enchant_id_6, trn_character_stack_id, isLock);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// SQLite's replace inserts the row, and when a unique or primary key conflicts it
			// first deletes the existing row, so this both creates and overwrites.
			string sql = string.Format(@"replace into trn_weapon_stack(
id, mst_weapon_id, training_value, max_training_value, training_count,
mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5,
mst_enchant_id_6, trn_character_stack_id, isLock)
values(
{0}, {1}, {2}, {3}, {4}, 
{5}, {6}, {7}, {8}, {9}, 
{10}, {11}, {12});", ID, mst_weapon_id, training_value, max_training_value, training_count, mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5, mst_enchant_id_6, trn_character_stack_id, isLock);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// The key here is read through id, while the other three statements use ID.
			string sql = string.Format(@"delete from trn_weapon_stack where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
