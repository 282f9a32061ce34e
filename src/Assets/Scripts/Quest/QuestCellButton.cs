/*
 * One quest entry in a list. SetInformation stores the quest and chooses the title, frame,
 * clear-status icon and kind icon from its fields. SetAllow shows or hides the allowQuestList
 * object.
 */
using common;
using def;
using UnityEngine;
using UnityEngine.UI;
using util;

public class QuestCellButton : MonoBehaviour {
	[Header("Inspector")]
	[SerializeField]
	private Sprite[] frameSprite = null;
	[SerializeField]
	private Sprite[] kindSprite = null;
	[SerializeField]
	private Sprite[] statusSprite = null;
	[SerializeField]
	private Image kindIcon = null;
	[SerializeField]
	private Image statusIcon = null;
	[SerializeField]
	private Text titleText = null;

	public Quest quest { private set; get; }
	
	[SerializeField]
	private GameObject allowQuestList=null;

	private Image backgroundImage = null;

	private void Start() {
		this.gameObject.transform.localScale = Vector3.one;
	}

	public void SetInformation(Quest q) {
		quest = q;

		// The title passes through RichTextChanger before it is displayed.
		titleText.text = RichTextChanger.Change(q.title);

		Image bg = GetComponent<Image>();
		// Icon values past the end of the frame array fall back to frameSprite[4], so the array
		// needs at least five entries.
		if (q.icon < frameSprite.Length) {
			bg.sprite = frameSprite[q.icon];
		} else {
			bg.sprite = frameSprite[4];
		}

		// A clear_flag with no matching sprite hides the status icon instead.
		if (q.clear_flag < statusSprite.Length) {
			statusIcon.gameObject.SetActive(true);
			statusIcon.sprite = statusSprite[q.clear_flag];
		} else {
			statusIcon.gameObject.SetActive(false);
		}

		// Limit uses kindSprite[1] and Special uses kindSprite[2]; daily, weekly, day-of-week and
		// any other value share kindSprite[0].
		switch((QuestType)q.open_type) {
			case QuestType.Daily:
			case QuestType.Weekly:
			case QuestType.DayOfTheWeek:
			default:
			    kindIcon.sprite = kindSprite[0];
			    break;
			case QuestType.Limit:
			    kindIcon.sprite = kindSprite[1];
			    break;
			case QuestType.Special:
			    kindIcon.sprite = kindSprite[2];
			    break;
		}
	}

	/// <summary>
	/// 解放されてるかどうか
	/// </summary>
	public void SetAllow(bool isShow) {
		allowQuestList.SetActive(isShow);
	}
}
