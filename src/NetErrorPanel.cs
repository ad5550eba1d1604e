/*
 * Guards work that needs the network. When the device reports no reachability, a blocking error
 * panel appears and holds the continuation; otherwise the continuation runs at once. The panel's
 * retry button checks reachability again and only on success plays a sound, runs the held
 * continuation and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetErrorPanel : MonoBehaviour {

    public delegate void NetOkCallback();
    NetOkCallback netOkCallback;

    /// <summary>
    /// Returns true when the panel was shown and the callback deferred, and false when the callback
    /// has already run. A null callback is skipped on both paths.
    /// </summary>
    public static bool Check(NetOkCallback callback) {
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            Create(callback);
            return true;
        }
        else {
            if(callback != null) callback();
            return false;
        }
    }
    
    public static void Create(NetOkCallback callback) {
        var parent= GameObject.Find("Canvas").transform;
        var panel= Instantiate(Resources.Load("Prefab/System/NetErrorPanel", typeof(NetErrorPanel)), parent) as NetErrorPanel;
        panel.netOkCallback= callback;
        return;
    }

    void Awake() {
        SoundManager.Create();
    }

    public void OnNext() {
        // While still offline, a different sound id is played and the panel stays open, so the
        // user can keep retrying.
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            SoundManager.I.SoundPlay(
                    2u,
                    0.9f,
                    1.0f);
            return;
        }

        SoundManager.I.SoundPlay(
                0u,
                0.9f,
                1.0f);
        if(netOkCallback != null) netOkCallback();
        Destroy(gameObject);
        return;
    }
}
