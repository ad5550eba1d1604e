/*
 * Editor implementation of ILocalNotification that does nothing and reports notifications as
 * permitted; UniLocalNotification creates the Android implementation instead.
 */
using UnityEngine;
using UnityEngine.iOS;

namespace Zenlalio {
    public class EditorLocalNotification : ILocalNotification {
        public void Initialize () {
        }

        public bool IsNotificationPermitted () {
            return true;
        }

        public void OpenAppSetting () {
        }

        public void Register (int delayTime, string message, string title) {
        }

        public void CancelAll () {
        }    
    }

}
