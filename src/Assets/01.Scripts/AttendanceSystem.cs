/*
 * Keeps daily attendance and time away in PlayerPrefs. OnGameStart reads the quit time that
 * OnGameQuit saved in round-trip format and stores the seconds since then for GetTimeSpan. On the
 * first start of a new calendar day, it also raises the attendance quest counters.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class AttendanceSystem
{
	private const string dayFormat = "yyyy-MM-dd";

	private static int timeSpan;

	public static void OnGameStart()
	{
		DateTime now = DateTime.Now;
		string quitTime = PlayerPrefs.GetString("att_quit", string.Empty);
		if (quitTime.Length == 0)
			timeSpan = 0;
		else
			timeSpan = (int)(now - DateTime.Parse(quitTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)).TotalSeconds;

		string today = now.ToString(dayFormat, CultureInfo.InvariantCulture);
		string lastDay = PlayerPrefs.GetString("att_day", string.Empty);
		if (lastDay == today)
			return;

		PlayerData.Quest_TodayFirstAttendance = 1;
		PlayerData.Quest_AccumulateAttendance++;
		// The streak grows only when the saved day is exactly yesterday's string. Any gap, or no
		// saved day at all, resets it to 1.
		if (lastDay == now.AddDays(-1).ToString(dayFormat, CultureInfo.InvariantCulture))
			PlayerData.Quest_ContinuousAttendance++;
		else
			PlayerData.Quest_ContinuousAttendance = 1;

		PlayerPrefs.SetString("att_day", today);
		PlayerPrefs.Save();
	}

	public static void OnGameQuit()
	{
		PlayerPrefs.SetString("att_quit", DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	// 지난 접속부터 지난 시간 (초)
	public static int GetTimeSpan()
	{
		return timeSpan;
	}
}
