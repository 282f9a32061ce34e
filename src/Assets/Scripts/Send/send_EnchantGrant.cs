/*
 * Posts the equipment's id and goods type along with the jewel id. goods_type is an enum, so
 * SendBase writes its name.
 */
namespace send
{
	/// <summary>
	/// 改良 (装備に珠を附加する)
	/// </summary>
	public class send_EnchantGrant : SendBase
	{
		public long trn_equipment_id;
		public def.GoodsType goods_type;
		public int mst_jewel_id;

		public send_EnchantGrant(Equipment equipment, int mst_jewel_id)
		{
			this.trn_equipment_id = equipment.id;
			this.goods_type = equipment.goodsType;
			this.mst_jewel_id = mst_jewel_id;
		}
	}
}
