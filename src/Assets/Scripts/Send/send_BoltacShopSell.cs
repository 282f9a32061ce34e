/*
 * Sorts the goods being sold into four id lists by goods type. SendBase posts each list as indexed
 * data fields.
 */
using System.Collections.Generic;

namespace send
{
	/// <summary>
	/// ボルタック商店で売却 (品物の種類ごとのスタックID)
	/// </summary>
	public class send_BoltacShopSell : SendBase
	{
		public List<long> trn_weapon_stack_ids = new List<long>();
		public List<long> trn_guard_stack_ids = new List<long>();
		public List<long> trn_accessory_stack_ids = new List<long>();
		public List<long> trn_item_stack_ids = new List<long>();

		public send_BoltacShopSell(List<Goods> goodsList)
		{
			foreach (Goods g in goodsList)
			{
				// Goods of any other type are skipped. For example, weapon 3, item 7 and weapon 8
				// give weapon ids [3, 8] and item ids [7]; a list left empty posts no field.
				switch (g.goodsType)
				{
					case def.GoodsType.Weapon:
						trn_weapon_stack_ids.Add(g.id);
						break;
					case def.GoodsType.Guard:
						trn_guard_stack_ids.Add(g.id);
						break;
					case def.GoodsType.Accessory:
						trn_accessory_stack_ids.Add(g.id);
						break;
					case def.GoodsType.Item:
						trn_item_stack_ids.Add(g.id);
						break;
				}
			}
		}
	}
}
