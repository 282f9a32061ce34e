/*
 * Posts three int fields. use_add_stone is an int, so it goes as its number rather than in
 * SendBase's 1/0 form for bools.
 */
namespace send
{
	/// <summary>
	/// 鍛錬
	/// </summary>
	public class send_Training : SendBase
	{
		public int mst_training_stone_id;
		public int trn_equipment_id;
		public int use_add_stone;

		public send_Training(int mst_training_stone_id, int trn_equipment_id, int use_add_stone)
		{
			this.mst_training_stone_id = mst_training_stone_id;
			this.trn_equipment_id = trn_equipment_id;
			this.use_add_stone = use_add_stone;
		}
	}
}
