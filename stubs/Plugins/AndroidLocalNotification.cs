// Stand-in for the device's local-notification service: keeps and prints what is scheduled.
using System.Collections.Generic;
using UnityEngine;

namespace Zenlalio
{
	public class AndroidLocalNotification : ILocalNotification
	{
		public static List<string> scheduled = new List<string>();

		public void Initialize() => Debug.Log("LocalNotification: initialized");
		public bool IsNotificationPermitted() => true;
		public void OpenAppSetting() => Debug.Log("LocalNotification: app settings opened");

		public void Register(int delayTime, string message, string title)
		{
			scheduled.Add(delayTime + " " + title + ": " + message);
			Debug.Log("LocalNotification: in " + delayTime + " s " + title + ": " + message);
		}

		public void CancelAll()
		{
			scheduled.Clear();
			Debug.Log("LocalNotification: all cancelled");
		}
	}
}
