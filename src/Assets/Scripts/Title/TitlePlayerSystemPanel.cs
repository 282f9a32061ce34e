/*
 * Offers sync, full sync and cache clear from the title screen. Both sync buttons ask for
 * confirmation, then set the sync flag and run TitleScene's start flow. Full sync also deletes the
 * local SQLite database, the master version file and the cache before starting.
 */
using UnityEngine;
using def;

public class TitlePlayerSystemPanel : MonoBehaviour
{
    [SerializeField]
    [Header("Inspector")]
    private TitleScene titleScene;

	void Start()
	{
	}

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		// Every Close plays the No sound, so handlers that call Close play it right after their
		// Yes sound.
		util.MonoSingleton<AudioManager>.instance.PlayNo();
		gameObject.SetActive (false);
	}

	public void OnClick_SyncButton()
	{
		util.MonoSingleton<AudioManager>.instance.PlayYes();
		Close ();

		// The panel is already closed when the question appears; Execute_SyncButton runs only from
		// the question's callback.
		util.MonoSingleton<DialogManager>.instance.modalDialog.Question(
			"本当に同期を行いますか？", "同期確認", Execute_SyncButton);
	}

	void Execute_SyncButton()
	{
		PlayerPrefsHelper.IsPlayerDataSync = true;
		titleScene.OnClick_StartButton ();
	}

	public void OnClick_AllSyncButton()
	{
		util.MonoSingleton<AudioManager>.instance.PlayYes();
		Close ();

		util.MonoSingleton<DialogManager>.instance.modalDialog.Question(
			"本当にすべて同期を行いますか？", "同期確認", Execute_AllSyncButton);
	}

	void Execute_AllSyncButton()
	{
		// アプリ内ではローカルデータの方が強力なので
		// ローカルデータをすべて消しちゃいます

		PlayerPrefsHelper.IsPlayerDataSync = true;

		// sqliteファイルを削除する
		SqliteManager.Reset();
		// マスタバージョンのファイルを削除する
		Device.DeleteMstVersion ();
		// キャッシュをクリアする
		Caching.CleanCache();

		titleScene.OnClick_StartButton ();
	}

	/// <summary>
	/// Clears the cache at once without asking, unlike the two sync buttons.
	/// </summary>
	public void OnClicK_CacheClearButton()
	{
		util.MonoSingleton<AudioManager>.instance.PlayYes();
		Caching.CleanCache();
		Close ();
		util.MonoSingleton<DialogManager>.instance.modalDialog.Message("キャッシュをクリアしました");
	}
}
