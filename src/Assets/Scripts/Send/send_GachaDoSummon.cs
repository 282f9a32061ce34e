namespace send
{
	/// <summary>
	/// 召喚
	/// </summary>
	public class send_GachaDoSummon : SendBase
	{
		public int mst_summon_series_id;
	}
}
