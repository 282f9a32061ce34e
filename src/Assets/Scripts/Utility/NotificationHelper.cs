/*
 * Schedules local notifications only while the NotificationLocal setting is on.
 */
using System;

/// <summary>
/// ローカルプッシュ通知 (帰城通知)
/// </summary>
public static class NotificationHelper
{
	private static int pushId;

	// 帰城通知の設定 (1:ON 0:OFF)。OFFにする時は予約済みの通知も消す
	public static void SetLocalPush(bool isOn)
	{
		if (!isOn)
		{
			// This runs before the setting is stored as 0, because LocalPushAllClear does nothing
			// once the setting is off.
			LocalPushAllClear();
		}
		PlayerPrefsHelper.NotificationLocal = isOn ? 1 : 0;
	}

	public static void LocalPush(string message, DateTime date)
	{
		if (PlayerPrefsHelper.NotificationLocal == 0)
		{
			return;
		}
		// pushId is static and starts at 0, so the IDs restart at 1 each time the process starts.
		pushId++;
		LocalNotification.Schedule(pushId, def.GameSystem.ApplicationName, message, date);
	}

	public static void LocalPushAllClear()
	{
		if (PlayerPrefsHelper.NotificationLocal == 0)
		{
			return;
		}
		LocalNotification.CancelAll();
	}
}
