// Stand-in of the Unity engine (UnityEngine): the player's console. It stands for the screen and
// the touch input: `show` prints the active Texts, `click`/`call`/`type` do what a tap, an event
// wired in a scene file or typing would do, `wait` runs frames.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class PlayerConsole
	{
		// コマンドの後に進める模擬時間 (秒)
		public const float SettleSeconds = 2f;
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Start(string firstScene)
		{
			PlayerLoop.LoadScene(firstScene, SceneManagement.LoadSceneMode.Single);
			PlayerLoop.Run(SettleSeconds);
		}

		public static void Run(TextReader input, TextWriter output)
		{
			string line;
			output.Write("> ");
			while ((line = input.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				output.Write(Execute(line));
				output.Write("> ");
			}
		}

		public static string Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			string result;
			try
			{
				switch (words[0])
				{
					case "": return "";
					case "show": return Show();
					case "click": result = Click(rest); break;
					case "call": result = Call(rest); break;
					case "type": result = Type(rest); break;
					case "wait":
						PlayerLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
						return "";
					default: return "unknown command: " + words[0] + " (show, click, call, type, wait, quit)\n";
				}
			}
			catch (Exception e)
			{
				result = "error: " + (e is TargetInvocationException t ? t.InnerException : e) + "\n";
			}
			PlayerLoop.Run(SettleSeconds);
			return result;
		}

		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scenes: " + string.Join(", ", PlayerLoop.LoadedScenes));
			foreach (GameObject go in PlayerLoop.ActiveObjects())
			{
				UI.Text text = go.GetComponents<UI.Text>().FirstOrDefault(t => t.enabled);
				if (text != null && !string.IsNullOrEmpty(text.text)) sb.AppendLine(PlayerLoop.Path(go) + ": " + text.text.Replace("\n", "\\n"));
			}
			return sb.ToString();
		}

		private static string Click(string name)
		{
			UI.Button button = PlayerLoop.ActiveComponents().OfType<UI.Button>().FirstOrDefault(b => PlayerLoop.Path(b.gameObject).EndsWith(name) && b.interactable);
			if (button != null)
			{
				button.onClick.Invoke();
				return "";
			}
			// ボタンでなくタップを受ける物 (IPointerDownHandler / IPointerClickHandler)
			Component tapped = PlayerLoop.ActiveComponents().FirstOrDefault(c => (c is EventSystems.IPointerDownHandler || c is EventSystems.IPointerClickHandler) && PlayerLoop.Path(c.gameObject).EndsWith(name));
			if (tapped == null) return "no active button " + name + "\n";
			EventSystems.PointerEventData data = new EventSystems.PointerEventData(EventSystems.EventSystem.current);
			foreach (EventSystems.IPointerDownHandler h in tapped.GetComponents<EventSystems.IPointerDownHandler>()) h.OnPointerDown(data);
			foreach (EventSystems.IPointerClickHandler h in tapped.GetComponents<EventSystems.IPointerClickHandler>()) h.OnPointerClick(data);
			return "";
		}

		// 有効なものを先に, 無ければ閉じているもの. シーンファイルにだけあってコードが参照しない物
		// (インスペクタで繋いだボタンから開くパネルなど) は, 初めて呼ばれた時に今のシーンに置く
		// Type[N] は有効なものの N 番目 (0 から. 一覧のセルなど)
		private static Component Find(string typeName)
		{
			int open = typeName.IndexOf('['), index = open < 0 ? 0 : int.Parse(typeName.Substring(open + 1).TrimEnd(']'));
			if (open >= 0) typeName = typeName.Substring(0, open);
			Func<Component, bool> match = x => x.GetType().Name == typeName || x.GetType().FullName == typeName;
			Component c = PlayerLoop.ActiveComponents().Where(match).Skip(index).FirstOrDefault() ?? PlayerLoop.AllComponents().FirstOrDefault(match);
			if (c != null) return c;
			System.Type type = PlayerLoop.GameAssembly().GetType(typeName) ?? PlayerLoop.GameAssembly().GetTypes().FirstOrDefault(t => t.Name == typeName);
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type) || PlayerLoop.LoadedScenes.Count == 0) throw new ArgumentException("no " + typeName);
			GameObject root = GameObject.Find(PlayerLoop.LoadedScenes[PlayerLoop.LoadedScenes.Count - 1]);
			GameObject go = new GameObject(type.Name);
			go.transform.SetParent(root.transform, false);
			c = go.AddComponent(type);
			// シーンにあった物なので Start は済んでいる
			PlayerLoop.Frame();
			return c;
		}

		private static string Call(string text)
		{
			string[] parts = text.Split(' ');
			int dot = parts[0].LastIndexOf('.');
			Component target = Find(parts[0].Substring(0, dot));
			string name = parts[0].Substring(dot + 1);
			string[] args = parts.Skip(1).ToArray();
			MethodInfo method = null;
			for (System.Type t = target.GetType(); t != null && method == null; t = t.BaseType)
				method = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
			if (method == null) return "no method " + parts[0] + " with " + args.Length + " arguments\n";
			object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
			object result = method.Invoke(target, values);
			if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			return method.ReturnType == typeof(void) || result is System.Collections.IEnumerator ? "" : result + "\n";
		}

		private static object Convert(string value, System.Type type)
		{
			if (value == "null") return null;
			if (type.IsEnum) return Enum.Parse(type, value);
			// ポインタのイベント: "x,y" はその位置に指を動かす (Input.mousePosition, delta)
			if (typeof(EventSystems.BaseEventData).IsAssignableFrom(type))
			{
				string[] xy = value.Split(',');
				Vector3 at = xy.Length == 2 ? new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0) : Input.mousePosition;
				EventSystems.PointerEventData data = new EventSystems.PointerEventData(EventSystems.EventSystem.current) { delta = at - Input.mousePosition };
				Input.mousePosition = at;
				return data;
			}
			// セルなどのコンポーネント: 番号ならその型の有効な部品の n 番目, 他は名前 (パスの末尾) か中に表示している文字, 無ければ型の名前で選ぶ
			int index;
			if (typeof(Component).IsAssignableFrom(type) && int.TryParse(value, out index)) return PlayerLoop.ActiveComponents().Where(type.IsInstanceOfType).ElementAt(index);
			if (typeof(Component).IsAssignableFrom(type)) return PlayerLoop.ActiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && (PlayerLoop.Path(c.gameObject).EndsWith(value) || c.GetComponentsInChildren<UI.Text>().Any(t => t.text == value))) ?? Find(value);
			if (type == typeof(string)) return value;
			if (type == typeof(bool)) return value == "1" || value.ToLower() == "true";
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static string Type(string text)
		{
			string[] parts = text.Split(new[] { ' ' }, 2);
			int dot = parts[0].LastIndexOf('.');
			Component target = Find(parts[0].Substring(0, dot));
			string name = parts[0].Substring(dot + 1);
			FieldInfo field = null;
			for (System.Type t = target.GetType(); t != null && field == null; t = t.BaseType)
				field = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
			string value = parts.Length > 1 ? parts[1] : "";
			// スライダーは値を動かす (ドラッグ)
			if (field?.GetValue(target) is UI.Slider slider)
			{
				slider.value = float.Parse(value, CultureInfo.InvariantCulture);
				return "";
			}
			UI.InputField input = field?.GetValue(target) as UI.InputField;
			if (input == null) return "no input field " + parts[0] + "\n";
			input.text = value;
			input.onEndEdit.Invoke(value);
			return "";
		}
	}
}
