/*
 * Downloads one asset bundle, or takes it from Unity's cache by its hash and CRC, in a coroutine
 * started by Setup. For the two icon bundles it also registers each sprite with AssetBundleKeeper
 * under an id parsed from the sprite's file name. The callback gets the URL on success or an error
 * string on failure. In both cases the loader's GameObject then destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;
using mst;
using System.Collections.Generic;

public class AssetBundleLoader : MonoBehaviour
{
	/// <summary>
	/// Number of sprites loaded before yielding a frame. With i counting from 0, the loop yields
	/// after indices 19, 39, ..., so 45 icons take three frames.
	/// </summary>
	private const int ACTION_PER_FRAME = 20;

	private const string CHARA_ICON = "chara/icon/chara_icon";
	private const string ICON = "icon/icon";

	private mst_AssetBundle mstAssetBundle;
	private Action<string> callback;

	public bool isDummyError;

	// Use this for initialization
	void Start ()
	{
	}

	public void Setup (mst_AssetBundle mstAssetBundle, Action<string> callback)
	{
		this.mstAssetBundle = mstAssetBundle;
		this.callback = callback;
		StartCoroutine (MainLoop ());
	}

	private IEnumerator MainLoop ()
	{
		bool isSuccess = false;
		// In practice the loop runs once: an error breaks out of it, and success sets isSuccess
		// before the body ends.
		while (!isSuccess) {
			string url = URL.GetAssetBundlePath + mstAssetBundle.name +  ".unity3d";

			using (var www = WWW.LoadFromCacheOrDownload (url, mstAssetBundle.Hash, mstAssetBundle.CRC)) {
				yield return www;
				if (www.error != null) {
					Debug.logger.Log (www.error);
					Debug.logger.Log (url + "がロードできませんでした\n" + mstAssetBundle.Hash + "\n" + mstAssetBundle.CRC);
					// On failure the callback gets a fixed marker line followed by the WWW error,
					// unlike the success case, which passes the URL.
					callback ("samuraicustomerror\n" + www.error);
					Destroy (gameObject, 0.1f);
					break;
				}

				isSuccess = true;

				if (mstAssetBundle.name == CHARA_ICON) {
					string[] names = www.assetBundle.GetAllAssetNames ();
					for (int i = 0; i < names.Length; i++) {
						string assetName = ExtensionString.GetFileNameByPath (names [i]);
						Sprite s = www.assetBundle.LoadAsset<Sprite> (assetName);
						// The id is the third '_'-separated part of the file name, so parts a, b,
						// 105 give 105. A name with fewer parts or a non-numeric part throws.
						AssetBundleKeeper.AddCharaIcon (int.Parse (assetName.Split ('_') [2]), s);
						if(i % ACTION_PER_FRAME == ACTION_PER_FRAME-1){
							yield return null;
						}
					}
				} else if (mstAssetBundle.name == ICON) {
					string[] names = www.assetBundle.GetAllAssetNames ();
					for (int i = 0; i < names.Length; i++) {
						string assetName = ExtensionString.GetFileNameByPath (names [i]);
						Sprite s = www.assetBundle.LoadAsset<Sprite> (assetName);
						// Here the id is the second '_'-separated part of the file name.
						AssetBundleKeeper.AddIcon (int.Parse (assetName.Split ('_') [1]), s);
						if(i % ACTION_PER_FRAME == ACTION_PER_FRAME-1){
							yield return null;
						}
					}
				}
				
				// Unload(false) frees the bundle but keeps the sprites already loaded, which
				// AssetBundleKeeper still holds.
				www.assetBundle.Unload (false);
				
				callback (url);
				Destroy (gameObject, 0.1f);
			}
		}
	}
}
