/*
 * Stores each device setting under a PlayerPrefs key that matches its property name. Every setter
 * calls PlayerPrefs.Save at once, so a value survives a crash right after it is set. Each getter
 * gives a default when the key is missing. Bools are stored as the ints 1 and 0.
 */
using UnityEngine;
using def;

/// <summary>
/// 端末に保存する設定値
/// </summary>
public static class PlayerPrefsHelper
{
	/// <summary>
	/// Defaults to 0, so the beginner hints start from their first step.
	/// </summary>
	public static int BeginnerHintProgress
	{
		get { return PlayerPrefs.GetInt("BeginnerHintProgress", 0); }
		set { PlayerPrefs.SetInt("BeginnerHintProgress", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Defaults to 1, so the setting counts as on until the player changes it.
	/// </summary>
	public static int DeviceShake
	{
		get { return PlayerPrefs.GetInt("DeviceShake", 1); }
		set { PlayerPrefs.SetInt("DeviceShake", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Defaults to 1, so NotificationHelper schedules notifications until the player turns them
	/// off.
	/// </summary>
	public static int NotificationLocal
	{
		get { return PlayerPrefs.GetInt("NotificationLocal", 1); }
		set { PlayerPrefs.SetInt("NotificationLocal", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Defaults to 0 on a device that has never set it.
	/// </summary>
	public static int RegisterFlag
	{
		get { return PlayerPrefs.GetInt("RegisterFlag", 0); }
		set { PlayerPrefs.SetInt("RegisterFlag", value); PlayerPrefs.Save(); }
	}

	public static int TotalContinueDays
	{
		get { return PlayerPrefs.GetInt("TotalContinueDays", 0); }
		set { PlayerPrefs.SetInt("TotalContinueDays", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Only a stored 1 reads as true, and a missing key reads as false.
	/// </summary>
	public static bool IsContinuationBonus
	{
		get { return PlayerPrefs.GetInt("IsContinuationBonus", 0) == 1; }
		set { PlayerPrefs.SetInt("IsContinuationBonus", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Same encoding as IsContinuationBonus: only a stored 1 reads as true.
	/// </summary>
	public static bool IsPlayerDataSync
	{
		get { return PlayerPrefs.GetInt("IsPlayerDataSync", 0) == 1; }
		set { PlayerPrefs.SetInt("IsPlayerDataSync", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Empty until a value is stored, so a reader must handle the empty string.
	/// </summary>
	public static string ContinuationBonusJSON
	{
		get { return PlayerPrefs.GetString("ContinuationBonusJSON", string.Empty); }
		set { PlayerPrefs.SetString("ContinuationBonusJSON", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Empty until a value is stored.
	/// </summary>
	public static string CreateAccountDatetime
	{
		get { return PlayerPrefs.GetString("CreateAccountDatetime", string.Empty); }
		set { PlayerPrefs.SetString("CreateAccountDatetime", value); PlayerPrefs.Save(); }
	}

	// 初回ログイン前にも DateTime.Parse される (前回ログイン無しは今)
	public static string LastLoginDatetime
	{
		// The default uses the 24-hour "yyyy-MM-dd HH:mm:ss" format. It is computed on each read
		// and is not saved, so it changes until a login stores a value.
		get { return PlayerPrefs.GetString("LastLoginDatetime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); }
		set { PlayerPrefs.SetString("LastLoginDatetime", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// The three buy-list sorts default to GameSystem.SORT_PRODUCT.
	/// </summary>
	public static string SortBuyAccessory
	{
		get { return PlayerPrefs.GetString("SortBuyAccessory", GameSystem.SORT_PRODUCT); }
		set { PlayerPrefs.SetString("SortBuyAccessory", value); PlayerPrefs.Save(); }
	}

	public static string SortBuyGuard
	{
		get { return PlayerPrefs.GetString("SortBuyGuard", GameSystem.SORT_PRODUCT); }
		set { PlayerPrefs.SetString("SortBuyGuard", value); PlayerPrefs.Save(); }
	}

	public static string SortBuyWeapon
	{
		get { return PlayerPrefs.GetString("SortBuyWeapon", GameSystem.SORT_PRODUCT); }
		set { PlayerPrefs.SetString("SortBuyWeapon", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// The character-list sorts default to GameSystem.SORT_PARTY.
	/// </summary>
	public static string SortCharaDevotion
	{
		get { return PlayerPrefs.GetString("SortCharaDevotion", GameSystem.SORT_PARTY); }
		set { PlayerPrefs.SetString("SortCharaDevotion", value); PlayerPrefs.Save(); }
	}

	public static string SortCharaFarewell
	{
		get { return PlayerPrefs.GetString("SortCharaFarewell", GameSystem.SORT_PARTY); }
		set { PlayerPrefs.SetString("SortCharaFarewell", value); PlayerPrefs.Save(); }
	}

	public static string SortCharaParty
	{
		get { return PlayerPrefs.GetString("SortCharaParty", GameSystem.SORT_PARTY); }
		set { PlayerPrefs.SetString("SortCharaParty", value); PlayerPrefs.Save(); }
	}

	public static string SortCharaReviveBase
	{
		get { return PlayerPrefs.GetString("SortCharaReviveBase", GameSystem.SORT_PARTY); }
		set { PlayerPrefs.SetString("SortCharaReviveBase", value); PlayerPrefs.Save(); }
	}

	public static string SortCharaReviveDonor
	{
		get { return PlayerPrefs.GetString("SortCharaReviveDonor", GameSystem.SORT_PARTY); }
		set { PlayerPrefs.SetString("SortCharaReviveDonor", value); PlayerPrefs.Save(); }
	}

	public static string SortCharaSkillBase
	{
		get { return PlayerPrefs.GetString("SortCharaSkillBase", GameSystem.SORT_PARTY); }
		set { PlayerPrefs.SetString("SortCharaSkillBase", value); PlayerPrefs.Save(); }
	}

	public static string SortCharaSkillDonor
	{
		get { return PlayerPrefs.GetString("SortCharaSkillDonor", GameSystem.SORT_PARTY); }
		set { PlayerPrefs.SetString("SortCharaSkillDonor", value); PlayerPrefs.Save(); }
	}

	public static string SortCharaTreatment
	{
		get { return PlayerPrefs.GetString("SortCharaTreatment", GameSystem.SORT_PARTY); }
		set { PlayerPrefs.SetString("SortCharaTreatment", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// The equipment sorts default to GameSystem.SORT_RARE.
	/// </summary>
	public static string SortEquipmentAccessory
	{
		get { return PlayerPrefs.GetString("SortEquipmentAccessory", GameSystem.SORT_RARE); }
		set { PlayerPrefs.SetString("SortEquipmentAccessory", value); PlayerPrefs.Save(); }
	}

	public static string SortEquipmentGuard
	{
		get { return PlayerPrefs.GetString("SortEquipmentGuard", GameSystem.SORT_RARE); }
		set { PlayerPrefs.SetString("SortEquipmentGuard", value); PlayerPrefs.Save(); }
	}

	public static string SortEquipmentWeapon
	{
		get { return PlayerPrefs.GetString("SortEquipmentWeapon", GameSystem.SORT_RARE); }
		set { PlayerPrefs.SetString("SortEquipmentWeapon", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// The sell-list sorts also default to GameSystem.SORT_RARE.
	/// </summary>
	public static string SortSellAccessory
	{
		get { return PlayerPrefs.GetString("SortSellAccessory", GameSystem.SORT_RARE); }
		set { PlayerPrefs.SetString("SortSellAccessory", value); PlayerPrefs.Save(); }
	}

	public static string SortSellGuard
	{
		get { return PlayerPrefs.GetString("SortSellGuard", GameSystem.SORT_RARE); }
		set { PlayerPrefs.SetString("SortSellGuard", value); PlayerPrefs.Save(); }
	}

	/// <summary>
	/// Changing a key string would leave the value saved under the old key unread, so the getter
	/// would fall back to its default.
	/// </summary>
	public static string SortSellWeapon
	{
		get { return PlayerPrefs.GetString("SortSellWeapon", GameSystem.SORT_RARE); }
		set { PlayerPrefs.SetString("SortSellWeapon", value); PlayerPrefs.Save(); }
	}
}
