/*
 * Schedules reminder notifications, in Japanese or English depending on the system language, timed
 * from the moment SetupNotifications runs. Init sets up the platform wrapper once and then
 * schedules. Each later SetupNotifications call cancels every pending notification and registers
 * the set again; it does nothing until Init has run.
 */
using UnityEngine;

public class LocalNotificationManager
{
	static bool initialized = false;
	const int daySec = 86400;
	const int hourSec = 3600;
	const string titleJp = "ゆーちゅビート";
	const string titleEn = "YoutuBeat";

	public static void Init()
	{
		if( initialized )
			return;

		initialized = true;
		UniLocalNotification.Initialize();
		SetupNotifications();
	}

	public static void SetupNotifications()
	{
		if( !initialized )
			return;

		// 全部解除
		UniLocalNotification.CancelAll();

		SetupDay1();
		SetupDay3();
		SetupDay7();
		SetupDay30();
	}

	static void SetupDay1()
	{
		// 23 hours, one hour short of a full day, matching the one-hour offset used for the 7- and
		// 30-day delays.
		int delay = 23 * hourSec;
		if( Application.systemLanguage == SystemLanguage.Japanese )
			UniLocalNotification.Register(delay, "今日もゆーちゅビート！", titleJp);
		else
			UniLocalNotification.Register(delay, "That's my song!", titleEn);
	}

	static void SetupDay3()
	{
	}

	static void SetupDay7()
	{
		// 7*86400-3600 = 601200 seconds.
		int delay = 7 * daySec - hourSec;
		if( Application.systemLanguage == SystemLanguage.Japanese )
			UniLocalNotification.Register(delay, "あの新曲がゆーちゅビートでプレイ可能に！", titleJp);
		else
			UniLocalNotification.Register(delay, "Let’s hit the new tune!", titleEn);
	}

	static void SetupDay30()
	{
		int delay = 30 * daySec - hourSec;
		if( Application.systemLanguage == SystemLanguage.Japanese )
			UniLocalNotification.Register(delay, "いっちょゆーちゅビートする？", titleJp);
		else
			UniLocalNotification.Register(delay, "Are you seeing anyone?", titleEn);
	}
}
