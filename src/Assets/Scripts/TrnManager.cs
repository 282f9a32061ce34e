using System;
using UnityEngine;
using trn;

public class TrnManager : MonoBehaviour
{
	public static bool Insert<Type>(Type[] tables) where Type : TrnBase
	{
		if (tables == null) {
			return true;
		}
		foreach (var row in tables) {
			if (row.InsertDatabase () == false) {
				Debug.LogError ("Insert Error!!");
				Debug.LogError ("Class : " + tables.GetType ().FullName);
				return false;
			}
		}
		return true;
	}

	public static bool Update<Type>(Type[] tables) where Type : TrnBase
	{
		if (tables == null) {
			return true;
		}
		foreach (var row in tables) {
			if (row.UpdateDatabase () == false) {
				Debug.LogError ("Update Error!!");
				Debug.LogError ("Class : " + tables.GetType ().FullName);
				return false;
			}
		}
		return true;
	}

	public static bool Upsert<Type>(Type[] tables) where Type : TrnBase
	{
		if (tables == null) {
			return true;
		}
		foreach (var row in tables) {
			if (row.UpsertDatabase () == false) {
				Debug.LogError ("Upsert Error!!");
				Debug.LogError ("Class : " + tables.GetType ().FullName);
				return false;
			}
		}
		return true;
	}

	public static bool Delete<Type>(Type[] tables) where Type : TrnBase
	{
		if (tables == null) {
			return true;
		}
		foreach (var row in tables) {
			if (row.DeleteDatabase () == false) {
				Debug.LogError ("Delete Error!!");
				Debug.LogError ("Class : " + tables.GetType ().FullName);
				return false;
			}
		}
		return true;
	}

	// add は insert, update は upsert, delete は delete
	public static bool Apply<Type>(Type[] add, Type[] update, Type[] delete) where Type : TrnBase
	{
		return Insert<Type> (add) && Upsert<Type> (update) && Delete<Type> (delete);
	}
}
