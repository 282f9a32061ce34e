/*
 * A list cell for one character book entry: it stores the entry, shows the character icon when the
 * entry is displayable, and plays a short bounce when an undiscovered entry is tapped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PictureBook {
	public class CharacterBookCellButton : MonoBehaviour {

		[Header("Inspector")]
		[SerializeField]
		private float smooth = 100;

		public CharacterBook cBook { private set; get; }

		private void Start() {
			this.transform.localScale = Vector3.one;
		}

		public void SetInformation(CharacterBook book) {
			cBook = book;

			// A display value of 0 keeps the prefab's own sprite, so undiscovered characters show
			// no icon.
			if(book.display != 0) {
				Image image = GetComponent<Image>();
				image.sprite = AssetBundleKeeper.GetCharaIcon(book.id);
			}
		}

		/// <summary>
		/// 存在しないキャラをタップした時のアニメーション
		/// </summary>
		public void UnknownAnimation() {
			// Stopping first lets repeated taps restart the bounce from the current scale instead
			// of running two bounces at once.
			this.StopAllCoroutines();
			this.StartCoroutine(ScalingAnimation());
		}

		/// <summary>
		/// スケーリング(リープ)アニメーション
		/// </summary>
		private IEnumerator ScalingAnimation() {
			Vector3[] targetScale = new Vector3[3] { new Vector3(1.1f, 1.1f, 1f), new Vector3(0.9f, 0.9f, 1f), Vector3.one };
			for(int i = 0; i < targetScale.Length; ++i) {
				while(transform.localScale != targetScale[i]) {
					if(Vector3.Distance(transform.localScale, targetScale[i]) > 0.002f) {
						// Lerp clamps t to 1, so with smooth 100 and a 1/60 s frame (t about 1.67)
						// each stage reaches its target in one frame.
						transform.localScale = Vector3.Lerp(transform.localScale, targetScale[i], this.smooth * Time.deltaTime);
					} else {
						transform.localScale = targetScale[i];
					}
					yield return null;
				}
			}

		}
	}
}
