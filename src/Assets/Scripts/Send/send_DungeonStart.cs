/*
 * Snapshots GameManager's selected party and dungeon when built. It then adds the member stack ids
 * in the order PartyDatabase returns them.
 */
using System.Collections.Generic;

namespace send
{
	/// <summary>
	/// 出撃 (選択中の部隊・戦場・携行品)
	/// </summary>
	public class send_DungeonStart : SendBase
	{
		public long trn_party_id;
		public int mst_dungeon_id;
		// 隊列順 (0:空き)
		public List<long> trn_character_stack_ids = new List<long>();
		public List<int> mst_portable_ids = new List<int>();
		// 1:金貨 2:銀貨
		public List<int> pay_types = new List<int>();

		public send_DungeonStart()
		{
			trn_party_id = util.MonoSingleton<GameManager>.instance.selectPartyID;
			mst_dungeon_id = util.MonoSingleton<GameManager>.instance.selectDungeonID;

			foreach (local.local_party_members member in PartyDatabase.GetPartyMembers(trn_party_id))
			{
				trn_character_stack_ids.Add(member.character_stack_id);
			}
			// Both lists grow together, so mst_portable_ids[i] pairs with pay_types[i].
			foreach (KeyValuePair<int, int> portable in DungeonDatabase.GetUsePortables(trn_party_id))
			{
				mst_portable_ids.Add(portable.Key);
				pay_types.Add(portable.Value);
			}
		}
	}
}
