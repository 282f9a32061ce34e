// Stand-in of the device's local-notification plug-in: it logs and keeps what it is given,
// since there is no device here to deliver the pushes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public static readonly List<string> Scheduled = new List<string>();

	public static void Schedule(int id, string title, string message, DateTime at)
	{
		string text = id + " " + at.ToString("yyyy-MM-dd HH:mm:ss") + " " + title + ": " + message;
		Scheduled.Add(text);
		Debug.Log("LocalNotification.Schedule: " + text);
	}

	public static void CancelAll()
	{
		Scheduled.Clear();
		Debug.Log("LocalNotification.CancelAll");
	}
}
