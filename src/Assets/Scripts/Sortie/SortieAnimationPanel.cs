/*
 * Plays the sortie animation. Open activates the panel, plays a sound, and shows the selected
 * party's number sprite and a message naming the party and the dungeon taken from GameManager. It
 * then loads the leader's portrait from an asset bundle. At the animation's end frame,
 * AnimationEnd schedules the move to the MyPage sub-scene one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using common;
using def;
using util;

/// <summary>
/// 出撃
/// </summary>
public class SortieAnimationPanel : MonoBehaviour
{
	[Header("Inspectors")]
	[SerializeField] Image partyNum;
	[SerializeField] Image charaPort;
	[SerializeField] Text  message;

	[SerializeField,Header("Sources")]
	Sprite[] partyNums;

	[Header("Prefabs")]
	public AssetBundleGetter assetBundleGetter;

	// Use this for initialization
	void Start () 
	{

	}

	public void Open()
	{
		this.gameObject.SetActive (true);

		AudioManager.instance.PlaySE ("se_0010");

		Party party = PartyDatabase.GetPartyData (GameManager.instance.selectPartyID);

		string partyName = defParty.GetPartyName (party.party_index);
		string dungeonName = DungeonDatabase.GetDungeonName(GameManager.instance.selectDungeonID);

		// party_index gives both the party name and the sprite, so partyNums needs an entry for
		// every index in use.
		partyNum.sprite = partyNums[party.party_index];

		message.text = partyName+ "が" + dungeonName + "に出撃しました";

		Character leader = PartyDatabase.GetPartyLeader (GameManager.instance.selectPartyID);
		// With no leader the portrait isn't loaded, but the message is already shown.
		if (leader == null) {
			return;
		}

		// Each Open makes a new getter, and its result goes to OnCompleteGetAB.
		AssetBundleGetter assetBundleGetter = Instantiate(this.assetBundleGetter);
		assetBundleGetter.Setup(AssetBundleType.chara_port, leader.asset_bundle_id.ToString(), OnCompleteGetAB);
	}

	void OnCompleteGetAB(UnityEngine.Object o)
	{
		if(o == null) {
			//prefab取得出来無かったら万が一の為に戻る
			return;
		}

		if(charaPort == null) {
			//既に破棄されていたら戻る
			return;
		}

		charaPort.sprite = o as Sprite;
		charaPort.enabled = true;
	}

	/// <summary>
	/// AnimationFrame:AnimationEnd
	/// </summary>
	public void AnimationEnd(){
		// Invoke calls ChangeScene by name after one second.
		base.Invoke ("ChangeScene", 1.0f);
	}

	private void ChangeScene()
	{
		//ここで送ると暗転せずに移動して見栄えが悪いので、演出終了後に
		GameManager.instance.ChangeSubScene ("MyPage");
	}

}
