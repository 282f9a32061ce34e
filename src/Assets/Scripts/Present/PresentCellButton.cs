/*
 * Draws one row of the present list from a MessageBox: the title, the registration date, an icon
 * chosen by type and status, and a status mark. Present rows show the new mark for New and the
 * read mark for AlreadyRead; any other present status, and any message that is not New, greys the
 * row and hides the mark. UpdateInformation stores a new view_flg on the held box and redraws the
 * row from it.
 */
using UnityEngine;
using UnityEngine.UI;

using response;
using send;
using def;

namespace Present {
	public class PresentCellButton : MonoBehaviour {
		
		[SerializeField][HeaderAttribute("Inspector")] Sprite[] presentSprite;
		[SerializeField] Sprite[] statusSprite;
		[SerializeField] Image presentIcon;
		[SerializeField] Text titleText;
		[SerializeField] Text dateText;
		[SerializeField] Image statusIcon;
		
		/// <summary>
		/// Read by PresentScene to filter rows and to collect receivable ids.
		/// </summary>
		public MessageBox box { get; private set; }
		
		void Start() {
			gameObject.transform.localScale = UnityEngine.Vector3.one;
		}
		
		public void SetInformation(MessageBox _box) {
			box = _box;
			var image = GetComponent<Image>();
			
			titleText.text = box.title;
			dateText.text = box.regist_date;
			
			// IconType returns the enum value cast to int, which is used directly as the index
			// into presentSprite, so the sprite array must follow PresentIconType's order.
			presentIcon.sprite = presentSprite[IconType(box)];
			
			if (box.PresentType == PresentType.Present) {
				if (box.PresentStatus == def.PresentStatus.New) {
					statusIcon.sprite = statusSprite[0];
					titleText.color = Color.black;
				} else if (box.PresentStatus == def.PresentStatus.AlreadyRead) {
					statusIcon.sprite = statusSprite[1];
					titleText.color = Color.black;
				} else {
					// Greying and hiding the status mark are never undone in this method, so a row
					// that was once greyed stays that way if it is redrawn.
					image.color = Color.grey;
					statusIcon.gameObject.SetActive(false);
					titleText.color = Color.black;
					presentIcon.color = Color.grey;
				}
			} else {
				// Message rows have only two looks: New, or greyed for any other status.
				if (box.PresentStatus == def.PresentStatus.New) {
					statusIcon.sprite = statusSprite[0];
					titleText.color = Color.black;
				} else {
					image.color = Color.grey;
					statusIcon.gameObject.SetActive(false);
					titleText.color = Color.black;
					presentIcon.color = Color.grey;
				}
			}
		}
		
		int IconType(MessageBox _box) {
			def.PresentIconType t;
			if (_box.PresentType == PresentType.Present) {
				if (_box.PresentStatus == def.PresentStatus.New || _box.PresentStatus == def.PresentStatus.AlreadyRead) {
					t = def.PresentIconType.Present;
				} else {
					t = def.PresentIconType.PresentOpen;
				}
			} else {
				if (box.PresentStatus == def.PresentStatus.New) { 
					t = def.PresentIconType.Message;
				} else {
					t = def.PresentIconType.MessageOpen;
				}
			}
			return (int)t;
		}
		
		// 開封したかのアイコンになっているか
		public void UpdateInformation(int view_flg) {
			// SetInformation is rerun so the icon and status mark follow the box after view_flg
			// changes.
			box.view_flg = view_flg;
			SetInformation(box);
		}
	}
}
