/*
 * Shows the detail of one mail or present in a panel. Message fills the title and body, hides the
 * reward text and both footers, and wires DialogButton to Close. Present also lists each reward
 * item; while the box is New or AlreadyRead it shows the footers, wires NoButton to Close and
 * leaves DialogButton with no listener. Close hides the panel and then runs the callback stored by
 * the last Message or Present call.
 */
using UnityEngine;
using UnityEngine.UI;

using response;
using send;
using def;
using util;

namespace Present {
	public class PresentDetailPanel : MonoBehaviour {
		
		[HeaderAttribute("Inscpector")]
		
		[SerializeField] GameObject header;
		[SerializeField] Text titleText;
		[SerializeField] Text messageText;
		[SerializeField] Text rewardText;
		[SerializeField] GameObject footer;
		[SerializeField] GameObject footer2;
		[SerializeField] Button NoButton;
		[SerializeField] Button DialogButton;
		
		MessageBox box;
		System.Action closeCallback;
		
		void Start() 
		{
			transform.localScale = UnityEngine.Vector3.one;
		}
		
		//メッセージのみの場合
		public void Message(MessageBox _box, MessageDetail _detail, System.Action callback = null) 
		{
			box = _box;
			SetTitle(box);
			messageText.text = _detail.context;

			rewardText.gameObject.SetActive(false);
			footer.SetActive(false);
			footer2.SetActive(false);
			closeCallback = callback;
			
			// Listeners are cleared first so that repeated opens do not stack Close handlers.
			DialogButton.onClick.RemoveAllListeners();
			DialogButton.onClick.AddListener(Close);
			
			gameObject.SetActive(true);
		}
		
		//贈り物で報酬を受け取る場合
		public void Present(MessageBox _box, MessageDetail _detail, System.Action callback = null) 
		{
			box = _box;
			SetTitle(box);
			messageText.text = _detail.context;
			closeCallback = callback;

			rewardText.gameObject.SetActive(true);
			rewardText.text = string.Empty;
			
			foreach (MessageDetailItem item in _detail.item) {
				rewardText.text += "・" + item.name + "　×　" + item.count + System.Environment.NewLine;
			}
			
			if (box.PresentStatus == PresentStatus.New || box.PresentStatus == PresentStatus.AlreadyRead) {
				
				footer.SetActive(true);
				footer2.SetActive(true);
				NoButton.onClick.RemoveAllListeners();
				NoButton.onClick.AddListener(Close);
				// While receipt is offered, this code gives DialogButton no listener.
				DialogButton.onClick.RemoveAllListeners();
				
			} else {
				
				footer.SetActive(false);
				footer2.SetActive(false);
				
				DialogButton.onClick.RemoveAllListeners();
				DialogButton.onClick.AddListener(Close);
				
			}
			
			gameObject.SetActive(true);
		}
		
		public void Close() 
		{
			gameObject.SetActive(false);
			// The callback runs after the panel is hidden; PresentScene opens the panel without a
			// callback, so there nothing runs.
			if (closeCallback != null) closeCallback();
		}
		
		void SetTitle(MessageBox _box)
		{
			// The date is placed above the title in a smaller rich-text size.
			titleText.text = "<size=28>" + _box.regist_date + "</size>" + System.Environment.NewLine;
			titleText.text += _box.title;
		}
		

		public void OnClick_ReturnButton()
		{
			MonoSingleton<AudioManager>.instance.PlayReturn();
			Close();
		}
	}
}
