// Stand-in of the Unity engine (UnityEngine): PlayerPrefs kept in a small JSON file in
// Application.persistentDataPath, and JsonUtility (the fields of [Serializable] classes, by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	// persistentDataPath ごとに覚える (テストはクラスごとにパスを変える)。変えるたびにファイルに書く
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";
		private static readonly Dictionary<string, Dictionary<string, object>> byPath = new Dictionary<string, Dictionary<string, object>>();

		private static Dictionary<string, object> Prefs()
		{
			string path = Application.persistentDataPath;
			if (byPath.TryGetValue(path, out Dictionary<string, object> prefs)) return prefs;
			prefs = new Dictionary<string, object>();
			string file = Path.Combine(path, FileName);
			if (File.Exists(file))
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					foreach (JsonProperty p in doc.RootElement.GetProperty("int").EnumerateObject()) prefs[p.Name] = p.Value.GetInt32();
					foreach (JsonProperty p in doc.RootElement.GetProperty("float").EnumerateObject()) prefs[p.Name] = p.Value.GetSingle();
					foreach (JsonProperty p in doc.RootElement.GetProperty("string").EnumerateObject()) prefs[p.Name] = p.Value.GetString();
				}
			}
			byPath[path] = prefs;
			return prefs;
		}

		private static void Set(string key, object value)
		{
			Prefs()[key] = value;
			// Each change is written to disk at once, and DeleteKey does the same, while Unity
			// keeps changes in memory and writes them only on Save or when the application quits.
			Save();
		}
		private static T Get<T>(string key, T defaultValue)
		{
			return Prefs().TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteKey(string key)
		{
			Prefs().Remove(key);
			Save();
		}

		public static void Save()
		{
			Dictionary<string, object> prefs = Prefs();
			Dictionary<string, object> file = new Dictionary<string, object>
			{
				{ "int", prefs.Where(p => p.Value is int).ToDictionary(p => p.Key, p => p.Value) },
				{ "float", prefs.Where(p => p.Value is float).ToDictionary(p => p.Key, p => p.Value) },
				{ "string", prefs.Where(p => p.Value is string).ToDictionary(p => p.Key, p => p.Value) },
			};
			File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonSerializer.Serialize(file));
		}
	}

	// public と [SerializeField] のフィールド (継承したものも)。入れ子は [Serializable] のクラス、配列、List<T>。
	// JSON に無いフィールドは初期値のまま。サーバーは数を文字列で送ることもあるので、数と文字列は互いに変換する
	public static class JsonUtility
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				object obj = Create(type);
				Populate(obj, doc.RootElement);
				return obj;
			}
		}

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					WriteObject(writer, obj);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		// 引数なしのコンストラクタがあれば使う (フィールドの初期値のため)。無ければ (mst_* は DataRow だけ) 空で作る
		private static object Create(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(AnyInstance, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
		}

		// 基底クラスのフィールドから順に
		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			if (type == null || type == typeof(object)) return Enumerable.Empty<FieldInfo>();
			return Fields(type.BaseType).Concat(type.GetFields(AnyInstance | BindingFlags.DeclaredOnly)
				.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Supported(f.FieldType)));
		}

		private static bool IsValue(Type t) { return t.IsPrimitive || t == typeof(string) || t.IsEnum; }
		/// <summary>
		/// Fields that hold UnityEngine.Object types are skipped when reading and writing in this
		/// stub, whereas Unity's ToJson writes such references as instance IDs.
		/// </summary>
		private static bool IsObject(Type t) { return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t); }
		private static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}
		private static bool Supported(Type t)
		{
			Type e = ElementType(t);
			if (e != null) return ElementType(e) == null && (IsValue(e) || IsObject(e));
			return IsValue(t) || IsObject(t);
		}

		private static void Populate(object obj, JsonElement json)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
				if (json.TryGetProperty(f.Name, out JsonElement v) && Read(f.FieldType, v, f.GetValue(obj), out object value)) f.SetValue(obj, value);
		}

		// 値が読めなければ false (フィールドはそのまま)
		private static bool Read(Type t, JsonElement v, object current, out object value)
		{
			value = null;
			if (v.ValueKind == JsonValueKind.Null) return !t.IsValueType;
			string s = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			bool scalar = v.ValueKind != JsonValueKind.Object && v.ValueKind != JsonValueKind.Array;
			if (t == typeof(string))
			{
				value = s;
				return scalar;
			}
			if (t == typeof(bool))
			{
				if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) value = v.GetBoolean();
				else if (bool.TryParse(s, out bool b)) value = b;
				else if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal n)) value = n != 0;
				return value != null;
			}
			if (t == typeof(float) || t == typeof(double))
			{
				if (!scalar || !double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return false;
				value = Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
				return true;
			}
			if (t.IsEnum)
			{
				if (!scalar) return false;
				if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) value = Enum.ToObject(t, l);
				else if (Enum.TryParse(t, s, true, out object e)) value = e;
				return value != null;
			}
			if (t.IsPrimitive)
			{
				if (!scalar || !decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal n)) return false;
				value = Convert.ChangeType(decimal.Truncate(n), t, CultureInfo.InvariantCulture);
				return true;
			}
			Type element = ElementType(t);
			if (element != null)
			{
				if (v.ValueKind != JsonValueKind.Array) return false;
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonElement item in v.EnumerateArray())
					list.Add(Read(element, item, null, out object x) ? x : (element.IsValueType ? Activator.CreateInstance(element) : null));
				if (!t.IsArray)
				{
					value = list;
					return true;
				}
				Array array = Array.CreateInstance(element, list.Count);
				list.CopyTo(array, 0);
				value = array;
				return true;
			}
			if (v.ValueKind != JsonValueKind.Object) return false;
			value = current ?? Create(t);
			Populate(value, v);
			return true;
		}

		private static void WriteObject(Utf8JsonWriter w, object obj)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				w.WritePropertyName(f.Name);
				Write(w, f.FieldType, f.GetValue(obj));
			}
			w.WriteEndObject();
		}

		private static void Write(Utf8JsonWriter w, Type t, object value)
		{
			// A null field is written as JSON null here, whereas Unity writes a null string as an
			// empty string and a null serializable object as one with default field values.
			if (value == null) w.WriteNullValue();
			else if (value is string s) w.WriteStringValue(s);
			else if (value is bool b) w.WriteBooleanValue(b);
			else if (value is float f) w.WriteNumberValue(f);
			else if (value is double d) w.WriteNumberValue(d);
			else if (value is ulong u) w.WriteNumberValue(u);
			else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			else if (ElementType(t) != null)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)value) Write(w, ElementType(t), item);
				w.WriteEndArray();
			}
			else WriteObject(w, value);
		}
	}
}
