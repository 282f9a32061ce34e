namespace Dialog
{
    /// <summary>
    /// サーバーのエラーコード (ResponseMessage.code)
    /// </summary>
    public enum ResultCode
    {
        /// <summary>
        /// Treated as success by ReviewDialog.registerCallback.
        /// </summary>
        STAMINA_REVIEWED = 1001     // レビュー登録済み
    }
}
