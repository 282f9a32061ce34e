namespace Dialog
{
	/// <summary>
	/// Also used by WaitDialog to remember its current mode.
	/// </summary>
	public enum DialogType
	{
		Message,
		Question,
		Error,
		Connecting,
		Loading,
		Blocking
	}

	/// <summary>
	/// ModalDialog.ErrorTitle / ErrorText の添字
	/// </summary>
	public enum ErrorType
	{
		/// <summary>
		/// Explicit values are array indexes, so keep them within 0 to 2.
		/// </summary>
		ConnectError = 0,
		ReadError = 1,
		WriteError = 2
	}
}

namespace Dialog
{
	/// <summary>
	/// レビューダイアログを開いた場所 (ReviewDialog.questionString の添字)
	/// </summary>
	public enum ReviewType
	{
		Option,
		Quest
	}
}
