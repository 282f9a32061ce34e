/*
 * Shows the outcome of a finished dungeon run from the dungeonResult and dungeonId fields, which
 * are assigned before Open. It fills in coins, the dungeon name, the rank icon, contribution
 * points, drops, and an experience bar plus level text for each updated party member. Open scales
 * the panel in with a spring. Close scales it to zero; when that ends, it advances the beginner
 * hint and moves on either to the Capture subscene or to a scene reconnect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using util;
using local;
using def;
using response;
using System.Collections.Generic;

namespace MyPage
{
	public class MyPageResultPanel : MonoBehaviour
	{
		[SerializeField]
		private Text textMoney = null;
		[SerializeField]
		private Text textDungeonName = null;
		[SerializeField]
		private Image resultRank = null;
		[SerializeField]
		private Text textDrop = null;
		[SerializeField]
		private Text textKouken = null;
		[SerializeField]
		private ResultCharacter[] resultCharacters = null;
		[SerializeField]
		private MyPageScene myPageScene = null;
		[SerializeField]
		private Sprite[] resultRankSources = null;

		/// <summary>
		/// Target scale is 1 on all axes; Open first sets the scale to zero so the spring grows
		/// from nothing.
		/// </summary>
		Hashtable openAnimeHash = iTween.Hash(
			"x", 1,
			"y", 1,
			"z", 1,
			"time", 0.36f,
			"easeType", iTween.EaseType.spring
		);
		Hashtable closeAnimeHash;
	
		public dungeon_result dungeonResult;
		public int dungeonId;

		void Start()
		{
			// Built with this object as the oncomplete target so that OnCompleteClose runs after
			// the shrink.
			closeAnimeHash = iTween.Hash(
				"x", 0,
				"y", 0,
				"time", 0.14f,
				"oncomplete", "OnCompleteClose",
				"oncompletetarget", gameObject
			);
		}

		public void ChangeScene(string sceneName)
		{
			MonoSingleton<GameManager>.instance.ChangeScene(sceneName);
		}

		public void Open()
		{
			// A missing gold total is treated as "0" so that int.Parse gets a number.
			if(dungeonResult.result_data.sum_gold == null)
				dungeonResult.result_data.sum_gold = "0";
			
			textMoney.text = GameSystem.GetCoinRichText(CoinType.game_coin, int.Parse(dungeonResult.result_data.sum_gold));

			textDungeonName.text = DungeonDatabase.GetDungeonName(dungeonId);

			int ranking = 0;

			// Ranks map from SSS as 5 down to B as 1; any other rank uses sprite 0.
			switch(dungeonResult.result_data.result_rank)
			{
			case "SSS":
				ranking = 5;
				break;
			case "SS":
				ranking = 4;
				break;
			case "S":
				ranking = 3;
				break;
			case "A":
				ranking = 2;
				break;
			case "B":
				ranking = 1;
				break;
			default:
				break;
			}

			resultRank.sprite = resultRankSources[ranking];
			resultRank.enabled = true;

			// 高見
			textKouken.text = dungeonResult.kouken.get_kouken_point;
			textDrop.text = dungeonResult.drop_item_string;
			// An empty drop text is replaced with the no-items text.
			if(textDrop.text.Length == 0) textDrop.text = "なし";

			// 志士
			var lpms = PartyDatabase.GetPartyMembers(MonoSingleton<GameManager>.instance.selectPartyID);
			// All seven slots are cleared first, so members missing from the update list stay
			// empty.
			for(int i=0; i<7; ++i)
			{
				resultCharacters[i].SetEmpty();
			}

			Dictionary<int, int> levelExpDic = CharacterDatabase.GetCurrentExp(dungeonResult.party_character.update);
			for(int i=0; i<dungeonResult.party_character.update.Length; ++i)
			{
				var stack = dungeonResult.party_character.update[i];
				int index = PartyMemberIndex(lpms, stack.ID);
				var resultCharacter = resultCharacters[index];

				string levelUp = "Lv." + stack.level;
				bool isLevelUp = false;
				if(dungeonResult.result_data.level_up_list != null)
				{
					foreach(level_up_list luList in dungeonResult.result_data.level_up_list)
					{
						if(luList == null) continue;
						// IDs are compared as strings. On a match, the text shows the old and new
						// levels with the new level colored.
						if(luList.trn_character_stack_id == stack.ID.ToString())
						{
							isLevelUp = true;
							int bl = int.Parse(luList.before_level);
							int cl = int.Parse(luList.current_level);
							levelUp = "Lv." + bl + "→<color=#F7E60D>" + cl + "</color>";
						}
					}
				}

				// The bar fill is progress within the current level. With a level base of 100, Exp
				// 150 and Next_exp 200, it is (150-100)/(200-100) = 0.5.
				resultCharacter.SetInfo(stack.ID, ((float)(stack.Exp - levelExpDic[stack.level])/(stack.Next_exp - levelExpDic[stack.level])), levelUp, isLevelUp);
			}

			gameObject.SetActive(true);
			transform.localScale = new Vector3(0, 0, 0);
			iTween.Stop(gameObject);
			iTween.ScaleTo(gameObject, this.openAnimeHash);
		}

		/// <summary>
		/// Returns the slot holding the given character, or -1 when no slot does.
		/// </summary>
		int PartyMemberIndex(local_party_members[] lpms, long trn_character_stack_id)
		{
			for(int i=0; i<lpms.Length; ++i)
			{
				if(lpms[i].character_stack_id == trn_character_stack_id)
				{
					return i;
				}
			}
			return -1;
		}

		public void OnClick_NextButton()
		{
			MonoSingleton<AudioManager>.instance.PlayYes();
			Close();
		}

		public void Close()
		{
			iTween.Stop(gameObject);
			iTween.ScaleTo(gameObject, closeAnimeHash);
		}

		void OnCompleteClose()
		{
			gameObject.SetActive(false);

			// ゲームへの誘導「帰還しました」
			if(PlayerPrefsHelper.BeginnerHintProgress == 3 && BeginnerHint.subProgress == 2)
			{
				// Hint stage 3 at sub-step 2 becomes stage 4, and the menu arrow points at Quest.
				PlayerPrefsHelper.BeginnerHintProgress = 4;
				BeginnerHint.subProgress = 0;

				MonoSingleton<MenuManager>.instance.SetAllow("Quest", true);
			}

			// 個体情報ができているか？
			if(local_capture_characters.GetDatabaseCount() > 0)
			{
				// Pending capture records take priority over reconnecting the scene.
				MonoSingleton<GameManager>.instance.ChangeSubScene("Capture");
				return;
			}

			myPageScene.ReConnect();
		}
	}
}
