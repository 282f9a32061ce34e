/*
 * Loads Sprites and AudioClips from downloaded asset bundles and passes them to a callback. A
 * Setup overload stores its callback in a field and starts LoadCoroutine, which handles each
 * (type, id) pair in turn: it finds the bundle record in AssetBundleDatabase, downloads or reuses
 * the cached bundle, loads the named asset and unloads the bundle. Failures give null, except a
 * missing portrait record, which gets a placeholder sprite from Resources. After the callbacks
 * run, the GameObject destroys itself, so each instance serves one request.
 */
using UnityEngine;
using def;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アセットバンドルから画像（Sprite）と音声（AudioClip）を取得する。ダウンロードまで自動で行います。
/// 
/// MonoBehaviourを継承しているため、必ずインスタンスを生成してください。
/// </summary>
public class AssetBundleGetter : MonoBehaviour
{
#region data
    // パス情報
    private readonly Dictionary<AssetBundleType, string> PATHS = new Dictionary<AssetBundleType, string>()
    {
        {AssetBundleType.audio,         "audio/"      },
        {AssetBundleType.chara_port,    "chara/port/" },
        {AssetBundleType.chara_navi,    "chara/navi/" },
        {AssetBundleType.mons,          "mons/"       },
        {AssetBundleType.gacha,         "gacha/"       },
    };

    // AssetBundle名情報
    private readonly Dictionary<AssetBundleType, string> NAMES = new Dictionary<AssetBundleType, string>()
    {
        {AssetBundleType.audio,         string.Empty        },
        {AssetBundleType.chara_port,    "chara_port_"       },
        {AssetBundleType.chara_navi,    "chara_navi_"       },
        {AssetBundleType.mons,          "mons"       },
        {AssetBundleType.gacha,         "gacha_"       },
    };
#endregion
    // 下記は1種類のアセットバンドルを読み込む際などに使う
    System.Action<Object> callbackSingle;
    // 下記は複数のアセットバンドルを一気に読み込む際などに使う
    System.Action<Dictionary<KeyValuePair<AssetBundleType, string>, Object>> callbackMulti;

    /// <summary>
    /// Wraps the single pair in a list so both overloads share LoadCoroutine; the callback receives
    /// only the loaded object, or null when loading failed.
    /// </summary>
    public void Setup(AssetBundleType type, string id, System.Action<Object> callback)
    {
        callbackSingle = callback;
        List<KeyValuePair<AssetBundleType, string>> list = new List<KeyValuePair<AssetBundleType, string>>();
        list.Add(new KeyValuePair<AssetBundleType, string>(type, id));

        StartCoroutine(LoadCoroutine(list));
    }

    public void Setup(List<KeyValuePair<AssetBundleType, string>> list, System.Action<Dictionary<KeyValuePair<AssetBundleType, string>, Object>> callback)
    {
        callbackMulti = callback;
        StartCoroutine(LoadCoroutine(list));
    }

    IEnumerator LoadCoroutine(List<KeyValuePair<AssetBundleType, string>> list)
    {
        var result = new Dictionary<KeyValuePair<AssetBundleType, string>, Object>();

        for (int i = 0; i < list.Count; i++)
        {
            var pair = list[i];
            AssetBundleType type = pair.Key;
            string name = pair.Value;

            // A duplicate pair is loaded once; later copies are skipped because the first already
            // has an entry in result.
            if (result.ContainsKey(pair))
                continue;

            // For chara_port with id "12" the lookup key is "chara/port/chara_port_00012"; for
            // mons the id is ignored and the key is "mons/mons".
            var mab = AssetBundleDatabase.GetMstAssetBundle(PATHS[type] + GetABName(name, type));

            if (mab == null)
            {
                if (pair.Key == AssetBundleType.chara_port)
                {
                    Debug.LogWarning(GetABName(name, type) + " が見つからないためNOIMAGE画像を自動で割り当てました");
                    result.Add(pair, Resources.Load<Sprite>("Chara/chara_port_00000"));
                }
                else
                {
                    Debug.LogWarning("mst_asset_bundleに該当情報が見つかりません");
                    result.Add(pair, null);
                }
                continue;
            }

            string url = URL.GetAssetBundlePath + mab.name + ".unity3d";

            // The hash and CRC from the database record let Unity reuse a cached copy with the
            // same hash and check downloaded data against the CRC.
            using (WWW www = WWW.LoadFromCacheOrDownload(url, mab.Hash, mab.CRC))
            {
                yield return www;
                if (www.error != null)
                {
                    Debug.LogWarning(www.error);
                    result.Add(pair, null);
                    continue;
                }

                string assetName = GetAssetName(name, type);
                AssetBundleRequest abr;
                if (type == AssetBundleType.audio)
                {
                    abr = www.assetBundle.LoadAssetAsync<AudioClip>(assetName);
                }
                else
                {
                    abr = www.assetBundle.LoadAssetAsync<Sprite>(assetName);
                }
                yield return abr;
                result.Add(pair, abr.asset);

                // Passing false frees the bundle but keeps the asset just loaded from it, so the
                // object stored in result stays usable.
                www.assetBundle.Unload(false);
            }
        }

        // シングル用のコールバックを投げる
        if (callbackSingle != null)
        {
            // With the single Setup, result holds one entry, so the loop hands over that value and
            // stops.
            foreach (var pair in result)
            {
                callbackSingle(pair.Value);
                break;
            }
        }

        // マルチ用のコールバックを投げる
        if (callbackMulti != null)
        {
            callbackMulti(result);    
        }
        // The instance is single-use: once the callbacks have run, its GameObject is removed 0.1
        // seconds later.
        Destroy(gameObject, 0.1f);
    }

    string GetABName(string name, AssetBundleType type)
    {
        if (type == AssetBundleType.audio)
        {
            return NAMES[type] + name;
        }
        else if (type == AssetBundleType.mons)
        {
            return NAMES[type];
        }

        // Other types parse the id as an integer, so a non-numeric id throws here; gacha with "7"
        // gives "gacha_00007", and ids longer than five digits stay unpadded.
        return NAMES[type] + int.Parse(name).ToZeroPadding(5);
    }

    string GetAssetName(string name, AssetBundleType type)
    {
        if (type == AssetBundleType.audio)
        {
            return NAMES[type] + name;
        }
        else if (type == AssetBundleType.mons)
        {
            // Inside the shared mons bundle each asset carries the id, so "3" becomes
            // "mons_00003".
            return NAMES[type] + "_" + int.Parse(name).ToZeroPadding(5);
        }

        return NAMES[type] + int.Parse(name).ToZeroPadding(5);
    }
}
