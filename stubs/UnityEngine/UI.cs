// Stand-in of the Unity engine (UnityEngine.UI): the uGUI components the game uses, their fields and calls
// only; nothing is drawn or laid out. What the scene file held is kept in [SerializeField] fields, so that it
// survives Instantiate.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private int m_FontSize = 14;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] private Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// eventData is ignored, so any pointer button fires onClick, while Unity's Button
			// reacts only to the left button.
			if (!isActiveAndEnabled || !interactable) return;
			m_OnClick.Invoke();
		}

		public class ButtonClickedEvent : UnityEvent { }
	}

	// isOn が変わると onValueChanged が呼ばれる (スクリプトから変えた時も)
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[SerializeField] private bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}

		/// <summary>
		/// Any pointer button toggles here, while Unity's Toggle ignores all clicks but the left
		/// button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { InternalToggle(); }
		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }

		private void InternalToggle()
		{
			if (!isActiveAndEnabled || !interactable) return;
			isOn = !isOn;
		}

		public class ToggleEvent : UnityEvent<bool> { }
	}

	public class ToggleGroup : UIBehaviour { }

	// 範囲 (minValue/maxValue) はシーンファイルにあって分からないので value はそのまま持つ
	public class Slider : Selectable
	{
		[SerializeField] private float m_Value;
		public virtual float value { get { return m_Value; } set { m_Value = value; } }
	}

	public class InputField : Selectable
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private int m_CharacterLimit;
		[SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				m_Text = m_CharacterLimit > 0 && v.Length > m_CharacterLimit ? v.Substring(0, m_CharacterLimit) : v;
			}
		}
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		public class SubmitEvent : UnityEvent<string> { }
	}

	public class Dropdown : Selectable
	{
		[SerializeField] private int m_Value;
		/// <summary>
		/// The setter neither clamps to the options nor raises an event, unlike Unity's Dropdown,
		/// which does both when the value changes.
		/// </summary>
		public int value { get { return m_Value; } set { m_Value = value; } }
	}

	// 位置は normalizedPosition だけで持つ (左上が (0, 1))。ドラッグで中身は動かない
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private bool m_Horizontal = true;
		private Vector2 position = new Vector2(0, 1);

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public Vector2 normalizedPosition { get { return position; } set { position = value; } }
		public float horizontalNormalizedPosition { get { return position.x; } set { position.x = value; } }
		public float verticalNormalizedPosition { get { return position.y; } set { position.y = value; } }

		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public class HorizontalLayoutGroup : UIBehaviour { }
	public class ContentSizeFitter : UIBehaviour { }
}
