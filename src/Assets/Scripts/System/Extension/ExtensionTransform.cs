/*
 * Transform shortcuts: destroy calls that forward to the GameObject helpers, descendant queries,
 * prefab instantiation as a child or sibling, single-axis position and scale setters, and a
 * hierarchy path builder. The generic instantiate overloads build on the GameObject ones, which
 * build on MyInstantiate, so a null prefab logs one warning and yields null or default at every
 * level.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Transform拡張クラス
/// </summary>
public static class ExtensionTransform
{
	//=============================== メソッド ===============================
	/// <summary>
	/// 実行したgameobjectを含めて完全に破棄
	/// </summary>
	public static void Destroy(this Transform me)
	{
		me.gameObject.Destroy();
	}

	/// <summary>
	/// 実行したGameObjectの子供だけを破棄
	/// </summary>
	public static void DestroyChildren(this Transform me)
	{
		me.gameObject.DestroyChildren();
	}

	/// <summary>
	/// 実行したGameObjectと子供を破棄
	/// </summary>
	public static void DestroyAll(this Transform me)
	{
		me.gameObject.DestroyAll();
	}

	/// <summary>
	/// 子階層のTransform (自分以外の子孫すべて)
	/// </summary>
	public static Transform[] GetChildren(this Transform me, bool includeInactive = false)
	{
		// GetComponentsInChildren includes the transform itself, so it is filtered out; the result
		// holds descendants at every depth, and inactive ones only when includeInactive is true.
		return me.GetComponentsInChildren<Transform>(includeInactive).Where (c => c != me).ToArray ();
	}

	/// <summary>
	/// 指定tranformのrendererをすべてのオン/オフ
	/// </summary>
	public static void SetRendererAll(this Transform me, bool includeInactive = false, bool enabled = true)
	{
		// The transform's own Renderer is included along with every descendant's.
		var allRenderers = me.GetComponentsInChildren<Renderer>(includeInactive);
		for(var i = 0; i < allRenderers.Length; i++)
		{
			allRenderers[i].enabled = enabled;
		}
	}

	/// <summary>
	/// 生成して、子に設定して、スケールも1にして、コンポーネントを返す
	/// </summary>
	/// <typeparam name="T">Transform, WorldViewなど</typeparam>
	/// <param name="prefab">プレハブ</param>
	/// <param name="name">デフォルトは prefab の名前になります。</param>
	public static T InstantiateChild<T>(this Transform me, GameObject prefab, string name = "")
	{
		var child = me.InstantiateChild(prefab, name);
		if (!child)
			return default(T);

		// Scale is reset after parenting, while position and rotation keep the prefab's local
		// values.
		child.transform.localScale = Vector3.one;
		return child.GetComponent<T>();
	}

	public static GameObject InstantiateChild(this Transform me, GameObject prefab, string name = "")
	{
		var child = MyInstantiate(prefab, name);
		if (!child)
			return null;

		// Passing false keeps the prefab's local position, rotation and scale relative to the new
		// parent; this overload does not reset scale.
		child.transform.SetParent(me, false);
		return child;
	}

    /// <summary>
    /// 生成して、兄弟に設定して、スケールも1にして、コンポーネントを返す
    /// </summary>
    /// <typeparam name="T">Transform, WorldViewなど</typeparam>
    /// <param name="prefab">プレハブ</param>
    /// <param name="name">デフォルトは prefab の名前になります。</param>
    public static T InstantiateBrother<T>(this Transform me, GameObject prefab, string name = "")
    {
        var child = me.InstantiateBrother(prefab, name);
        if (!child)
            return default(T);

        child.transform.localScale = Vector3.one;
        return child.GetComponent<T>();
    }

    public static GameObject InstantiateBrother(this Transform me, GameObject prefab, string name = "")
    {
        var child = MyInstantiate(prefab, name);
        if (!child)
            return null;

        // SetParent without a second argument keeps the world transform; when me is a root, the
        // copy stays at the scene root.
        if (me.parent)
            child.transform.SetParent(me.parent);
        return child;
    }

    static GameObject MyInstantiate(GameObject prefab, string name = "")
    {
        if (!prefab)
        {
            Debug.LogWarning("ExtensionTransform.MyInstantiate : prefabがnullになっています");
            return null;
        }

        var child = UnityEngine.Object.Instantiate<GameObject>(prefab);
        // Replaces the "(Clone)" name Unity gives with the prefab's name unless a name is passed.
        child.name = string.IsNullOrEmpty(name) ? prefab.name : name;
        return child;
    }

	/// <summary>
	/// 座標セット
	/// </summary>
	public static Vector3 SetPositionX(this Transform me, float x, bool isLocal = true)
	{
		// Reads and writes the same space, local or world, so only the chosen axis changes; local
		// (1,2,3) with x=5 becomes (5,2,3), which is also returned.
		var pos = isLocal ? me.localPosition : me.position;
		var newPos = new Vector3 (x, pos.y, pos.z);

		if (isLocal)
			me.localPosition = newPos;
		else
			me.position = newPos;

		return newPos;
	}

	/// <summary>
	/// 座標セット
	/// </summary>
	public static Vector3 SetPositionY(this Transform me, float y, bool isLocal = true)
	{
		var pos = isLocal ? me.localPosition : me.position;
		var newPos = new Vector3 (pos.x, y, pos.z);

		if (isLocal)
			me.localPosition = newPos;
		else
			me.position = newPos;

		return newPos;
	}

	/// <summary>
	/// 座標セット
	/// </summary>
	public static Vector3 SetPositionZ(this Transform me, float z, bool isLocal = true)
	{
		var pos = isLocal ? me.localPosition : me.position;
		var newPos = new Vector3 (pos.x, pos.y, z);

		if (isLocal)
			me.localPosition = newPos;
		else
			me.position = newPos;

		return newPos;
	}

	/// <summary>
	/// スケールセット
	/// </summary>
	public static Vector3 SetScaleX(this Transform me, float x)
	{
		var scale = me.localScale;
		// Always local scale; the assigned vector is returned.
		return me.localScale = new Vector3(x, scale.y, scale.z);
	}

	/// <summary>
	/// スケールセット
	/// </summary>
	public static Vector3 SetScaleY(this Transform me, float y)
	{
		var scale = me.localScale;
		return me.localScale = new Vector3(scale.x, y, scale.z);
	}

	/// <summary>
	/// フルパス取得
	/// </summary>
	public static string GetFullPath(this Transform me)
	{
		// Prepends each ancestor's name, so Button under Panel under Canvas gives
		// "Canvas/Panel/Button"; a root returns just its name.
		var path = me.name;
		var parent = me;
		while (parent.parent != null)
		{
			parent = parent.parent;
			path = parent.name + "/" + path;
		}
		return path;
	}
}
