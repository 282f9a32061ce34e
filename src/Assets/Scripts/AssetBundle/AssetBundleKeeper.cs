/*
 * Static, process-wide sprite caches: character icons and general icons are registered from
 * outside and looked up by id, with fallbacks loaded from Resources when nothing was registered.
 * Registration is first-wins, and nothing here ever removes an entry.
 */
using UnityEngine;
using System.Collections.Generic;

// 保持しているAssetBundleをまとめて管理するクラス
//
// キャラアイコンだけはメモリ上に常に持つ
public class AssetBundleKeeper
{
    static Sprite charaIconNoimage;
    static Dictionary<int, Sprite> charaIconDict = new Dictionary<int, Sprite>();
    static Dictionary<int, Sprite> iconDict = new Dictionary<int, Sprite>();

    static Dictionary<int,Sprite> itemIcons = new Dictionary<int, Sprite> ();
    //===============================================

    // キャラアイコンの登録
    public static void AddCharaIcon(int mst_character_id, Sprite sprite)
    {
        if (charaIconDict.ContainsKey (mst_character_id))
            return;
            
        charaIconDict.Add (mst_character_id, sprite);
    }

    // キャラアイコンの取得
    public static Sprite GetCharaIcon(int mst_character_id)
    {
        // はじめに登録された既存のものがあったらそれを返す
        if (charaIconDict.ContainsKey(mst_character_id))
        {
            return charaIconDict[mst_character_id];
        }

        // 無かったらNoimageを返す
        if (!charaIconNoimage)
        {
            // Loaded lazily; the Unity null check also reloads it if the cached sprite was
            // destroyed.
            charaIconNoimage = Resources.Load<Sprite>("Chara/chara_icon_00000");
        }

        return charaIconNoimage;
    }

    // キャラの取得
    public static Sprite GetCharaIcon(common.Character c)
    {
        if (c == null)
            return null;

        return GetCharaIcon(c.mst_character_id);
    }
    public static Sprite GetCharaIcon(mst.mst_Character c)
    {
        if (c == null)
            return null;
            
        return GetCharaIcon(c.id);
    }
    //===============================================

    // 一般アイコンの登録
    public static void AddIcon(int asset_bundle_id, Sprite sprite)
    {
        if (iconDict.ContainsKey(asset_bundle_id))
            return;

        iconDict.Add(asset_bundle_id, sprite);
    }

    // 一般アイコンの取得
    public static Sprite GetIcon(int asset_bundle_id)
    {
        // Zero means no icon and returns null before any lookup.
        if (asset_bundle_id == 0)
            return null;

        if (iconDict.ContainsKey(asset_bundle_id))
        {
            return iconDict[asset_bundle_id];
        }
        // Fallback by category: the third digit of the id padded to five digits picks a shared
        // Resources icon, so 12345 gives "12345", digit 3, path "Icon/icon_00003". The loaded
        // sprite is cached per digit even when it is null.
        int type = int.Parse(asset_bundle_id.ToString("D5").Substring(2, 1));
        if (!itemIcons.ContainsKey (type))
            itemIcons [type] = Resources.Load<Sprite> ("Icon/icon_0000" + type);
        return itemIcons[type];
    }

    // アイテムの取得
    public static Sprite GetIcon(Goods goods)
    {
        int abid = goods.asset_bundle_id;
        if (abid > 0)
            return GetIcon(abid);
        //===============================================
        // もしアイコンが設定されていなかったらその場で計算する

        string abids = "00";

        // Without an id, one is built from digits: "00", a kind digit, a subtype digit and half
        // the rarity rounded up. A Weapon of category 3 and rare 5 gives "00133", which GetIcon
        // resolves through iconDict or else through its third digit, 1; an Item always becomes
        // 401.
        if (goods is Item)
            abids += "401";
        else 
        {
            if (goods is Weapon)
            {
                abids += 1;
                abids += (goods as Weapon).category;
            }
            else if (goods is Guard)
            {
                abids += 2;
                abids += (goods as Guard).type;
            }
            else if (goods is Accessory)
                abids += "30";

            abids += Mathf.CeilToInt((goods as Equipment).rare / 2f);
        }

        return GetIcon(int.Parse(abids));
    }
}
