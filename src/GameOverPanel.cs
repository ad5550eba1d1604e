/*
 * Game-over panel whose continue button plays a rewarded ad and, when the ad finishes, runs the
 * stored continue callback once, rewinds the video 1.25 s, opens the countdown panel and removes
 * itself. The callback is static because Create stores it before the panel instance exists.
 */
using UnityEngine;

public class GameOverPanel : MonoBehaviour
{
    public delegate void Callback();

    private static Callback continueCallback;

    public static GameOverPanel Create(Callback continueCall)
    {
        continueCallback = continueCall;
        Transform parent = GameObject.Find("Canvas").transform;
        return Instantiate(Resources.Load("Prefab/UI/PanelGameOver", typeof(GameOverPanel)), parent) as GameOverPanel;
    }

    public void OnContinueAds()
    {
        // While an ad finish callback is registered, another press does nothing.
        if (AdManagerAppLovin.finishCallback != null)
        {
            return;
        }

        AdManagerAppLovin.Show(delegate (bool finished)
        {
            if (finished)
            {
                if (continueCallback != null)
                {
                    continueCallback();
                    // Cleared after the call so a later finish cannot resume twice.
                    continueCallback = null;
                }

                TubePlayer.I.Seek(-1.25f); //ロスあたりと巻戻し
                GetReadyPanel.Create();
                Destroy(gameObject);
            }
        });
    }

    public void OnExit() => TubeSearch.Load(Game.Sec() >= 45f, true);
}
