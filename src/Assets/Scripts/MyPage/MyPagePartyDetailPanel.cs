/*
 * Drives the detail panel for the selected party. It slides up over the party select panel and
 * shows the members, the sortie state and the log buttons. On close it slides back down and hands
 * control to the select panel again. While the party is in a dungeon, a coroutine counts down to
 * the return and rewrites the party's status once a deadline passes. Quick return and retreat each
 * run a confirm dialog, an HTTP post and a response callback in turn, and member swaps are applied
 * when the CharaList scene resumes this one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using util;
using def;
using common;
using local;
using send;
using response;

namespace MyPage
{
	public class MyPagePartyDetailPanel : MonoBehaviour
	{
		[Header("Inspector")]
		[SerializeField]
		private MyPagePartySelectPanel PartySelectPanel = null;
		[SerializeField]
		private GameObject hiddenGroup = null;
		[SerializeField]
		private MyPageCharacterButton[] myPageCharacterButtons = null;
		[SerializeField]
		private MyPagePartyNo myPagePartyNo = null;
		[SerializeField]
		private MyPageSortieButton comebackButton = null;
		[SerializeField]
		private MyPageSortieButton escapeButton = null;
		[SerializeField]
		private Button sortieButton = null;
		[SerializeField]
		private GameObject sortieIcon = null;
		[SerializeField]
		private Button oldLogButton = null;
		[SerializeField]
		private Button latestLogButton = null;
		[SerializeField]
		private Text comebackTime = null;
		[SerializeField]
		private MyPageScene myPageScene = null;

		[SerializeField]
		private GameObject allow = null;

		/// <summary>
		/// Resting local position captured in Awake; Open and Close slide 840 units below this y
		/// and back.
		/// </summary>
		Vector3 defaultPos;
		/// <summary>
		/// Return deadlines loaded from the newest dungeon log in UpdateStatus and read by the
		/// countdown coroutine. returnDdate is set to null once the countdown settles the party's
		/// status.
		/// </summary>
		DateTime? returnEndDate = null;
		DateTime? returnDdate = null;
		/// <summary>
		/// Handle to the running countdown. It is set to null when UpdateStatus stops coroutines
		/// and when the countdown ends with a status change.
		/// </summary>
		IEnumerator routine = null;
		/// <summary>
		/// Cached status of the selected party. UpdateStatus and the countdown set it; UpdateParty
		/// and the log button handlers read it.
		/// </summary>
		Party.Status partyStatus;

		/// <summary>
		/// Subscribing here and unsubscribing in OnDisable keeps one handler per activation, so a
		/// return from CharaList applies the member swap once.
		/// </summary>
		void OnEnable()
		{
			if(MonoSingleton<GameManager>.instance != null)
				MonoSingleton<GameManager>.instance.OnSceneResume += OnSceneResume;
		}

		void OnDisable()
		{
			if(MonoSingleton<GameManager>.instance != null)
				MonoSingleton<GameManager>.instance.OnSceneResume -= OnSceneResume;

			// Stops any slide still running when the panel is deactivated.
			iTween.Stop(gameObject);
		}

		void Awake()
		{
			defaultPos = transform.localPosition;
		}

		public void Open()
		{
			gameObject.SetActive(true);

			// UpdateStatus must run before UpdateParty because it sets partyStatus, which
			// UpdateParty passes to every character button.
			UpdateStatus();
			myPageScene.ChangeLeader(true);
			UpdateParty();

			PartySelectPanel.Close();
			hiddenGroup.SetActive(false);

			// Starts 840 units below rest, then eases up to defaultPos.y over 0.28 s.
			transform.SetPositionY(defaultPos.y-840, true);
			var param = iTween.Hash(
				"y", defaultPos.y,
				"islocal", true,
				"time", 0.28f,
				"easetype", iTween.EaseType.easeOutQuad
			);

			iTween.MoveTo(gameObject, param);

			// ゲームへの誘導「出陣しましょう」
			if(PlayerPrefsHelper.BeginnerHintProgress == 2 && BeginnerHint.subProgress == 2)
				allow.SetActive(true);
		}

		/// <summary>
		/// Slides down 840 units in 0.22 s. With no oncompletetarget, iTween calls OnCompleteAnime
		/// on this same object when the move ends.
		/// </summary>
		public void Close()
		{
			var param = iTween.Hash(
				"y", defaultPos.y-840,
				"islocal", true,
				"time", 0.22f,
				"easetype", iTween.EaseType.easeInQuad,
				"oncomplete", "OnCompleteAnime"
			);
			iTween.MoveTo(gameObject, param);
		}

		/// <summary>
		/// Restores the hidden group and the select panel before deactivating itself; deactivation
		/// then also runs OnDisable, which unsubscribes the resume handler.
		/// </summary>
		void OnCompleteAnime()
		{
			hiddenGroup.SetActive(true);
			PartySelectPanel.Open();
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Called when an additive scene closes. Only a return from CharaList changes anything; a
		/// return from Log does nothing.
		/// </summary>
		void OnSceneResume(string prevScene)
		{
			if(prevScene == "CharaList")
			{
				ExchangePartyMember();
			}
			else if(prevScene == "Log")
			{
			}
		}

		/// <summary>
		/// Reloads the selected party and resets every status-dependent control. If the party is in
		/// a dungeon, it then restarts the return countdown.
		/// </summary>
		void UpdateStatus()
		{
			var partyId = MonoSingleton<GameManager>.instance.selectPartyID;
			Party party = PartyDatabase.GetPartyData(partyId);
			myPagePartyNo.SetInformation(party.party_index);
			partyStatus = party.status;
			bool isSortie = (partyStatus == Party.Status.Dungeon);

			sortieButton.gameObject.SetActive(!isSortie);
			sortieIcon.SetActive(isSortie);
			comebackButton.SetEnabled(isSortie);
			escapeButton.SetEnabled(isSortie);
			comebackTime.text = string.Empty;

			var logCount = DungeonDatabase.GetDungeonLogCount(partyId);
			// While sortied, the newest log belongs to the running sortie, so each button needs
			// one more log. With 2 logs in a dungeon, latest is enabled and old is disabled; with
			// 2 logs at home, both are enabled.
			latestLogButton.interactable = isSortie ? (logCount > 1) : (logCount > 0);
			oldLogButton.interactable    = isSortie ? (logCount > 2) : (logCount > 1);

			returnEndDate = null;
			returnDdate = null;

			routine = null;
			// Stopping every coroutine on this component before a possible restart keeps at most
			// one countdown running.
			StopAllCoroutines();

			// 出陣中の場合、帰還時間をチェック
			if(partyStatus == Party.Status.Dungeon)
			{
				local_dungeon_logs localDungeonLogs = DungeonDatabase.GetDatabaseEndDate(partyId);

				// Without a log row no deadlines are known, so the countdown text stays empty.
				if(localDungeonLogs != null)
				{
					returnEndDate = localDungeonLogs.EndDate;
					returnDdate = localDungeonLogs.Ddate;
					routine = updateTimeText();
					StartCoroutine(routine);
				}
			}
		}

		/// <summary>
		/// Applies the choice made in CharaList, read back from GameManager: the slot index, the
		/// character now in that slot and the chosen character.
		/// </summary>
		void ExchangePartyMember()
		{
			var index = MonoSingleton<GameManager>.instance.selectPartyMemberIndex;
			var baseId = MonoSingleton<GameManager>.instance.selectBaseCharacter;
			var materialId = MonoSingleton<GameManager>.instance.selectMaterialCharacter;

			// A negative choice means nothing was picked, so the party stays as it is.
			if(materialId < 0)
				return;

			if(materialId == baseId) // 同じメンバーは外せない
			{
				return;
			}

			var partyId = MonoSingleton<GameManager>.instance.selectPartyID;
			PartyDatabase.UpdatePartyMember(partyId, index, baseId, materialId);
			UpdateParty();

			// Only a change of leader needs the scene's leader display refreshed.
			if(index == (int)PartyMember.Index.Leader)
			{
				myPageScene.ChangeLeader(true);
			}
		}

		/// <summary>
		/// Refreshes each slot button. Sortie is enabled only when the leader slot holds a
		/// character id above zero; other slots may be empty.
		/// </summary>
		void UpdateParty()
		{
			var canSortie = false;
			var lpms = PartyDatabase.GetPartyMembers(MonoSingleton<GameManager>.instance.selectPartyID);

			for(int i=0; i<lpms.Length; ++i)
			{
				var lpm = lpms[i];
				// 表示更新
				myPageCharacterButtons[i].SetInformation(lpm.character_stack_id, i, partyStatus);

				// 出陣可能状態か
				if(i == (int)PartyMember.Index.Leader && lpm.character_stack_id > 0)
				{
					canSortie = true;
				}
			}

			sortieButton.interactable = canSortie;
		}

		public void OnClick_CharacterButton()
		{
			MonoSingleton<AudioManager>.instance.PlayYes();
			myPageScene.AdditiveScene("CharaList");
		}

		public void OnClick_LastLogButton()
		{
			MonoSingleton<AudioManager>.instance.PlayYes();
			// In a dungeon, order 1 skips the running sortie's log, which matches the enabling
			// rules in UpdateStatus.
			MonoSingleton<GameManager>.instance.selectLogOrder = (partyStatus == Party.Status.Dungeon)? 1 : 0;
			MonoSingleton<GameManager>.instance.AdditiveScene("Log");
		}

		public void OnClick_OldLogButton()
		{
			MonoSingleton<AudioManager>.instance.PlayYes();
			MonoSingleton<GameManager>.instance.selectLogOrder = (partyStatus == Party.Status.Dungeon)? 2 : 1;
			MonoSingleton<GameManager>.instance.AdditiveScene("Log");
		}

		public void OnClick_SortieButton()
		{
			var playerInfoData = PlayerDatabase.GetPlayerInfoData();
			int dbCountStack = CharacterDatabase.GetStackCount();
			// Limits come from player info as objects and are parsed here. A count equal to the
			// limit still passes; only a count above it blocks the sortie.
			if(dbCountStack > int.Parse(playerInfoData["max_unique_character_number"].ToString()))
			{
				MonoSingleton<AudioManager>.instance.PlayYes();
				MonoSingleton<DialogManager>.instance.modalDialog.Message("志士の所持数が上限を超えています\n旅立ちなどで数を減らしてください", "出陣できません");
				return;
			}

			int dbCountItem = GoodsDatabase.GetStorageCount();
			if(dbCountItem > int.Parse(playerInfoData["max_storage_value"].ToString()))
			{
				MonoSingleton<AudioManager>.instance.PlayYes();
				MonoSingleton<DialogManager>.instance.modalDialog.Message("アイテムの所持数が上限を超えています\n売却などで数を減らしてください", "出陣できません");
				return;
			}

			// エラーがあるかチェック
			int error = PartyDatabase.GetSortieError(MonoSingleton<GameManager>.instance.selectPartyID);

			// Codes 1 to 3 each show their own reason and stop. Any other value falls through to
			// the scene's sortie.
			if(error == 1)
			{
				MonoSingleton<AudioManager>.instance.PlayYes();
				MonoSingleton<DialogManager>.instance.modalDialog.Message("部隊内に軽傷または重傷の志士がいます。\n治療を行ってください。", "出陣できません");
				return;
			}
			else if(error == 2)
			{
				MonoSingleton<AudioManager>.instance.PlayYes();
				MonoSingleton<DialogManager>.instance.modalDialog.Message("部隊内に重篤の志士がいます。\n施術を行ってください。", "出陣できません");
				return;
			}
			else if(error == 3)
			{
				MonoSingleton<AudioManager>.instance.PlayYes();
				MonoSingleton<DialogManager>.instance.modalDialog.Message("部隊内に状態異常の志士がいます。\n治療を行ってください。", "出陣できません");
				return;
			}

			myPageScene.OnClick_SortieButton();
		}

		/// <summary>
		/// Shared between the cost callback and the confirm callback. payCost is the server price
		/// checked against coins; shortcutCost is the price shown as the starting price.
		/// </summary>
		int shortcutCost;
		int payCost;

		/// <summary>
		/// Starts the quick-return chain: fetch the cost, confirm, check coins, post finish, then
		/// hand the response to the scene.
		/// </summary>
		public void OnClick_ComebackButton()
		{
			MonoSingleton<AudioManager>.instance.PlayYes();
			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
			var ds = new send_DungeonShortcut();
			MonoSingleton<HttpManager>.instance.Post(URL.DUNGEON_SHORTCUT_COST, ds, ShortcutCostCallback);
		}

		void ShortcutCostCallback(string json)
		{
			MonoSingleton<DialogManager>.instance.waitDialog.Close();

			response_DungeonShortcutCost res = null;
			if(!ResponseHelper.CheckResponse(json, out res, MonoSingleton<DialogManager>.instance.modalDialog))
			{
				return;
			}

			payCost = res.cost;
			// With no discount, both prices are the server cost. Otherwise the DungeonDatabase
			// cost is shown first: for example, 100 from the database, server cost 80 and discount
			// 20 show "100 → 80" plus the 20 percent note.
			if(res.discount == 0)
				shortcutCost = res.cost;
			else
				shortcutCost = DungeonDatabase.GetShortcutCost(MonoSingleton<GameManager>.instance.selectPartyID);
			
			string mes = "金貨を使用して部隊を即帰還します\n\n";

			// If both prices match, the single-price line is used even when a discount is
			// reported.
			if(shortcutCost == res.cost)
			{
				mes += "<color='"+GameSystem.GetCoinHtmlString(CoinType.rg)+"'>必要 : 金貨 "+res.cost+" 枚</color>";
			}
			else
			{
				mes += "<color='"+GameSystem.GetCoinHtmlString(CoinType.rg)+"'>必要 : 金貨 "+shortcutCost+" → "+res.cost+" 枚</color>";
				mes += "\n<size=26>携行品【時間】使用により"+res.discount+"％ 割引！</size>";
			}

			mes += "\n\nよろしいですか？";

			MonoSingleton<DialogManager>.instance.modalDialog.Question(mes, "即帰還確認", ComebackYesCallback);
		}

		void ComebackYesCallback()
		{
			// Compares the server price, not the displayed one, with the player's coins before any
			// request is sent.
			if(payCost > PlayerDatabase.GetPlayerData().RG)
			{
				MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("金貨が不足しています", string.Empty);
				return;
			}

			// Close starts sliding the panel away while the finish request is in flight.
			Close();
			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
			var ds = new send_DungeonShortcut();
			MonoSingleton<HttpManager>.instance.Post(URL.DUNGEON_SHORTCUT_FINISH, ds, ShortcutFinishCallback);
		}

		void ShortcutFinishCallback(string json)
		{
			MonoSingleton<DialogManager>.instance.waitDialog.Close();

			response_DungeonShortcutFinish res = null;
			if(!ResponseHelper.CheckResponse(json, out res, MonoSingleton<DialogManager>.instance.modalDialog))
			{
				return;
			}

			// Log index 0 supplies the dungeon id the scene needs to play the return.
			local_dungeon_logs log = global::DungeonDatabase.Get_local_dungeon_logs(MonoSingleton<GameManager>.instance.selectPartyID, 0);
			myPageScene.ExecPartyReturn(json, log.mst_dungeon_id);
		}

		/// <summary>
		/// Retreat chain: confirm, post giveup, write the result locally, then show a notice whose
		/// close refreshes the panel.
		/// </summary>
		public void OnClick_EscapeButton()
		{
			MonoSingleton<AudioManager>.instance.PlayYes();
			MonoSingleton<DialogManager>.instance.modalDialog.Question("部隊を撤退させます\n<color=yellow>※出撃による獲得物は全て破棄されます</color>\n\nよろしいですか？", "撤退確認", EscapeYesCallback, null);
		}

		void EscapeYesCallback()
		{
			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
			var ds = new send_DungeonGiveup();
			MonoSingleton<HttpManager>.instance.Post(URL.DUNGEON_GIVEUP, ds, DungeonGiveupCallback);
		}

		void DungeonGiveupCallback(string json)
		{
			Debug.Log(json);
			MonoSingleton<DialogManager>.instance.waitDialog.Close();
			response_DungeonGiveup res = null;

			if(!ResponseHelper.CheckResponse(json, out res, MonoSingleton<DialogManager>.instance.modalDialog))
			{
				return;
			}

			// A failed local write stops here with a write error, and the panel is not refreshed.
			if(!DungeonDatabase.DungeonGiveup(res))
			{
				MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
				return;
			}
			MonoSingleton<DialogManager>.instance.modalDialog.Message("撤退を実行しました.", string.Empty, OnCloseGiveup);
		}

		void OnCloseGiveup(int result)
		{
			// Re-reads the status so the buttons and the countdown match the party after the
			// retreat.
			UpdateStatus();
		}

		public void OnClick_ReturnButton()
		{
			MonoSingleton<AudioManager>.instance.PlayReturn();

			// ゲームへの誘導「出陣しましょう」
			if(PlayerPrefsHelper.BeginnerHintProgress == 2)
			{
				// Steps the beginner hint back to its party-select sub-step and hides this panel's
				// arrow before closing.
				BeginnerHint.subProgress = 1;
				allow.SetActive(false);
			}

			Close();
		}

		/// <summary>
		/// Ticks every 0.5 s while the party is out. It shows the time left until returnDdate and
		/// settles the status once a deadline passes.
		/// </summary>
		IEnumerator updateTimeText()
		{
			if(returnDdate == null)
				yield break;
			
			TimeSpan ts;
			int rdd;
			int red;

			// The party id is read once, so status writes target the party that started the
			// countdown even if the selection changes later.
			var trn_party_id = MonoSingleton<GameManager>.instance.selectPartyID;

			while(true)
			{
				if(returnDdate == null)
				{
					yield return def.Time.WAIT_FOR_SECOND_0_5;
				}

				ts = returnDdate.Value - MonoSingleton<GameManager>.instance.GetCurrentDateTime();
				rdd = (int)ts.TotalSeconds;
				// Remaining time is clamped at zero and shown as a TimeSpan; for example, 3725 s
				// shows as 01:02:05.
				if(rdd < 0) rdd = 0;

				comebackTime.text = "帰還まで　" + TimeSpan.FromSeconds(rdd).ToString();

				// 出陣が完了したら状態変更
				if(rdd == 0 && returnEndDate >= returnDdate)
				{
					// Arrival is checked first. When returnDdate has passed and returnEndDate is
					// not earlier than it, the party is marked returned. A nullable date
					// comparison is false if either side is null.
					PartyDatabase.UpdateStatus(trn_party_id, (int)Party.Status.Return);
					partyStatus = Party.Status.Return;
					returnDdate = null;

					comebackButton.SetEnabled(false);
					escapeButton.SetEnabled(false);

					routine = null;

					yield break;
				}

				ts = returnEndDate.Value - MonoSingleton<GameManager>.instance.GetCurrentDateTime();
				red = (int)ts.TotalSeconds;
				// Otherwise, once returnEndDate passes, the party is marked dead. For example,
				// with returnDdate 10:00 and returnEndDate 9:50, the tick at 10:00 skips the
				// return branch and lands here.
				if(red <= 0)
				{
					PartyDatabase.UpdateStatus(trn_party_id, (int)Party.Status.Dead);
					partyStatus = Party.Status.Dead;
					returnDdate = null;

					comebackButton.SetEnabled(false);
					escapeButton.SetEnabled(false);

					routine = null;
					comebackTime.text = string.Empty;

					yield break;
				}

				yield return def.Time.WAIT_FOR_SECOND_0_5;
			}
		}
	}
}
