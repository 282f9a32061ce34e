namespace MyPage
{
	/// <summary>
	/// 部隊の隊員 (local_party_members.position)
	/// </summary>
	public class PartyMember
	{
		public enum Index
		{
			Leader
		}
	}
}
