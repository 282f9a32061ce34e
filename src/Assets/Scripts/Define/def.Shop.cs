namespace def
{
	/// <summary>
	/// 召喚の支払い方法
	/// </summary>
	public enum GachaPayType
	{
		/// <summary>
		/// These explicit values are the pay-type numbers and must stay fixed.
		/// </summary>
		Free = 0,
		RG = 1,
		AdventurePoint = 2,
		Ticket = 3
	}

	/// <summary>
	/// 召喚セルの表示の種類
	/// </summary>
	public enum GachaIndicatorType
	{
		/// <summary>
		/// Implicit values from 0; keep this order for anything that casts to it.
		/// </summary>
		RG,
		AdventurePoint,
		Ticket,
		Limit
	}

	/// <summary>
	/// 贈物の状態
	/// </summary>
	public enum PresentStatus
	{
		New = 0,
		AlreadyRead = 1,
		Received = 2
	}

	/// <summary>
	/// 贈物の種類
	/// </summary>
	public enum PresentType
	{
		Message = 0,
		Present = 1
	}

	/// <summary>
	/// 贈物一覧の絞り込み (タブの並び)
	/// </summary>
	public enum PresentFilter
	{
		/// <summary>
		/// Values follow the tab order, so a tab index casts straight to this.
		/// </summary>
		All = 0,
		Unreceived = 1
	}

	/// <summary>
	/// 贈物アイコン
	/// </summary>
	public enum PresentIconType
	{
		Message,
		MessageOpen,
		Present,
		PresentOpen
	}
}
