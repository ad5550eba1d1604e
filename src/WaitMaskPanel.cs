/*
 * Temporary mask placed under the Canvas. Create instantiates it and Init asks Util.Delay, with
 * this panel as owner, to destroy it after sec seconds, so the mask covers the UI for that long.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitMaskPanel : MonoBehaviour {

    public static WaitMaskPanel Create(float sec) {
        var parent= GameObject.Find("Canvas").transform;
        var me = Instantiate(Resources.Load("Prefab/UI/PanelWaitMask", typeof(WaitMaskPanel)), parent) as WaitMaskPanel;
        me.Init(sec);
        return me;
    }

    void Init(float sec) {
        Util.Delay(
                    this,
                    sec,
                    ()=>{
                        Destroy(gameObject);
                    }
                );
    }
}
