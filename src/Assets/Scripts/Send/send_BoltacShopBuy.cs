/*
 * Purchase request that posts the shop entry id and the count as data fields.
 */
namespace send
{
	/// <summary>
	/// ボルタック商店で購入
	/// </summary>
	public class send_BoltacShopBuy : SendBase
	{
		public long mst_boltac_shop_id;
		public int count;
	}
}
