/*
 * Shows the detail view for one character. Open fills the name, reading, description and rarity
 * icon from the master character data, then requests the portrait asset bundle. The panel becomes
 * visible only when that callback delivers an object. Close hides the panel and shows the list
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using common;
using def;
using util;

namespace PictureBook {
	public class CharacterBookDetailPanel : MonoBehaviour {

		[Header("Inspector")]
		[SerializeField]
		public GameObject listPanel;
		[SerializeField]
		public Sprite[] rarityIcons;
		[SerializeField]
		public Image characterImage;
		[SerializeField]
		public Image characterImageShadow;
		[SerializeField]
		public Image rarityIcon;
		[SerializeField]
		public Text nameText;
		[SerializeField]
		public Text kanaText;
		[SerializeField]
		public Text descriptionText;

		[Header("Prefab")]
		[SerializeField]
		public AssetBundleGetter assetBundleGetter = null;

		int mst_character_id = 0;

		void Start() {
		}

		public void Open(CharacterBook book) {
			//キャラDBから名前と決めゼリフを持ってくる
			mst_character_id = book.id;
			Character character = CharacterDatabase.GetMasterCharacter(mst_character_id);
			nameText.text = character.name;
			// Rarity values start at 1, so rare 1 uses rarityIcons[0].
			rarityIcon.sprite = rarityIcons[character.rare - 1];
			kanaText.text = ("読み名：" + character.kana);
			descriptionText.text = character.description;
			
			// A new getter is instantiated on each Open, and the loaded object is passed to
			// OnCompleteGetAB.
			AssetBundleGetter getter = Instantiate(assetBundleGetter);
			getter.Setup(
			  AssetBundleType.chara_port,
			  character.asset_bundle_id.ToString(),
			  OnCompleteGetAB
			);
		}
		// アセットバンドル取得後のコールバック
		private void OnCompleteGetAB(UnityEngine.Object o) {

			// If nothing was loaded, the panel stays hidden, and the list that the caller already
			// hid also stays off.
			if(o == null) {
				return;
			}
			if (characterImage == null) {
				return;
			}

			Sprite sprite    = o as Sprite;
			var characterImg = this.characterImage;
			var shadowImg    = this.characterImageShadow;
			shadowImg.sprite = sprite;
			characterImg.sprite = sprite;
			characterImg.enabled = shadowImg.enabled = true;

			// The panel is activated only here, after the portrait sprite has been set on both
			// images.
			this.gameObject.SetActive(true);
		}

		public void Close() {
			MonoSingleton<AudioManager>.instance.PlayReturn();

			this.gameObject.SetActive(false);
			// The list is shown again because the scene hides it before opening this panel.
			listPanel.SetActive(true);
		}
	}
}
