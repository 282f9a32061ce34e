namespace Dialog
{
    /// <summary>
    /// レビューの状態 (PlayerPrefsHelper.RegisterFlag の値)
    /// </summary>
    public enum RegisterFlag
    {
        /// <summary>
        /// Stored as an int in PlayerPrefs, so the numeric values must stay fixed.
        /// </summary>
        none = 0,
        offered = 1,
        Registered = 2
    }
}
