/*
 * Shows the details of one quest. Open stores the quest, builds the title and content from the
 * quest's rich text, and sets the progress or complete badge and the enter button sprite from
 * clear_flag. QuestScene reads the stored quest when the button is pressed. Close hides the hint
 * arrow and calls back into QuestScene so it can restore its beginner hint.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using common;
using util;
using def;

public class QuestDetailPanel : MonoBehaviour
{
	[SerializeField]
	[Header("Inspector")]
	private Image progressImg;

	[SerializeField]
	private GameObject completeImg;

	[SerializeField]
	private Button enterButton;

	[SerializeField]
	private Sprite selectSprite;

	[SerializeField]
	private Sprite cancelSprite;

	[SerializeField]
	private Sprite understandSprite;

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text contentText;

	[SerializeField]
	private GameObject allowQuestOrder;

	[SerializeField]
	private QuestScene questScene;
	/// <summary>
	/// Set only by Open. QuestScene.OnClick_ExeQuestButton and its callbacks read it to know which
	/// quest to start or cancel.
	/// </summary>
	public Quest quest
	{
		get;private set;
	}

	public void Open(Quest q)
	{
		this.quest = q;
		this.titleText.text=RichTextChanger.Change(q.title,false,0);
		this.contentText.text = "<color=orange>◇内容</color>" + System.Environment.NewLine;
		this.contentText.text += RichTextChanger.Change(q.description,false,0) + System.Environment.NewLine + System.Environment.NewLine;
		this.contentText.text += "<color=orange>◇報酬</color>" + System.Environment.NewLine;
		this.contentText.text +=RichTextChanger.Change(q.reward_text,false,0);
		Image buttonImage = this.enterButton.GetComponent<Image>();
		switch((def.QuestStatus)q.clear_flag)
		{
		case def.QuestStatus.Progress:
			this.progressImg.gameObject.SetActive(true);
			this.completeImg.gameObject.SetActive(false);
			buttonImage.sprite = this.cancelSprite;
			break;
		case def.QuestStatus.Complete:
			this.progressImg.gameObject.SetActive(false);
			this.completeImg.gameObject.SetActive(true);
			buttonImage.sprite = this.understandSprite;
			break;
		// Any other clear_flag, including None, shows the select sprite with no badge.
		default:
			this.progressImg.gameObject.SetActive(false);
			this.completeImg.gameObject.SetActive(false);
			buttonImage.sprite = this.selectSprite;
			break;
		}
		this.gameObject.SetActive(true);

		//ビギナー
		if(PlayerPrefsHelper.BeginnerHintProgress==1&&BeginnerHint.subProgress==2){
			if(q.mst_quest_id==1){
				allowQuestOrder.SetActive(true);
			}
		}

	}

	public void Close()
	{
		allowQuestOrder.SetActive(false);
		
		this.gameObject.SetActive(false);
		this.questScene.OnCloseDetailPanel();
	}


	public void OnClick_ReturnButton()
	{
		AudioManager.instance.PlayReturn();
		this.Close();
	}

	public void SetAllow(bool isShow){
		allowQuestOrder.SetActive(isShow);
	}
}
