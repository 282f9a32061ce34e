// Stand-in of the Unity engine (UnityEngine): art, sound, animation and display components. Blank objects
// and stored values only: nothing is drawn, played or animated.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		// "#RRGGBB" か "#RRGGBBAA"
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			// Only '#' followed by six or eight hex digits parses; Unity also accepts the short
			// #RGB and #RGBA forms and color names such as "red", which give false here.
			color = new Color();
			string hex = htmlString.StartsWith("#") ? htmlString.Substring(1) : "";
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
			if (hex.Length == 6) v = v << 8 | 0xff;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		private Texture2D() : this(8, 8) { }
		internal Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		private Sprite() { }
		/// <summary>
		/// The rect, pivot and pixelsPerUnit arguments are ignored, and only the texture's name is
		/// copied; Unity cuts the sprite from that region of the texture.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { name = texture.name };
		}
	}

	public class Material : Object
	{
		private Material() { }
	}

	public class Mesh : Object
	{
		private Mesh() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	// 描画はしないので Renderer は無い (GetComponent<Renderer>() は null)
	public abstract class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] materials { get; set; }
	}

	public class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public bool blocksRaycasts { get; set; } = true;
	}

	public class AudioClip : Object
	{
		private AudioClip() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

	// パラメータは覚えるだけ (クリップもアニメーションイベントも動かない)
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public AnimatorCullingMode cullingMode { get; set; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}
}
