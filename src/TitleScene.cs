/*
 * Start-up logic for the title scene. It creates the sound manager, starts the ad manager, clears
 * save data stored before version 1.3, records the current app version, removes a leftover
 * downloader file and hides the banner. Play requires the remote settings to have updated and the
 * network to be reachable.
 */
using System.Globalization;
using UnityEngine;

public class TitleScene : MonoBehaviour {
    void Start() {
        SoundManager.Create();
        AdManagerAppLovin.Init();
        // A missing key reads as 0, so new installs are cleared too. For example, a stored 1.2
        // clears the data and saves the current version. Application.version must parse as a
        // float, for example "1.4".
        if(EJSaveData.GetFloat("ver", 0) < 1.3f) {
            EJSaveData.Clear();
            EJSaveData.SetFloat("ver", float.Parse(Application.version, CultureInfo.InvariantCulture));
            EJSaveData.Save();
        }
        if(EJSaveData.GetFloat("ver", 0) < float.Parse(Application.version, CultureInfo.InvariantCulture)) {
            EJSaveData.SetFloat("ver", float.Parse(Application.version, CultureInfo.InvariantCulture));
            EJSaveData.Save();
        }
        if(System.IO.File.Exists(YoutubeLight.YTDownloader.GetFilePath4())) YoutubeLight.YTDownloader.RemoveV4();
        AdManagerAppLovin.BannerHide();
    }

    void Update() {
    }

    public void OnPlay() {
        // Until the remote settings have updated, the error panel is shown with no continuation,
        // so a successful retry only closes it.
        if(RemoteSettingsManager.updated == 0) {
            NetErrorPanel.Create(null);
            return;
        }

        NetErrorPanel.Check(() => {
            TubeSearch.Load(false, false);
        });
    }

    public void OnSettings() {
        SettingsPanel.Create();
    }
}
