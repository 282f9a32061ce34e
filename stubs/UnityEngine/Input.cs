// Stand-in of the Unity engine (UnityEngine): input, screen and device. There is no keyboard, pointer or
// sensor: keys are up and positions zero unless the host (console, tests) sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		// 押されているキーはホストが決める
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) keys.Add(key);
			else keys.Remove(key);
		}
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
	}

	public enum KeyCode { RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306 }

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	// クリップボードの代わり: ホストやテストが読める
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}
