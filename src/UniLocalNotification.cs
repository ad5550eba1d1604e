/*
 * Static front for local notifications that always creates the Zenlalio Android implementation.
 * Initialize must run before any other call, since every method uses the field it sets. Callers
 * pass Register a delay in seconds.
 */
using UnityEngine;

public class UniLocalNotification {

    private static Zenlalio.ILocalNotification notification;

    public static void Initialize () {
        notification = new Zenlalio.AndroidLocalNotification();
        notification.Initialize ();
    }

    public static bool IsLocalNotificationPermitted () {
        return notification.IsNotificationPermitted ();
    }

    public static void OpenAppSetting () {
        notification.OpenAppSetting ();
    }

    public static void Register (int delayTime, string message, string title = "") {
        notification.Register (delayTime, message, title);
    }

    public static void CancelAll () {
        notification.CancelAll ();
    }
}
