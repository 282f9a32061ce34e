/*
 * A coroutine that brings the local master tables up to GameManager.latestVersion and then makes
 * sure every asset bundle is cached. It requests only the out-of-date tables in one MASTER_GET
 * post, and writes each table followed by its version. It then starts AssetBundleLoader children
 * for the uncached bundles, with at most SIMULTANEOUS_CONNECTION in flight, counting completions
 * in abLoadedCount and stopping when isAssetBundleError is set. Last it loads the character icon
 * bundle. Any read, response or write failure shows a modal error and ends the coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using mst;

/// <summary>
/// ロードシーンコントローラー (マスタ・アセットバンドルの同期)
/// </summary>
public partial class LoadingScene
{
	/// <summary>
	/// 通信
	/// </summary>
	/// <returns>IEnumerator</returns>
	private IEnumerator MstConnecting()
	{
		string latestVersion = GameManager.instance.latestVersion;

		// 更新するテーブル (前回の途中までで書き込み済みのものは除く)
		List<string> tableNameList = new List<string>();
		foreach (string tableName in GameManager.instance.mstList)
		{
			string version;
			if (!GetMstTableVersion(tableName, out version))
			{
				util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.ReadError, true);
				yield break;
			}
			if (version != latestVersion)
			{
				tableNameList.Add(tableName);
			}
		}

		if (tableNameList.Count > 0)
		{
			messageText.text = "マスタデータ更新中";
			DisplayProgress(0, 0, tableNameList.Count);

			send.send_MasterGet mg = new send.send_MasterGet();
			mg.list = tableNameList;

			string json = null;
			bool isDone = false;
			util.MonoSingleton<HttpManager>.instance.Post<send.send_MasterGet>(URL.MASTER_GET, mg, delegate (string text) { json = text; isDone = true; });
			// The Post callback sets json and isDone, and this loop polls once per frame until it
			// has run.
			while (!isDone)
			{
				yield return null;
			}

			response.response_MasterGet rmg;
			if (!util.ResponseHelper.CheckResponse<response.response_MasterGet>(json, out rmg, util.MonoSingleton<DialogManager>.instance.modalDialog, true, true))
			{
				yield break;
			}

			for (int i = 0; i < tableNameList.Count; i++)
			{
				IEnumerator ie = InsertMstDatabase(rmg, tableNameList[i]);
				yield return StartCoroutine(ie);
				// The last value yielded by InsertMstDatabase is read as its success flag. A
				// table's version is written only after its rows are inserted, so a failed table
				// is fetched again next time.
				if (!(bool)ie.Current || !SetMstTableVersion(tableNameList[i], latestVersion))
				{
					util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, true);
					yield break;
				}
				// For example, after table 2 of 4 the fraction is 0.5.
				DisplayProgress(i + 1, 1f * (i + 1) / tableNameList.Count, tableNameList.Count);
			}
		}

		// 端末のマスタバージョン (ログイン時にサーバーへ送る)
		Device.MstVersion = latestVersion;

		// キャッシュに無いアセットバンドルのダウンロード
		List<mst_AssetBundle> downloadList = new List<mst_AssetBundle>();
		foreach (mst_AssetBundle mst in AssetBundleDatabase.GetMaster())
		{
			// The cache key is the bundle URL plus ".unity3d", checked against the master hash. A
			// changed hash therefore counts as not cached.
			if (!Caching.IsVersionCached(URL.GetAssetBundlePath + mst.name + ".unity3d", mst.Hash))
			{
				downloadList.Add(mst);
			}
		}

		messageText.text = "リソースダウンロード中";
		abCount = downloadList.Count;
		abLoadedCount = 0;
		DisplayProgress(0, 0, abCount);
		for (int i = 0; i < downloadList.Count; i++)
		{
			// 同時接続数を超えないように待つ
			while (i - abLoadedCount >= SIMULTANEOUS_CONNECTION && !isAssetBundleError)
			{
				// With a limit of 3, for example, loader i = 3 waits here until at least one
				// earlier download has completed.
				yield return null;
			}
			if (isAssetBundleError)
			{
				yield break;
			}
			AssetBundleLoader abl = ExtensionTransform.InstantiateChild<AssetBundleLoader>(transform, assetBundleLoader.gameObject);
			abl.Setup(downloadList[i], OnCompleteAB);
		}
		// Waits until every started loader has reported through OnCompleteAB, or an error has
		// occurred.
		while (abLoadedCount < abCount && !isAssetBundleError)
		{
			yield return null;
		}
		if (isAssetBundleError)
		{
			yield break;
		}

		// キャラアイコンのロード
		AssetBundleLoader charaIconLoader = ExtensionTransform.InstantiateChild<AssetBundleLoader>(transform, assetBundleLoader.gameObject);
		// The icon bundle is loaded only after all downloads have finished.
		charaIconLoader.Setup(AssetBundleDatabase.GetMstAssetBundle("chara/icon/chara_icon"), OnCompleteCharaIcon);
	}
}
