/*
 * Announces a party's return. Open plays a sound, shows the party number sprite and a
 * returned-from message, and starts loading the leader's portrait asynchronously. AnimationEnd
 * passes dungeonResult and dungeonId to the result panel, opens it and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using local;
using util;
using response;

namespace MyPage{
	public class MyPageReturnAnimationPanel : MonoBehaviour
	{
		[Header("Inspectors")]
		[SerializeField]
		private Image partyNum = null;
		[SerializeField]
		private Image charaPort = null;
		[SerializeField]
		private Text message = null;
		[SerializeField]
		private MyPageResultPanel ResultPanel = null;
		[Header("Sources")]
		[SerializeField]
		private Sprite[] partyNums = null;
		[Header("Prefabs")]
		public AssetBundleGetter assetBundleGetter = null;
		[Header("Others")]
		public dungeon_result dungeonResult;
		public int dungeonId;

		void Start ()
		{

		}

		public void Open()
		{
			MonoSingleton<AudioManager>.instance.PlaySE("se_0007");
			gameObject.SetActive(true);

			var party = PartyDatabase.GetPartyData(MonoSingleton<GameManager>.instance.selectPartyID);

			string partyName = def.defParty.GetPartyName(party.party_index);
			string dungeonName = DungeonDatabase.GetDungeonName(dungeonId);

			partyNum.sprite = partyNums[party.party_index];
			message.text = partyName + "が" + dungeonName + "から帰還しました";

			// The leader comes from the result's party id, while the name and number come from the
			// selected party. With no leader, the portrait load is skipped.
			common.Character leader = PartyDatabase.GetPartyLeader(dungeonResult.trn_party.ID);

			if(leader == null)
				return;
			
			// キャラポート取得
			AssetBundleGetter charaPortABG = GameObject.Instantiate(assetBundleGetter);
			charaPortABG.Setup(def.AssetBundleType.chara_port, leader.asset_bundle_id.ToString(), OnCompleteGetAB);
		}

		void OnCompleteGetAB(Object o)
		{
			if(o == null)
				return;
			
			// Unity's == on a destroyed Image is true, so a portrait that arrives after teardown
			// is dropped.
			if(charaPort == null)
				return;
			
			charaPort.sprite = o as Sprite;
			charaPort.enabled = true;
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}

		public void AnimationEnd()
		{
			ResultPanel.dungeonResult = dungeonResult;
			ResultPanel.dungeonId = dungeonId;
			ResultPanel.Open();
			Close();
		}
	}
}
