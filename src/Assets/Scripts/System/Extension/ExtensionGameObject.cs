/*
 * Destroy helpers for GameObjects that first destroy the root object's renderer materials,
 * particle renderer materials, mesh and MeshFilter, then the object itself, plus helpers that act
 * on every descendant. DestroyChildren and SetActiveChildren reach all descendants, including
 * inactive ones, through GetChildren.
 */
using UnityEngine;
using System;

/// <summary>
/// GameObject拡張クラス
/// </summary>
public static class ExtensionGameObject
{
	//=============================== メソッド ===============================
	/// <summary>
	/// 実行したComponentを破棄
	/// </summary>
	public static void Destroy(this Component me)
	{
		UnityEngine.Object.DestroyObject(me);
	}
	
	/// <summary>
	/// 実行したGameObjectを含めて完全に破棄
	/// </summary>
	public static void Destroy(this GameObject me)
	{
		MyDestroy(me);
	}
	
	/// <summary>
	/// 実行したGameObjectの子供だけを破棄
	/// </summary>
	public static void DestroyChildren(this GameObject me)
	{
		// Every descendant, not only direct children, goes through MyDestroy, so each one's
		// materials and mesh are destroyed as well.
		Transform[] children = me.transform.GetChildren(true);
		for(int i = 0; i < children.Length; i++)
			MyDestroy(children[i].gameObject);
	}

	/// <summary>
	/// 実行したGameObjectと子供を破棄
	/// </summary>
	public static void DestroyAll(this GameObject me)
	{
		// Children go first so that MyDestroy releases their materials; destroying only the root
		// would drop them without that step.
		me.DestroyChildren();
		MyDestroy(me);
	}

    /// <summary>
    /// 実行したGameObjectの子供のアクティブフラグを変更
    /// </summary>
    public static void SetActiveChildren(this GameObject me, bool isActive)
    {
        Transform[] children = me.transform.GetChildren(true);
        for (var i = 0; i < children.Length; i++)
            children[i].gameObject.SetActive(isActive);
    }

    //=============================== プライベートメソッド ===============================
    // 破棄メソッド
    static void MyDestroy(UnityEngine.Object target)
    {
        // Unity's overloaded comparison makes an object that has already been destroyed count as
        // null here, so the call returns early.
        if( target == null )
			return;
			
		// ゲームオブジェクトのみマテリアルやメッシュを破棄
		if( target is GameObject )
		{
			// renderer
			var meshRenderer = (target as GameObject).GetComponent<Renderer>();
			// Reading materials returns this renderer's own material instances, which Unity does
			// not free along with the object, so they are destroyed explicitly.
			if( meshRenderer )
				MyDestroyMaterials(meshRenderer.materials);
			
			// particle
			var particle = (target as GameObject).GetComponent<ParticleSystem>();
			if( particle )
			{
				var particleRenderer = particle.GetComponent<Renderer>();
				if( particleRenderer )
					MyDestroyMaterials(particleRenderer.materials);
			}
        
        	// mesh
        	var meshFilter = (target as GameObject).GetComponent<MeshFilter>();
        	if( meshFilter )
        	{
       			if( meshFilter.mesh )
            		UnityEngine.Object.DestroyObject(meshFilter.mesh);
            		
                UnityEngine.Object.DestroyObject(meshFilter);
			}
		}
		
		// 最後に本体を破棄
		UnityEngine.Object.DestroyObject(target);
	}
	
	// マテリアルの破棄
	static void MyDestroyMaterials(Material[] materials)
	{
		if( materials == null )
			return;
			
		for(int i = 0; i < materials.Length; i++)
		{
			UnityEngine.Object.DestroyObject(materials[i]);
		}
	}
}
