// Stand-in of the Unity plug-in iTween (the tweening library): MoveTo/MoveFrom, ScaleTo/ScaleFrom, ValueTo and Stop,
// with the Hashtable keys the game passes. A tween is a component on the target GameObject that runs over the
// player's simulated time; "onupdate" and "oncomplete" are sent by name, as iTween does with SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInQuart,
		easeOutQuart,
		easeOutExpo,
		linear,
		spring,
	}

	private enum Kind
	{
		Move,
		Scale,
		Value,
	}

	// iTween.Defaults
	private const float DefaultTime = 1f;
	private const EaseType DefaultEaseType = EaseType.easeOutExpo;

	private Hashtable args;
	private Kind kind;
	private float time;
	private float delay;
	private EaseType easeType;
	private bool isLocal;
	private float elapsed;
	private bool running;
	private bool stopped;
	private float[] start;
	private float[] end;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table.Add(args[i], args[i + 1]);
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), Kind.Move);
	}

	// 指定位置に置いてから今の位置へ戻す
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Vector3 original = local ? target.transform.localPosition : target.transform.position;
		Vector3 from = Destination(args, "position", original);
		if (local)
		{
			target.transform.localPosition = from;
		}
		else
		{
			target.transform.position = from;
		}
		args["position"] = original;
		Launch(target, args, Kind.Move);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), Kind.Scale);
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		Vector3 original = target.transform.localScale;
		target.transform.localScale = Destination(args, "scale", original);
		args["scale"] = original;
		Launch(target, args, Kind.Scale);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), Kind.Value);
	}

	// oncomplete は呼ばない
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (!includechildren) return;
		foreach (Transform child in target.transform)
		{
			Stop(child.gameObject, true);
		}
	}

	// 呼び出し側の Hashtable (GameSystem.OPEN_ANIME_HASH など共有の物もある) は書き換えず、キーを小文字にした写しを使う
	private static Hashtable CleanArgs(Hashtable args)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry entry in args)
		{
			clean[entry.Key.ToString().ToLower()] = entry.Value;
		}
		return clean;
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.kind = kind;
		// Only "time" sets the duration in this stub. Real iTween also takes "speed" and works out
		// the time from the distance.
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : DefaultTime;
		tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		tween.easeType = DefaultEaseType;
		if (args["easetype"] is string text)
		{
			tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), text, true);
		}
		else if (args.Contains("easetype"))
		{
			tween.easeType = (EaseType)args["easetype"];
		}
	}

	// "position"/"scale" があればそれ、なければ current の x, y, z を指定の分だけ置き換えた値
	private static Vector3 Destination(Hashtable args, string key, Vector3 current)
	{
		// A Transform given for "position" or "scale" fails this cast in this stub. Real iTween
		// accepts a Transform there.
		if (args.Contains(key)) return (Vector3)args[key];
		if (args.Contains("x")) current.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) current.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) current.z = Convert.ToSingle(args["z"]);
		return current;
	}

	private void Update()
	{
		if (stopped) return;
		// This stub always uses scaled Time.deltaTime and ignores "ignoretimescale", which real
		// iTween honours.
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!running) Begin();

		float t = elapsed - delay;
		if (t < time)
		{
			float eased = Ease(t / time);
			float[] values = new float[start.Length];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = start[i] + (end[i] - start[i]) * eased;
			}
			Apply(values);
			return;
		}

		// 最後は目標の値ちょうどで終える
		Apply(end);
		// Each tween ends after one pass in this stub. Real iTween's "looptype" loop and pingPong
		// settings are ignored.
		Dispose();
		CallBack("oncomplete", args["oncompleteparams"]);
	}

	// delay が明けたときの値から始める。同じ種類で走っている前のトゥイーンは止める
	private void Begin()
	{
		// No "onstart" callback is sent in this stub, unlike real iTween, which sends "onstart"
		// when a tween begins.
		running = true;
		if (kind != Kind.Value)
		{
			foreach (iTween other in GetComponents<iTween>())
			{
				if (other != this && other.running && !other.stopped && other.kind == kind) other.Dispose();
			}
		}
		switch (kind)
		{
			case Kind.Move:
				Vector3 position = isLocal ? transform.localPosition : transform.position;
				start = Floats(position);
				end = Floats(Destination(args, "position", position));
				break;
			case Kind.Scale:
				start = Floats(transform.localScale);
				end = Floats(Destination(args, "scale", transform.localScale));
				break;
			case Kind.Value:
				start = Floats(args["from"]);
				end = Floats(args["to"]);
				break;
		}
	}

	private void Apply(float[] values)
	{
		switch (kind)
		{
			case Kind.Move:
				if (isLocal)
				{
					transform.localPosition = new Vector3(values[0], values[1], values[2]);
				}
				else
				{
					transform.position = new Vector3(values[0], values[1], values[2]);
				}
				CallBack("onupdate", args["onupdateparams"]);
				break;
			case Kind.Scale:
				transform.localScale = new Vector3(values[0], values[1], values[2]);
				CallBack("onupdate", args["onupdateparams"]);
				break;
			case Kind.Value:
				CallBack("onupdate", Value(values));
				break;
		}
	}

	private void Dispose()
	{
		stopped = true;
		Destroy(this);
	}

	// 既定は tween した GameObject。private のメソッドも名前で呼ぶ
	private void CallBack(string key, object value)
	{
		if (!args.Contains(key)) return;
		GameObject target = args.Contains(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		target.SendMessage((string)args[key], value, SendMessageOptions.DontRequireReceiver);
	}

	private float Ease(float value)
	{
		switch (easeType)
		{
			case EaseType.easeInQuad:
				return value * value;
			case EaseType.easeOutQuad:
				return -value * (value - 2);
			case EaseType.easeInQuart:
				return value * value * value * value;
			case EaseType.easeOutQuart:
				value--;
				return -(value * value * value * value - 1);
			case EaseType.easeOutExpo:
				return -Mathf.Pow(2, -10 * value) + 1;
			case EaseType.spring:
				value = Mathf.Clamp01(value);
				return (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
			default:
				return value;
		}
	}

	private static float[] Floats(object value)
	{
		switch (value)
		{
			case Vector2 v:
				return new float[] { v.x, v.y };
			case Vector3 v:
				return new float[] { v.x, v.y, v.z };
			case Color c:
				return new float[] { c.r, c.g, c.b, c.a };
			default:
				return new float[] { Convert.ToSingle(value) };
		}
	}

	// "from" と同じ型で返す
	private object Value(float[] values)
	{
		switch (args["from"])
		{
			case Vector2 _:
				return new Vector2(values[0], values[1]);
			case Vector3 _:
				return new Vector3(values[0], values[1], values[2]);
			case Color _:
				return new Color(values[0], values[1], values[2], values[3]);
			default:
				return values[0];
		}
	}
}
