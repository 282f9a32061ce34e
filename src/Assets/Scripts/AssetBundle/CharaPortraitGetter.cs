/*
 * Downloads character portrait sprites by character id and returns them in one dictionary keyed by
 * id. Setup marks the object to survive scene loads and starts a coroutine that loads each
 * distinct id's bundle and takes the sprite named after the padded id. Once all ids are done, the
 * coroutine invokes the callback and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharaPortraitGetter : MonoBehaviour
{
	private const string URL_BASE = "chara/port/";
	private const string NAME_BASE = "chara_port_";

	// 画像の設定
	public void Setup(int mst_character_id, System.Action<Dictionary<int, Sprite>> callback)
	{
		int[] ids = new int[1]{mst_character_id};
		Setup(ids, callback);
	}

	// MonoBehaviourを継承しているため、必ずインスタンスを生成してください。
	public void Setup(int[] mst_character_ids, System.Action<Dictionary<int, Sprite>> callback)
	{
		DontDestroyOnLoad(this.gameObject);
		StartCoroutine(LoadCoroutine(mst_character_ids, callback));
	}

	IEnumerator LoadCoroutine(int[] mst_character_ids, System.Action<Dictionary<int, Sprite>> callback)
	{
		var spriteDict = new Dictionary<int, Sprite> ();

		for (var i = 0; i < mst_character_ids.Length; i++)
		{
			int mst_character_id = mst_character_ids [i];

			if (spriteDict.ContainsKey(mst_character_id))
				continue;

			var mab = AssetBundleDatabase.GetCharaPort(mst_character_id);

			string url = URL.GetAssetBundlePath + mab.name + ".unity3d";

			using (WWW www = WWW.LoadFromCacheOrDownload(url, mab.Hash, mab.CRC))
			{
				yield return www;
				// A failed download leaves the id absent from the dictionary rather than mapped to
				// null.
				if (www.error != null)
					continue;

				AssetBundleRequest abr = www.assetBundle.LoadAssetAsync<Sprite>(GetName(mst_character_id));
				yield return abr;
				spriteDict.Add(mst_character_id, abr.asset as Sprite);
				www.assetBundle.Unload(false);
			}
		}

		if (callback != null)
			callback.Invoke(spriteDict);

		Destroy(gameObject, 0.1f);
	}

	string GetName(int mst_character_id)
	{
		// For example, id 42 gives "chara_port_00042".
		return NAME_BASE + mst_character_id.ToZeroPadding(5);
	}
}
