/*
 * Drives the loading screen through one of two sync paths, chosen at Start by a saved flag. The
 * master path initializes SQLite and runs MstConnecting. The player path fetches each trn table
 * from the server in turn, rewrites it locally, rebuilds party data and then posts a party-wait
 * request. Both paths clear a table before refilling it through coroutines whose last yielded
 * value is a bool, which callers read from ie.Current after waiting on StartCoroutine.
 * DisplayProgress is the shared progress display, and the asset bundle callbacks count loaded
 * bundles against abCount and stop the master coroutine on the first error.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using mst;

/// <summary>
/// ロードシーンコントローラー
/// </summary>
public partial class LoadingScene : MonoBehaviour
{
	private const int SIMULTANEOUS_CONNECTION = 2;

	[SerializeField]
	[Header("Inspector")]
	private Text messageText;
	[SerializeField]
	private Text progressText;
	[SerializeField]
	private Text percentText;
	[SerializeField]
	private Slider loadingSlider;
	[SerializeField]
	[Header("Prefabs")]
	private AssetBundleLoader assetBundleLoader;

	/// <summary>
	/// Bundle counts for the progress display; OnCompleteAB increments abLoadedCount toward
	/// abCount.
	/// </summary>
	private int abCount;
	private int abLoadedCount;
	/// <summary>
	/// Once set, later bundle callbacks are ignored, so the error dialog appears only once.
	/// </summary>
	private bool isAssetBundleError;
	/// <summary>
	/// Handle kept so OnCompleteAB can stop the master sync when a bundle fails.
	/// </summary>
	private Coroutine mstConnecting;

	/// <summary>
	/// Rows per multi-row insert statement in Insert_HighSpeed.
	/// </summary>
	private int INSERT_COUNT = 100;

	private void Start()
	{
		// 初期表示を消す
		messageText.text = string.Empty;
		loadingSlider.value = 0f;
		progressText.text = string.Empty;
		percentText.text = string.Empty;

		// The flag stays true until PlayerPartyWaitCallback finishes every step, so an interrupted
		// player sync runs again on the next load.
		if (PlayerPrefsHelper.IsPlayerDataSync)
		{
			PlayerSync();
		}
		else
		{
			Sync();
		}
	}

	/// <summary>
	/// 同期
	/// </summary>
	public void Sync()
	{
		// SQLManagerの初期化
		SqliteManager.Initialize();

		// 同期
		mstConnecting = StartCoroutine(MstConnecting());
	}

	/// <summary>
	/// Filled by PlayerSync and walked in order by TrnConnecting.
	/// </summary>
	private List<string> trnTableNameList;

	/// <summary>
	/// First step of a chain: the icon bundle is loaded here, then OnCompleteIcon switches to the
	/// Start scene.
	/// </summary>
	private void OnCompleteCharaIcon(string url)
	{
		// アイコンのロード
		mst_AssetBundle mst = AssetBundleDatabase.GetMstAssetBundle("icon/icon");
		// The loader is created as a child of this object from the inspector prefab and calls
		// OnCompleteIcon when it is done.
		AssetBundleLoader abl = ExtensionTransform.InstantiateChild<AssetBundleLoader>(transform, assetBundleLoader.gameObject);
		abl.Setup(mst, OnCompleteIcon);
	}
	
	private void OnCompleteIcon(string url)
	{
		GameManager.instance.ChangeScene("Start", false);
	}
	
	/// <summary>
	/// プログレス表示
	/// </summary>
	/// <param name="count">件数</param>
	/// <param name="progress">0～1f</param>
	/// <param name="max">最大値</param>
	private void DisplayProgress(int count, float progress, int max)
	{
		progressText.text = string.Format("{0} / {1}", count, max);
		int percent = Mathf.FloorToInt(progress * 100);
		// Keeps any started work visible: a progress of 0.004 floors to 0 and is shown as 1％, and
		// 0.5 shows 50％. Only an exact 0 shows 0％.
		if (percent == 0 && progress > 0)
		{
			percent = 1;
		}
		percentText.text = percent + "％";
		loadingSlider.value = progress;
	}

	private void OnCompleteAB(string url)
	{
		if (isAssetBundleError)
		{
			// Error状態だった場合、処理しない。
			return;
		}
		
		// A loaded URL containing this marker signals a failed bundle; the master coroutine is
		// stopped and the user is told to resync from the title screen.
		if (url.IndexOf("samuraicustomerror") >= 0)
		{
			// エラー
			isAssetBundleError = true;
			StopCoroutine(mstConnecting);
			util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("リソース読み込み中にエラーが発生しました\nタイトル画面から\n[データ同期]＞[全て同期を行う]\nをお試しください", string.Empty, true);
			return;
		}
		// The 1f factor below forces float division: 3 of 12 bundles gives 0.25, where integer
		// division would give 0.
		abLoadedCount++;
		// 進捗表示
		DisplayProgress(abLoadedCount, 1f * abLoadedCount / abCount, abCount);
	}
	
	/// <summary>
	/// DBのバージョンを取得
	/// </summary>
	/// <param name="tableName">テーブル名</param>
	/// <param name="version">バージョン戻り値</param>
	/// <returns>bool</returns>
	private bool GetMstTableVersion(string tableName, out string version)
	{
		// Single quotes are doubled so the name stays inside the SQL string literal; a null name
		// becomes empty.
		string sql = string.Format("select version from mst_version where key = '{0}';", (tableName ?? string.Empty).Replace("'", "''"));
		// This default is what the caller gets when the key has no row or the query fails; with
		// several rows the last one wins.
		version = "1.0";
		
		DataTable data;
		// Returns false only when the query itself fails; a missing row still returns true with
		// the default.
		if (!SqliteManager.ExecuteQuery(sql, out data))
		{
			return false;
		}
		
		foreach (DataRow dr in data.Rows)
		{
			version = dr["version"].ToString();
		}
		
		return true;
	}
	
	/// <summary>
	/// バージョン情報をセットする
	/// </summary>
	/// <param name="tableName">テーブル名</param>
	/// <param name="version">バージョン番号</param>
	/// <returns>bool</returns>
	private bool SetMstTableVersion(string tableName, string version)
	{
		// Both values are escaped the same way; if no row has the key, no row is changed.
		string sql = string.Format("update mst_version set version = '{0}' where key = '{1}';", (version ?? string.Empty).Replace("'", "''"), (tableName ?? string.Empty).Replace("'", "''"));
		return SqliteManager.ExecuteNonQuery(sql);
	}
	
	/// <summary>
	/// テーブルの全削除
	/// </summary>
	/// <param name="tableName">テーブル名</param>
	/// <returns>bool</returns>
	private bool DeleteAllRows(string tableName)
	{
		// The table name is wrapped as a quoted identifier, with any embedded double quotes
		// doubled.
		string sql = "delete from \"" + (tableName ?? string.Empty).Replace("\"", "\"\"") + "\"";
		return SqliteManager.ExecuteNonQuery(sql);
	}

	private IEnumerator InsertMstDatabase(response.response_MasterGet rmg, string tableName)
	{
		// Clearing first means the table afterward holds only the rows from this response.
		if (!DeleteAllRows(tableName))
		{
			Debug.LogError("Delete Error!! -> " + tableName);
			yield return false;
			yield break;
		}

		Debug.Log(tableName + ": 書き込み開始");
		IEnumerator ie;
		// Each known table name maps to the matching array in the response. An unlisted name falls
		// to Dummy, so its table is cleared and reported as written.
		switch (tableName)
		{
		case "mst_accessory": ie = Insert_HighSpeed(rmg.mst_accessory); break;
		case "mst_asset_bundle": ie = Insert_HighSpeed(rmg.mst_asset_bundle); break;
		case "mst_boltac_shop": ie = Insert_HighSpeed(rmg.mst_boltac_shop); break;
		case "mst_character": ie = Insert_HighSpeed(rmg.mst_character); break;
		case "mst_class_skill": ie = Insert_HighSpeed(rmg.mst_class_skill); break;
		case "mst_composite_skill": ie = Insert_HighSpeed(rmg.mst_composite_skill); break;
		case "mst_composite_skill_lot": ie = Insert_HighSpeed(rmg.mst_composite_skill_lot); break;
		case "mst_cost_rate": ie = Insert_HighSpeed(rmg.mst_cost_rate); break;
		case "mst_dungeon": ie = Insert_HighSpeed(rmg.mst_dungeon); break;
		case "mst_dungeon_log_text": ie = Insert_HighSpeed(rmg.mst_dungeon_log_text); break;
		case "mst_dungeon_series": ie = Insert_HighSpeed(rmg.mst_dungeon_series); break;
		case "mst_enchant": ie = Insert_HighSpeed(rmg.mst_enchant); break;
		case "mst_guard": ie = Insert_HighSpeed(rmg.mst_guard); break;
		case "mst_item": ie = Insert_HighSpeed(rmg.mst_item); break;
		case "mst_jewel": ie = Insert_HighSpeed(rmg.mst_jewel); break;
		case "mst_level": ie = Insert_HighSpeed(rmg.mst_level); break;
		case "mst_monster": ie = Insert_HighSpeed(rmg.mst_monster); break;
		case "mst_navigator": ie = Insert_HighSpeed(rmg.mst_navigator); break;
		case "mst_navigator_words": ie = Insert_HighSpeed(rmg.mst_navigator_words); break;
		case "mst_organization": ie = Insert_HighSpeed(rmg.mst_organization); break;
		case "mst_portable": ie = Insert_HighSpeed(rmg.mst_portable); break;
		case "mst_product": ie = Insert_HighSpeed(rmg.mst_product); break;
		case "mst_quest": ie = Insert_HighSpeed(rmg.mst_quest); break;
		case "mst_revival": ie = Insert_HighSpeed(rmg.mst_revival); break;
		case "mst_royal_shop": ie = Insert_HighSpeed(rmg.mst_royal_shop); break;
		case "mst_seed": ie = Insert_HighSpeed(rmg.mst_seed); break;
		case "mst_soul_forget": ie = Insert_HighSpeed(rmg.mst_soul_forget); break;
		case "mst_soul_learn": ie = Insert_HighSpeed(rmg.mst_soul_learn); break;
		case "mst_summon_series": ie = Insert_HighSpeed(rmg.mst_summon_series); break;
		case "mst_thought": ie = Insert_HighSpeed(rmg.mst_thought); break;
		case "mst_ticket": ie = Insert_HighSpeed(rmg.mst_ticket); break;
		case "mst_training": ie = Insert_HighSpeed(rmg.mst_training); break;
		case "mst_training_stone": ie = Insert_HighSpeed(rmg.mst_training_stone); break;
		case "mst_weapon": ie = Insert_HighSpeed(rmg.mst_weapon); break;
		
		default: ie = Dummy(); break;
		}

		// Waiting on the started coroutine runs it to the end. Its final yield is a bool, which
		// ie.Current still holds afterward and which is passed on as this coroutine's result.
		yield return StartCoroutine(ie);
		yield return (bool)ie.Current;
		yield break;
	}
	
	/// <summary>
	/// Yields true once, so unlisted tables count as written.
	/// </summary>
	private IEnumerator Dummy()
	{
		yield return true;
		yield break;
	}

	/// <summary>
	/// Writes rows one at a time through each row's own InsertDatabase and yields a frame after
	/// every 5 rows. A null array writes nothing and succeeds, and the first failed row ends the
	/// coroutine with false.
	/// </summary>
	private IEnumerator Insert<T>(T[] tables) where T : MstBase
	{
		if (tables != null)
		{
			float startTime = Time.time;

			int count = 0;

			// 大量データを一度にトランザクションしようとしたらエラー文が出る可能性があるため、分割して書き込み
			foreach (T table in tables)
			{
				if (!table.InsertDatabase())
				{
					Debug.LogError("Insert Error!! -> " + tables.GetType().FullName);
					yield return false;
					yield break;
				}

				count++;
				if (count % 5 == 0)
				{
					count = 0;
					yield return null;
				}
			}

			Debug.Log(Time.time - startTime + " 秒");
		}

		yield return true;
		yield break;
	}

	/// <summary>
	/// Batches rows into multi-row statements: the prefix from tables[0].InsertValuesInit() is
	/// followed by each row's InsertValues(), joined by commas. A statement runs at every
	/// INSERT_COUNT-th row and at the last row. With 250 rows and INSERT_COUNT 100, it runs for
	/// rows 0–99, 100–199 and 200–249, and a single row runs at once. Null or empty input succeeds
	/// without writing.
	/// </summary>
	private IEnumerator Insert_HighSpeed<T>(T[] tables) where T : MstBase
	{
		if (tables != null && tables.Length > 0)
		{
			float startTime = Time.time;

			// 大量データを一度にトランザクションしようとしたらエラー文が出る可能性があるため、分割して書き込み
			string sql = tables[0].InsertValuesInit();
			for (int i = 0; i < tables.Length; i++)
			{
				bool isWrite = false;

				if (i == tables.Length - 1)
				{
					isWrite = true;
				}
				else if (i % INSERT_COUNT == INSERT_COUNT - 1)
				{
					// INSERT_COUNT 毎に判定を行う
					isWrite = true;
				}

				if (isWrite)
				{
					// The row that closes a batch is appended without a trailing comma, and the
					// statement is terminated.
					sql += tables[i].InsertValues();
					sql += ";";
					if (!SqliteManager.ExecuteNonQuery(sql))
					{
						Debug.LogError("Insert Error!! -> " + tables.GetType().FullName);
						yield return false;
						yield break;
					}
					// A frame is yielded after each executed batch, then the prefix is reset for
					// the next batch.
					yield return null;
					sql = tables[0].InsertValuesInit();
				}
				else
				{
					sql += tables[i].InsertValues() + ", ";
				}
			}

			Debug.Log(Time.time - startTime + " 秒");
		}

		yield return true;
		yield break;
	}
	
	/// <summary>
	/// PlayerSync
	/// </summary>
	public void PlayerSync()
	{
		trnTableNameList = PlayerDatabase.GetTrnTableName();
		
		// An empty list is treated as a read error, and no sync starts.
		if (trnTableNameList.Count == 0)
		{
			util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.ReadError, true);
			return;
		}
		
		StartCoroutine(TrnConnecting());
	}
	
	/// <summary>
	/// 通信
	/// </summary>
	/// <returns>IEnumerator</returns>
	private IEnumerator TrnConnecting()
	{
		// 読み込み中画像を表示
		messageText.text = "データ同期中";

		int count = trnTableNameList.Count;
		// Each finished table adds an equal share; for example, 4 tables add 0.25 each.
		float progressTrn = 1f / count;
		float currentProgress = 0f;
		int tableCount = 0;
		
		DisplayProgress(tableCount, 0, count);
		
		for (int i = 0 ; i < trnTableNameList.Count ; i++)
		{
			string tableName = trnTableNameList[i];
			
			send.send_PlayerSync ps = new send.send_PlayerSync();
			ps.list = tableName;
		
			WWWForm form = new WWWForm();
			ps.AddForm(form);
		
			// Logs the form body with encoded brackets restored and each field on its own line.
			Debug.Log(Encoding.UTF8.GetString(form.data).Replace("%5b", "[").Replace("%5d", "]").Replace("&", "\n"));
		
			using (WWW www = new WWW(URL.PLAYER_SYNC, form.data, Device.NetHeader))
			{
				// Polls every def.Time.WAIT_FOR_SECOND_0_1 until the request completes, so tables
				// are fetched one at a time.
				while (!www.isDone)
				{
					yield return def.Time.WAIT_FOR_SECOND_0_1;
				}
				
				response.response_PlayerSync rps;
				// The body is decrypted with AES before parsing. If the check fails, the coroutine
				// ends and the remaining tables are not synced.
				if (!util.ResponseHelper.CheckResponse<response.response_PlayerSync>(AES.DecryptAES(www.text), out rps, util.MonoSingleton<DialogManager>.instance.modalDialog, true, true))
				{
					yield break;
				}
		
				// クッキー保存
				if (www.responseHeaders.ContainsKey("SET-COOKIE"))
				{
					// Only the first name=value pair of the Set-Cookie header is stored. Pieces
					// without = are skipped, and the loop stops after the first stored pair.
					string[] arrayCookie = www.responseHeaders["SET-COOKIE"].Split(new string[] { "; " }, System.StringSplitOptions.None);
					for (int j = 0 ; j < arrayCookie.Length ; j++)
					{
						if (arrayCookie[j].IndexOf("=") < 0)
						{
							continue;
						}
						// Splitting into at most two parts keeps any = inside the value.
						string[] kvpCookie = arrayCookie[j].Split(new string[] { "=" }, 2, System.StringSplitOptions.None);
						Device.SetCookie(kvpCookie[0], kvpCookie[1]);
						break;
					}
				}

				IEnumerator ie = InsertTrnDatabase(rps.sync_data, tableName);
				yield return StartCoroutine(ie);
				// InsertTrnDatabase reports its result as its last yielded bool.
				if (!(bool)ie.Current)
				{
					util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, true);
					yield break;
				}
				tableCount++;
				currentProgress += progressTrn;
				DisplayProgress(tableCount, currentProgress, count);
			}
		}
		
		// Party data is rebuilt only after every table has been written; the party-wait request
		// then continues in PlayerPartyWaitCallback.
		PartyDatabase.GetInitCharacterIdforSync();

		PartyDatabase.DeletePartyMembers();
		PartyDatabase.InitPartyMembers();

		send.SendBase sb = new send.SendBase();
		util.MonoSingleton<HttpManager>.instance.Post<send.SendBase>(URL.PLAYER_PARTYWAIT, sb, delegate (string json) { PlayerPartyWaitCallback(json); });
	}
	
	private void PlayerPartyWaitCallback(string json)
	{
		response.response_PlayerPartyWait partyWaitResponse;
		if (!util.ResponseHelper.CheckResponse<response.response_PlayerPartyWait>(json, out partyWaitResponse, util.MonoSingleton<DialogManager>.instance.modalDialog, false, true))
		{
			return;
		}

		// These steps run in order and stop at the first failure with a write error, which leaves
		// IsPlayerDataSync set.
		if (!PlayerDatabase.PartyWait(partyWaitResponse))
		{
			util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, false);
			return;
		}

		// ログ系のデータは全てローカルのみに保存し、サーバー側で保存しない仕様に変更。同期のたびに削除する。
		if (!DungeonDatabase.AllLogDelete())
		{
			util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, false);
			return;
		}
		
		// Cleared only after every earlier step has succeeded.
		PlayerPrefsHelper.IsPlayerDataSync = false;
		util.MonoSingleton<DialogManager>.instance.modalDialog.Message("同期が完了しました" + Environment.NewLine + "タップでタイトル画面へ戻ります", string.Empty, ChangeTitleScene);
	}
	
	private void ChangeTitleScene(int n)
	{
		GameManager.instance.ChangeScene("Title", false);
	}

	private IEnumerator InsertTrnDatabase(response.SyncData syncData, string tableName)
	{
		if (!DeleteAllRows(tableName))
		{
			Debug.LogError("Delete Error!! -> " + tableName);
			yield return false;
			yield break;
		}

		Debug.Log(tableName + ": 書き込み開始");
		IEnumerator ie;
		switch (tableName)
		{
		case "trn_accessory_stack": ie = Insert(syncData.trn_accessory_stack.add); break;
		case "trn_boltac_shop": ie = Insert(syncData.trn_boltac_shop.add); break;
		case "trn_character_stack": ie = Insert(syncData.trn_character_stack.add); break;
		case "trn_dungeon_release": ie = Insert(syncData.trn_dungeon_release.add); break;
		case "trn_guard_stack": ie = Insert(syncData.trn_guard_stack.add); break;
		case "trn_item_stack": ie = Insert(syncData.trn_item_stack.add); break;
		case "trn_jewel_stack": ie = Insert(syncData.trn_jewel_stack.add); break;
		case "trn_party": ie = Insert(syncData.trn_party.add); break;
		case "trn_player_unit": ie = Insert(syncData.trn_player_unit.add); break;
		case "trn_royal_shop": ie = Insert(syncData.trn_royal_shop.add); break;
		case "trn_seed_stack": ie = Insert(syncData.trn_seed_stack.add); break;
		case "trn_summon_series": ie = Insert(syncData.trn_summon_series.add); break;
		case "trn_ticket_stack": ie = Insert(syncData.trn_ticket_stack.add); break;
		case "trn_training_stone_stack": ie = Insert(syncData.trn_training_stone_stack.add); break;
		case "trn_weapon_stack": ie = Insert(syncData.trn_weapon_stack.add); break;
		
		default: ie = Dummy(); break;
		}

		bool result;
		// These two tables each hold a single object and are written directly; ie, which is Dummy
		// for them, is never run.
		if (tableName == "trn_player")
		{
			result = syncData.trn_player.InsertDatabase();
		}
		else if (tableName == "trn_character_book")
		{
			result = syncData.trn_character_book.InsertDatabase();
		}
		else
		{
			yield return StartCoroutine(ie);
			result = (bool)ie.Current;
		}
		yield return result;
		yield break;
	}

}
