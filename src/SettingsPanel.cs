/*
 * Settings screen with level and speed buttons, highlighted the same way as on the play-mode
 * panel. Start repaints all six buttons from the saved settings, and each handler saves its choice
 * and calls Start directly to repaint. Two more buttons open external pages, and Back saves and
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour {
    [SerializeField] Button bGameEasy;
    [SerializeField] Button bGameNormal;
    [SerializeField] Button bGameHard;
    [SerializeField] Button bSpd10;
    [SerializeField] Button bSpd15;
    [SerializeField] Button bSpd20;
    Color buttonNormalColor;
    Color buttonPressedColor;

    public static SettingsPanel Create() {
        var parent= GameObject.Find("Canvas").transform;
        return Instantiate(
                    Resources.Load("Prefab/UI/PanelSettings", typeof(SettingsPanel)),
                    parent) as SettingsPanel;
    }

    /// <summary>
    /// The colours are read once here, because Start is called again by every handler after the
    /// buttons have been repainted.
    /// </summary>
    void Awake() {
        buttonNormalColor= bGameEasy.colors.normalColor;
        buttonPressedColor= bGameEasy.colors.pressedColor;
    }

    /// <summary>
    /// Both groups are reset to the normal colour, then one button per group is marked as pressed.
    /// An unknown value is logged and leaves its group unmarked.
    /// </summary>
    void Start() {
        var level= Game.GetLevel();
        Util.SetColor(bGameEasy, buttonNormalColor);
        Util.SetColor(bGameNormal, buttonNormalColor);
        Util.SetColor(bGameHard, buttonNormalColor);
        switch(level) {
        default:
            Debug.LogError(level);
            break;
        case Game.Level.Easy:
            Util.SetColor(bGameEasy, buttonPressedColor);
            break;
        case Game.Level.Normal:
            Util.SetColor(bGameNormal, buttonPressedColor);
            break;
        case Game.Level.Hard:
            Util.SetColor(bGameHard, buttonPressedColor);
            break;
        }

        var speed= Game.GetSpeed();
        Util.SetColor(bSpd10, buttonNormalColor);
        Util.SetColor(bSpd15, buttonNormalColor);
        Util.SetColor(bSpd20, buttonNormalColor);
        switch(speed) {
        default:
            Debug.LogError(speed);
            break;
        case Game.Speed.x10:
            Util.SetColor(bSpd10, buttonPressedColor);
            break;
        case Game.Speed.x15:
            Util.SetColor(bSpd15, buttonPressedColor);
            break;
        case Game.Speed.x20:
            Util.SetColor(bSpd20, buttonPressedColor);
            break;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so Save still runs and stores the settings
    /// written by the handlers.
    /// </summary>
    public void OnBack() {
        Destroy(gameObject);
        EJSaveData.Save();
        return;
    }

    public void OnLevelEasy() {
        EJSaveData.SetInt("GameLevel", (int)Game.Level.Easy);
        Start();
    }

    public void OnLevelNormal() {
        EJSaveData.SetInt("GameLevel", (int)Game.Level.Normal);
        Start();
    }

    public void OnLevelHard() {
        EJSaveData.SetInt("GameLevel", (int)Game.Level.Hard);
        Start();
    }

    public void OnSpeed10() {
        EJSaveData.SetInt("GameSpeed", (int)Game.Speed.x10);
        Start();
    }

    public void OnSpeed15() {
        EJSaveData.SetInt("GameSpeed", (int)Game.Speed.x15);
        Start();
    }

    public void OnSpeed20() {
        EJSaveData.SetInt("GameSpeed", (int)Game.Speed.x20);
        Start();
    }

    /// <summary>
    /// Opens the page in the system browser.
    /// </summary>
    public void OnInformations() {
        Application.OpenURL("https://info.example/youtubeat");
    }

    public void OnPrivacy() {
        Application.OpenURL("http://privacy.example/privacy-policy/");
    }

}
