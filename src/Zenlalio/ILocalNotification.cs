namespace Zenlalio {
    /// <summary>
    /// 端末のローカル通知。プラットフォームごとに実装する。
    /// </summary>
    public interface ILocalNotification {
        void Initialize ();
        bool IsNotificationPermitted ();
        void OpenAppSetting ();
        void Register (int delayTime, string message, string title);
        void CancelAll ();
    }
}
