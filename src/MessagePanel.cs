/*
 * Shows a modal message box built from one shared prefab, placed under the scene's "Canvas"
 * object, in one of three layouts: text only, one action button, or an OK/No pair. Each factory
 * fills in the heading and body, stores the callbacks it was given and hides the buttons its
 * layout does not use. A button handler runs its stored callback and then destroys the panel, so a
 * panel reacts to at most one button press.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePanel : MonoBehaviour {
    public delegate void Callback();
    [SerializeField] Text headLine;
    [SerializeField] Text message;
    [SerializeField] Button btnAction;
    [SerializeField] Text btnActionText;
    [SerializeField] Button btnOk;
    [SerializeField] Text btnOkText;
    [SerializeField] Button btnNo;
    [SerializeField] Text btnNoText;
    Callback actionCallback;
    Callback okCallback;
    Callback noCallback;

    /// <summary>
    /// In the text-only layout all three buttons are hidden, so nothing on the panel can close it.
    /// The caller has to keep the returned reference to remove the panel later.
    /// </summary>
    public static MessagePanel CreateNoAction(string head, string message) {
        var parent= GameObject.Find("Canvas").transform;
        var panel= Instantiate(Resources.Load("Prefab/UI/PanelMessage", typeof(MessagePanel)), parent) as MessagePanel;
        panel.headLine.text= head;
        panel.message.text= message;
        panel.btnAction.gameObject.SetActive(false);
        panel.btnOk.gameObject.SetActive(false);
        panel.btnNo.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>
    /// Only the OK and No buttons are hidden here. The action button keeps whatever active state
    /// the prefab gives it.
    /// </summary>
    public static MessagePanel CreateOneAction(string head, string message, string actionText, Callback callback) {
        var parent= GameObject.Find("Canvas").transform;
        var panel= Instantiate(Resources.Load("Prefab/UI/PanelMessage", typeof(MessagePanel)), parent) as MessagePanel;
        panel.headLine.text= head;
        panel.message.text= message;
        panel.btnActionText.text= actionText;
        panel.actionCallback= callback;
        panel.btnOk.gameObject.SetActive(false);
        panel.btnNo.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>
    /// The action button is hidden and the OK and No buttons stay active. Each gets its own label
    /// and callback.
    /// </summary>
    public static MessagePanel CreateYesNo(
                string head, string message, string okText, Callback okEvent, string noText, Callback noEvent)
    {
        var parent= GameObject.Find("Canvas").transform;
        var panel= Instantiate(Resources.Load("Prefab/UI/PanelMessage", typeof(MessagePanel)), parent) as MessagePanel;
        panel.headLine.text= head;
        panel.message.text= message;
        panel.btnAction.gameObject.SetActive(false);
        panel.btnOkText.text= okText;
        panel.okCallback= okEvent;
        panel.btnNoText.text= noText;
        panel.noCallback= noEvent;
        return panel;
    }

    /// <summary>
    /// The callback runs before Destroy, and Unity destroys the object at the end of the frame. So
    /// the callback can still use this panel and the scene it sits in.
    /// </summary>
    public void OnAction() {
        actionCallback();
        Destroy(gameObject);
    }

    public void OnOk() {
        okCallback();
        Destroy(gameObject);
    }
    
    public void OnNo() {
        noCallback();
        Destroy(gameObject);
    }
}
