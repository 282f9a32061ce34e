// Stand-in of the Unity engine (UnityEngine.EventSystems): event data, the handler interfaces, EventSystem
// and EventTrigger. Nothing raycasts: pointer events come from whoever calls the handlers (console, tests).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Start() { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class BaseEventData
	{
		private readonly EventSystem eventSystem;
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
		public GameObject selectedObject
		{
			get { return eventSystem.currentSelectedGameObject; }
			set { eventSystem.SetSelectedGameObject(value); }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 delta { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		private static EventSystem instance;
		private GameObject selected;

		// シーンファイルが置いていた EventSystem の代わり: 初めて使われた時に作る
		public static EventSystem current
		{
			get
			{
				// Unity's EventSystem.current is null when no EventSystem is active; this stub
				// creates a persistent one instead.
				if (instance == null)
				{
					GameObject go = new GameObject("EventSystem");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<EventSystem>();
				}
				return instance;
			}
		}

		public GameObject currentSelectedGameObject { get { return selected; } }
		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	// 押された物が選択される (Unity では Selectable を持つ物が押されると選択される)
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
	{
		private List<Entry> m_Delegates = new List<Entry>();
		public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

		/// <summary>
		/// Only PointerDown and PointerClick entries ever run in this stub. Unity's EventTrigger
		/// also dispatches PointerUp, PointerEnter and PointerExit entries.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }

		private void Execute(EventTriggerType id, BaseEventData eventData)
		{
			if (eventData == null) eventData = new PointerEventData(EventSystem.current);
			eventData.selectedObject = gameObject;
			foreach (Entry entry in m_Delegates.ToArray())
				if (entry.eventID == id) entry.callback.Invoke(eventData);
		}

		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
	}
}
