/*
 * Gives one shared instance of T. The instance is found in the scene, or else created on a new
 * GameObject that survives scene loads.
 */
using UnityEngine;

namespace util
{
	/// <summary>
	/// シーンに一つだけ置くコンポーネント. 無ければ作ってシーンを跨いで残す
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T instance
		{
			get
			{
				// Unity's == treats a destroyed object as null, so a destroyed instance is looked
				// up or created again.
				if (_instance == null)
				{
					_instance = (T)FindObjectOfType(typeof(T));
					if (_instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						_instance = go.AddComponent<T>();
					}
				}
				return _instance;
			}
		}
	}
}
