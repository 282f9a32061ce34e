// Stand-in of the Unity engine (UnityEngine): the player loop. It keeps the loaded scenes, runs
// frames over simulated time (life cycle, coroutines, Invoke, destroys), loads scenes by name and
// fills the serialized fields that a scene file would have filled with placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal const string DontDestroyScene = "DontDestroyOnLoad";
		/// <summary>
		/// Empty or null serialized arrays of objects get this many placeholders, where Unity's
		/// would hold what the scene file stored.
		/// </summary>
		private const int PlaceholderArrayLength = 12;
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private static readonly List<GameObject> roots = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static readonly List<(string name, SceneManagement.LoadSceneMode mode)> sceneLoads = new List<(string, SceneManagement.LoadSceneMode)>();
		private static readonly List<string> scenes = new List<string>();
		private static int building;

		internal static string ActiveScene { get; private set; } = "";
		public static IReadOnlyList<string> LoadedScenes { get { return scenes; } }

		private class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float at;
			public float repeat;
		}

		// ---------------------------------------------------------------- world

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		private static IEnumerable<GameObject> All(bool includeInactive)
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root, includeInactive)) yield return go;
		}
		private static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
		{
			if (go.destroyed || (!includeInactive && !go.activeSelf)) yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Walk(child.gameObject, includeInactive)) yield return g;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (type == typeof(GameObject)) return All(false).Cast<Object>();
			return All(false).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.isEnabled)).Cast<Object>();
		}
		internal static GameObject FindGameObject(string name)
		{
			return name.Contains("/") ? All(false).FirstOrDefault(g => Path(g).EndsWith(name)) : All(false).FirstOrDefault(g => g.name == name);
		}
		public static string Path(GameObject go)
		{
			return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
		}

		// ---------------------------------------------------------------- components and life cycle

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			c.name = go.name;
			go.components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			SceneValues(c);
			building++;
			try
			{
				Fill(c);
			}
			finally
			{
				building--;
			}
			if (building == 0) Awaken(go.transform.root.gameObject);
			return c;
		}

		// 生成された GameObject のシーン (シーンの一番上に置いた置き物も) の Awake / OnEnable
		private static void Awaken(GameObject root)
		{
			foreach (GameObject go in Walk(root, false).ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
					{
						mb.awoken = true;
						Call(mb, "Awake");
						if (mb.isEnabled && go.activeInHierarchy) Call(mb, "OnEnable");
					}
				}
			}
		}

		internal static void OnActiveChanged(GameObject go, bool nowActive)
		{
			if (building > 0) return;
			if (nowActive)
			{
				foreach (GameObject g in Walk(go, false).ToArray())
				{
					foreach (Component c in g.components.ToArray())
					{
						if (!(c is MonoBehaviour mb) || mb.destroyed || !g.activeInHierarchy) continue;
						if (!mb.awoken)
						{
							mb.awoken = true;
							Call(mb, "Awake");
						}
						if (mb.isEnabled) Call(mb, "OnEnable");
					}
				}
			}
			else
			{
				foreach (GameObject g in Walk(go, true).ToArray())
				{
					if (g != go && !g.activeSelf) continue;
					foreach (Component c in g.components.ToArray())
					{
						if (!(c is MonoBehaviour mb) || !mb.awoken) continue;
						foreach (Coroutine co in mb.coroutines) co.done = true;
						if (mb.isEnabled) Call(mb, "OnDisable");
					}
				}
			}
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || !b.gameObject.activeInHierarchy) return;
			Call(mb, b.isEnabled ? "OnEnable" : "OnDisable");
		}

		internal static void Destroy(Object obj, float t)
		{
			destroys.Add((obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component c)
			{
				if (c is Transform) DestroyNow(c.gameObject);
				else
				{
					DestroyComponent(c);
					c.gameObject.components.Remove(c);
				}
			}
			else obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				foreach (Coroutine co in mb.coroutines) co.done = true;
				if (mb.awoken)
				{
					if (mb.isEnabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				behaviours.Remove(mb);
				invocations.RemoveAll(i => i.target == mb);
			}
			c.destroyed = true;
		}

		// ---------------------------------------------------------------- calls by name

		private static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
				if (m != null) return m;
			}
			return null;
		}

		// Awake/Start などを呼ぶ (例外はログに出して続ける)
		private static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return;
			try
			{
				object result = m.Invoke(mb, null);
				// Any life-cycle method that returns an IEnumerator is run as a coroutine here;
				// Unity does this for Start but not for Awake, Update or LateUpdate.
				if (result is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		// SendMessage / Invoke / iTween のコールバック: private のメソッドも名前で呼ぶ
		public static object CallByName(object target, string name, object value)
		{
			MethodInfo m = value == null ? FindMethod(target.GetType(), name, 0) ?? FindMethod(target.GetType(), name, 1) : FindMethod(target.GetType(), name, 1) ?? FindMethod(target.GetType(), name, 0);
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static void Invoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { target = mb, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invocations.RemoveAll(i => i.target == mb && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return invocations.Any(i => i.target == mb && (method == null || i.method == method));
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			owner.coroutines.Add(c);
			c.Step();
			return c;
		}

		// ---------------------------------------------------------------- frames

		public static void Frame()
		{
			LoadPendingScenes();
			// Time moves by a fixed Step each frame, whatever real time has passed; in Unity it
			// follows the clock.
			Time.time += Time.Step;
			Time.frameCount++;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Call(mb, "Start");
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
			}
			foreach (Invocation i in invocations.ToArray())
			{
				if (i.at > Time.time || !invocations.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat;
				else invocations.Remove(i);
				if (!i.target.destroyed) CallByName(i.target, i.method, null);
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				foreach (Coroutine c in mb.coroutines.ToArray())
				{
					if (!c.done && c.Ready()) c.Step();
				}
				mb.coroutines.RemoveAll(c => c.done);
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
			}
			foreach (var d in destroys.ToArray())
			{
				if (d.at > Time.time) continue;
				destroys.Remove(d);
				DestroyNow(d.target);
			}
		}

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.Step));
			for (int i = 0; i < frames; i++) Frame();
		}

		// ---------------------------------------------------------------- scenes

		internal static void QueueScene(string name, SceneManagement.LoadSceneMode mode)
		{
			sceneLoads.Add((name, mode));
		}

		private static void LoadPendingScenes()
		{
			while (sceneLoads.Count > 0)
			{
				var (name, mode) = sceneLoads[0];
				sceneLoads.RemoveAt(0);
				LoadScene(name, mode);
			}
		}

		public static void LoadScene(string name, SceneManagement.LoadSceneMode mode)
		{
			if (mode == SceneManagement.LoadSceneMode.Single)
			{
				foreach (GameObject root in roots.ToArray())
					if (root.sceneName != DontDestroyScene) DestroyNow(root);
				scenes.Clear();
				ActiveScene = name;
			}
			scenes.Remove(name);
			scenes.Add(name);
			Type type = GameAssembly().GetType(name + "Scene");
			string previous = ActiveScene;
			ActiveScene = name;
			GameObject go = new GameObject(name);
			go.sceneName = name;
			if (type != null) go.AddComponent(type);
			else Debug.LogWarning("Scene '" + name + "' has no class " + name + "Scene");
			if (mode == SceneManagement.LoadSceneMode.Additive) ActiveScene = previous;
		}

		// シーンのクラスはゲームのアセンブリ (Assembly-CSharp) にある
		internal static Assembly GameAssembly()
		{
			return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp") ?? Assembly.Load("Assembly-CSharp");
		}

		public static void UnloadScene(string name)
		{
			foreach (GameObject root in roots.ToArray())
				if (root.sceneName == name) DestroyNow(root);
			scenes.Remove(name);
		}

		// ---------------------------------------------------------------- placeholders

		private static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && f.GetCustomAttribute<NonSerializedAttribute>() == null && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
		}
		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		// シーンファイルが入れていた参照の代わりに置き物を入れる
		private static void Fill(Component c)
		{
			if (c.GetType().Assembly == typeof(PlayerLoop).Assembly && !(c is MonoBehaviour)) return;
			FillObject(c, c.gameObject, "");
		}

		private static void FillObject(object target, GameObject owner, string prefix)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type type = f.FieldType;
				object value = f.GetValue(target);
				if (type.IsArray && IsFillable(type.GetElementType()))
				{
					if (value != null && ((Array)value).Length > 0) continue;
					Array array = Array.CreateInstance(type.GetElementType(), PlaceholderArrayLength);
					for (int i = 0; i < array.Length; i++) array.SetValue(Placeholder(type.GetElementType(), owner, prefix + f.Name + i, target, true), i);
					f.SetValue(target, array);
				}
				else if (value == null && IsFillable(type))
				{
					f.SetValue(target, Placeholder(type, owner, prefix + f.Name, target));
				}
				else if (value == null && type == typeof(string[]))
				{
					// シーンファイルの文字列の配列: 中身は分からないので置き物と同じくフィールド名と番号
					f.SetValue(target, Enumerable.Range(0, PlaceholderArrayLength).Select(i => prefix + f.Name + i).ToArray());
				}
				else if (type.IsEnum && !Enum.IsDefined(type, value) && Enum.IsDefined(type, owner.transform.root.gameObject.name))
				{
					// シーンファイルが入れていた列挙型の値: シーンと同じ名前の値 (シーン "Quest" のナビは NavigatorPlace.Quest)
					f.SetValue(target, Enum.Parse(type, owner.transform.root.gameObject.name));
				}
				else if (value == null && type.IsArray)
				{
					// Unity ではシリアライズされた配列は null にならない (中身はシーンファイルが持っていた)
					f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				}
				else if (value == null && typeof(Events.UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
				{
					f.SetValue(target, Activator.CreateInstance(type));
				}
				else if (value == null && type.IsClass && type.GetCustomAttribute<SerializableAttribute>() != null && type.GetConstructor(Type.EmptyTypes) != null && !type.Namespace?.StartsWith("System") == true && prefix.Length < 40)
				{
					value = Activator.CreateInstance(type);
					f.SetValue(target, value);
					FillObject(value, owner, prefix + f.Name + ".");
				}
			}
		}

		// シーンファイルの値の代わり: ゲームのコンポーネントの列挙型のフィールドは, シーンと同じ名前の値があればそれ
		private static void SceneValues(Component c)
		{
			if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(PlayerLoop).Assembly) return;
			string scene = c.transform.root.gameObject.name;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
				if (f.FieldType.IsEnum && Enum.IsDefined(f.FieldType, scene)) f.SetValue(c, Enum.Parse(f.FieldType, scene));
		}

		internal static Component Existing(Type type)
		{
			return All(true).SelectMany(g => g.components).FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed);
		}

		private static bool IsFillable(Type type)
		{
			return typeof(Object).IsAssignableFrom(type) && !type.IsAbstract || type == typeof(Component) || type == typeof(Object);
		}

		// part: 配列の要素 (持ち主の部品) は一つずつ持ち主の下に作る
		private static object Placeholder(Type type, GameObject owner, string name, object holder, bool part = false)
		{
			if (type == typeof(GameObject))
			{
				GameObject go = NewChild(owner, name);
				return go;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type == typeof(Component) || type == typeof(Transform) || type == typeof(RectTransform)) return NewChild(owner, name).transform;
				if (type.Assembly != typeof(PlayerLoop).Assembly && !part)
				{
					// ゲームのコンポーネントはシーンにあればそれを使う
					Object existing = All(true).SelectMany(g => g.components).FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed && !ReferenceEquals(x, holder) && !SerializedFields(holder.GetType()).Any(g => ReferenceEquals(g.GetValue(holder), x)));
					if (existing != null) return existing;
				}
				// ゲームのコンポーネント (別のパネルなど) はシーンの一番上に置く: 持ち主を閉じても隠れない
				GameObject child = NewChild(type.Assembly != typeof(PlayerLoop).Assembly && !part ? owner.transform.root.gameObject : owner, name);
				return child.AddComponent(type);
			}
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}

		private static GameObject NewChild(GameObject owner, string name)
		{
			GameObject go = new GameObject(name);
			go.placeholder = true;
			go.transform.SetParent(owner.transform, false);
			return go;
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Clone(Object original, Transform parent)
		{
			if (original is GameObject go) return CloneTree(go, parent);
			if (original is Component c)
			{
				GameObject clone = CloneTree(c.gameObject, parent);
				int index = c.gameObject.components.IndexOf(c);
				return clone.components[index];
			}
			// An object that is neither a GameObject nor a Component, such as a material, is
			// copied as a blank instance of the same type with only the name carried over; Unity's
			// Instantiate duplicates its data.
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		private static GameObject CloneTree(GameObject original, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			building++;
			GameObject clone;
			try
			{
				clone = CopyObjects(original, parent, map);
				clone.name = original.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				foreach (var pair in map.ToArray())
					if (pair.Value is Component to && !(to is Transform)) Fill(to);
			}
			finally
			{
				building--;
			}
			if (building == 0) Awaken(clone.transform.root.gameObject);
			return clone;
		}

		private static GameObject CopyObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name);
			go.active = original.active;
			go.placeholder = original.placeholder;
			go.copy = true;
			go.tag = original.tag;
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			go.transform.localRotation = original.transform.localRotation;
			// Of the RectTransform values, only sizeDelta is copied; anchors, pivot and offsets
			// keep their defaults, unlike Unity.
			if (original.transform is RectTransform from && go.transform is RectTransform to) to.sizeDelta = from.sizeDelta;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in original.components.Skip(1))
			{
				if (c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				copy.name = go.name;
				if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
				go.components.Add(copy);
				if (copy is MonoBehaviour mb) behaviours.Add(mb);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.children.ToArray())
				if (!child.gameObject.destroyed) CopyObjects(child.gameObject, go.transform, map);
			return go;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					object value = f.GetValue(from);
					// A serialized UnityEvent becomes a new empty one, so persistent listeners set
					// on the original are not copied; Unity's Instantiate copies them.
					if (value is Events.UnityEventBase) value = Activator.CreateInstance(value.GetType());
					else if (value is Object o) value = map.TryGetValue(o, out Object mapped) ? mapped : o;
					else if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					{
						Array copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
						value = copy;
					}
					f.SetValue(to, value);
				}
			}
		}

		// ---------------------------------------------------------------- what the console shows

		public static IEnumerable<Component> ActiveComponents()
		{
			return All(false).SelectMany(g => g.components).Where(c => !c.destroyed && (!(c is Behaviour b) || b.isEnabled));
		}

		public static IEnumerable<GameObject> ActiveObjects() { return All(false); }

		internal static IEnumerable<Component> AllComponents() { return All(true).SelectMany(g => g.components).Where(c => !c.destroyed); }

		// テスト間で世界を空にする
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			destroys.Clear();
			invocations.Clear();
			sceneLoads.Clear();
			scenes.Clear();
			ActiveScene = "";
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		private readonly string sceneName;
		internal Scene(string name) { sceneName = name; }
		public string name { get { return sceneName; } }
		public bool IsValid() { return sceneName != null; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { PlayerLoop.QueueScene(sceneName, mode); }
		public static bool UnloadScene(string sceneName) { PlayerLoop.UnloadScene(sceneName); return true; }
		public static Scene GetActiveScene() { return new Scene(PlayerLoop.ActiveScene); }
	}
}
