// Stand-in of the Unity engine (UnityEngine): the object model (Object, GameObject, Component,
// Transform, RectTransform, Behaviour, MonoBehaviour) with Unity's life cycle, run by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int nextId;
		private readonly int instanceId = ++nextId;
		internal bool destroyed;
		private string objectName = "";
		// コンポーネントの名前は GameObject の名前
		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
		}

		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
		public override int GetHashCode() { return instanceId; }

		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) PlayerLoop.Destroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Called on a child, this moves the child's whole root into the kept scene; Unity only
			// accepts root objects and logs a warning otherwise.
			if (go != null) go.transform.root.gameObject.sceneName = PlayerLoop.DontDestroyScene;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)PlayerLoop.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)PlayerLoop.Clone(original, parent); }
		/// <summary>
		/// The worldPositionStays argument is ignored, and the clone keeps the original's local
		/// values under parent, which matches Unity only when it is false.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)PlayerLoop.Clone(original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// The rotation argument is ignored, and only position is applied to the clone; Unity
			// sets both.
			T clone = (T)PlayerLoop.Clone(original, null);
			Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
			if (t != null) t.position = position;
			return clone;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T clone = Instantiate(original, position, rotation);
			Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
			// SetParent here keeps localPosition, so the clone ends up at position plus the
			// parent's position, not at position as in Unity.
			if (t != null) t.SetParent(parent);
			return clone;
		}
		public static Object Instantiate(Object original) { return PlayerLoop.Clone(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return PlayerLoop.Clone(original, parent); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return PlayerLoop.FindObjects(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return PlayerLoop.FindObjects(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return PlayerLoop.FindObjects(type).ToArray(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal string sceneName;
		// シーンファイルの代わりに作られた物 (プレハブの中身は GetComponent で補う)
		internal bool placeholder;
		// 複製 (Instantiate) で作られた物
		internal bool copy;
		/// <summary>
		/// Any string is accepted; Unity throws for a tag that is not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			// Every object gets a RectTransform as its first component, where Unity gives a plain
			// GameObject a Transform.
			components.Add(new RectTransform { gameObject = this, name = name });
			sceneName = PlayerLoop.ActiveScene;
			PlayerLoop.AddRoot(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(transform.root.gameObject.sceneName); } }
		public bool isStatic { get; set; }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool before = activeInHierarchy;
			active = value;
			bool after = activeInHierarchy;
			if (before != after) PlayerLoop.OnActiveChanged(this, after);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
			// 置き物 (複製でない) はシーンファイルが指していたシーン内の物の代わり: ゲームのコンポーネントがシーンにあればそれ
			if (found == null && placeholder && !copy && type.Assembly != typeof(GameObject).Assembly) found = PlayerLoop.Existing(type);
			// On a placeholder, a missing non-abstract component type is created and returned
			// instead of null; Unity returns null when the object lacks it.
			if (found == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) found = AddComponent(type);
			return found;
		}
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.components.Where(c => c is T && !c.destroyed).Cast<T>());
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, list, includeInactive);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return PlayerLoop.AddComponent(this, type); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored, so no error is raised when no component has the
			// method, unlike Unity with RequireReceiver.
			foreach (Component c in components.ToArray()) PlayerLoop.CallByName(c, methodName, value);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public static GameObject Find(string name) { return PlayerLoop.FindGameObject(name); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Vector3 position
		{
			// The world position is the sum of local positions up the chain; parent rotation and
			// scale are not applied, unlike Unity.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		/// <summary>
		/// Only the local rotation is used; parents' rotations are not combined as in Unity.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		/// <summary>
		/// The worldPositionStays argument is ignored and localPosition is always kept, so the
		/// world position shifts with the new parent; Unity keeps the world position when it is
		/// true.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform) return;
			bool before = gameObject.activeInHierarchy;
			string scene = root.gameObject.sceneName;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else PlayerLoop.RemoveRoot(gameObject);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else
			{
				gameObject.sceneName = scene;
				PlayerLoop.AddRoot(gameObject);
			}
			bool after = gameObject.activeInHierarchy;
			if (before != after) PlayerLoop.OnActiveChanged(gameObject, after);
		}
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
		public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		/// <summary>
		/// The rect is built from sizeDelta and pivot only; anchors and offsets are not applied,
		/// whereas Unity's rect also grows with stretched anchors.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				PlayerLoop.OnEnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)PlayerLoop.CallByName(this, methodName, null)); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine((IEnumerator)PlayerLoop.CallByName(this, methodName, value)); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines) if (c.Runs(routine)) c.done = true; }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines) if (c.methodName == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }

		public void Invoke(string methodName, float time) { PlayerLoop.Invoke(this, methodName, time, -1); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string methodName;
		internal object waitingOn;
		internal float waitUntil;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
			methodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
		}
		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal bool Ready()
		{
			switch (waitingOn)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= waitUntil;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction y: return !y.keepWaiting;
				default: return true;
			}
		}

		// 次の yield まで進める
		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					done = true;
					Debug.LogError(e);
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					stack.Push(nested);
					continue;
				}
				waitingOn = current;
				if (current is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				return;
			}
		}
	}
}
