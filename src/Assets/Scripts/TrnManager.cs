/*
 * Static helpers that write arrays of TrnBase rows to the database by calling each row's own
 * insert, update, upsert or delete method. Apply combines three of them into one step.
 */
using System;
using UnityEngine;
using trn;

public class TrnManager : MonoBehaviour
{
	public static bool Insert<T>(T[] tables) where T : TrnBase
	{
		// A null array means there is nothing to do and counts as success.
		if (tables == null) {
			return true;
		}
		// Stops at the first row that fails and returns false, and rows already written stay
		// written. The logged class name is the array type, ending in "[]".
		foreach (var row in tables) {
			if (row.InsertDatabase () == false) {
				Debug.LogError ("Insert Error!!");
				Debug.LogError ("Class : " + tables.GetType ().FullName);
				return false;
			}
		}
		return true;
	}

	public static bool Update<T>(T[] tables) where T : TrnBase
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

	public static bool Upsert<T>(T[] tables) where T : TrnBase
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

	public static bool Delete<T>(T[] tables) where T : TrnBase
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
	public static bool Apply<T>(T[] add, T[] update, T[] delete) where T : TrnBase
	{
		// && short-circuits, so a failed insert skips the upsert and delete, and a failed upsert
		// skips the delete.
		return Insert<T> (add) && Upsert<T> (update) && Delete<T> (delete);
	}
}
