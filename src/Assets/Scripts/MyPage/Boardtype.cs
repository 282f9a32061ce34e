namespace MyPage
{
	/// <summary>
	/// マイページ掲示板の種類
	/// </summary>
	public enum Boardtype
	{
		LimitDungeon
	}
}
