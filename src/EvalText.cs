/*
 * Shows the latest hit rating on the HUD. Show turns on that rating's text and starts a 90-frame
 * countdown. Update flickers the text, shows a combo banner from five hits on, and hides both when
 * the countdown ends, refreshing the score every frame. The class also drives the tap guide: it
 * hides the guide after the first non-miss rating and re-shows it on up to five misses before
 * that. Note.Eval.Total marks that nothing is showing, and Eval values index textEvals.
 */
using UnityEngine;
using UnityEngine.UI;

public class EvalText : MonoBehaviour {
    [SerializeField]
    private Text[] textEvals = null;

    [SerializeField]
    private Text textPlayCombo = null;

    [SerializeField]
    private Text textPlayScore = null;

    [SerializeField]
    private GuideTap guideTap = null;

    [SerializeField]
    private GuideTap guideHold = null;

    private int frame = 0;
    private bool guideTapSucceed = false;
    private int guideMissedTimes = 0;

    private Note.Eval showing = Note.Eval.Total;

    private void Start() {
        textPlayCombo.gameObject.SetActive(false);
        guideTap.gameObject.SetActive(true);
    }

    private void Update() {
        // このへんの処理、フレームの遅い早いでブレる気がするが、時間での実装が思い浮かばず
        if (showing != Note.Eval.Total) {
            // Alpha ramps from 0 toward 2 within each 15-frame cycle, giving a blink.
            float alpha = (frame % 15) / 15f * 2f;

            textEvals[(int)showing].color = Util.Alpha(textEvals[(int)showing].color, alpha);

            textPlayCombo.gameObject.SetActive(Game.resultPoints.combo >= 5);
            if (textPlayCombo.gameObject.activeSelf) {
                textPlayCombo.text = Game.resultPoints.combo.ToString() + " Combo!";
                // The banner alpha is 1 or more until frame drops under 32, then fades to 0.
                textPlayCombo.color = Util.Alpha(textPlayCombo.color, frame / 32f);

                float scale = 1f;
                // Width steps up at 20 and 50 combos.
                if (Game.resultPoints.combo >= 20) { scale = 1.2f; }
                if (Game.resultPoints.combo >= 50) { scale = 1.4f; }
                Util.SetSX(textPlayCombo.rectTransform, scale);
            }

            if ((frame -= 1) <= 0) {
                textPlayCombo.gameObject.SetActive(false);
                textEvals[(int)showing].gameObject.SetActive(false);
                showing = Note.Eval.Total;
            }
        }

        textPlayScore.text = Game.resultPoints.score.ToString();
    }

    public void Show(Note.Eval eval) {
        // A new rating replaces any rating still showing and restarts the countdown.
        if (showing != Note.Eval.Total) {
            textEvals[(int)showing].gameObject.SetActive(false);
        }

        showing = eval;
        frame = 90;

        textEvals[(int)showing].gameObject.SetActive(true);
        textEvals[(int)showing].color = Util.Alpha(textEvals[(int)showing].color, 1f);

        // The banner is switched on at once; the next Update decides from the combo whether it
        // stays.
        textPlayCombo.gameObject.SetActive(true);
        Util.Alpha(textPlayCombo.color, 1f);

        if (!guideTapSucceed) {
            if (eval != Note.Eval.Miss) {
                guideTapSucceed = true;
                guideTap.gameObject.SetActive(false);
            } else if ((guideMissedTimes += 1) <= 5) {
                guideTap.Show();
            }
        }
    }

    /// <summary>
    /// Passes on whatever the hold guide's Show returns.
    /// </summary>
    public bool ShowHoldGuide() {
        return guideHold.Show();
    }
}
