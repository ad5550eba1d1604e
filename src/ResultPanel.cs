/*
 * Result screen for a finished run. Create instantiates the prefab and calls ShowResult at once.
 * ShowResult fills in the counts, merges the run into the video's stored note data (max combo,
 * best score, grade, play count), raises the global play count and saves. Start then reveals the
 * rows one at a time, then the badges, buttons and grade label, while Update makes the full-combo
 * and new-record labels blink. The buttons replay after the ad manager's check, return to search
 * (possibly setting a rating flag), or share a text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour {
    [SerializeField] Text textResult;
    [SerializeField] Text[] textResultItems;
    [SerializeField] Text[] textResultItemsCount;
    [SerializeField] Text textFullCombo;
    [SerializeField] Text textNewRecord;
    [SerializeField] Button buttonRetry;
    [SerializeField] Button buttonNext;
    [SerializeField] Button buttonShare;
    [SerializeField] Text[] textGrades;
    [SerializeField] Image[] imageGrades;
    /// <summary>
    /// The order must match the textResultItems and textResultItemsCount arrays. Total is the row
    /// count that Start loops over.
    /// </summary>
    public enum UIResultItem {
        Perfect,
        Great,
        Good,
        Miss,
        MaxCombo,
        Score,

        Total
    }
    ResultPoints resultPoints;

    public static ResultPanel Create(ResultPoints resultPts, string vid) {
        var parent= GameObject.Find("Canvas").transform;
        var panel = Instantiate(Resources.Load("Prefab/UI/PanelResult", typeof(ResultPanel)), parent) as ResultPanel;
        panel.ShowResult(resultPts, vid);
        return panel;
    }

    /// <summary>
    /// This runs inside Create, before Start, so resultPoints is set before Start's coroutine and
    /// Update read it.
    /// </summary>
    void ShowResult(ResultPoints resultPts, string vid){
        resultPoints= resultPts;
        textResultItemsCount[(int)UIResultItem.Perfect].text= resultPoints.Get(Note.Eval.Perfect).ToString();
        textResultItemsCount[(int)UIResultItem.Great].text= resultPoints.Get(Note.Eval.Great).ToString();
        textResultItemsCount[(int)UIResultItem.Good].text= resultPoints.Get(Note.Eval.Good).ToString();
        textResultItemsCount[(int)UIResultItem.Miss].text= resultPoints.Get(Note.Eval.Miss).ToString();
        textResultItemsCount[(int)UIResultItem.MaxCombo].text= resultPoints.maxCombo.ToString();
        textResultItemsCount[(int)UIResultItem.Score].text= resultPoints.score.ToString();
        var notesData= VideoNotesData.Get(vid);

		// Only when analyzePlay is set are the recorded notes saved as CSV into the video's note
		// data.
		if(Game.analyzePlay){
           	notesData.csvNotes= Game.GetSaveCsvNotes();
		}

        textFullCombo.gameObject.SetActive(resultPoints.Get(Note.Eval.Miss) == 0);
        if(notesData.maxCombo < resultPoints.maxCombo) notesData.maxCombo = resultPoints.maxCombo;
        // A stored best score of 0 counts as never scored, so the run's score is copied in first.
        // The next comparison is then false, and a first play shows no new-record label.
        if(notesData.bestScore == 0) notesData.bestScore= resultPoints. score;
		if(notesData.bestScore < resultPoints.score) {
            //ハイスコア更新
            notesData.bestScore= resultPoints.score;
            textNewRecord.gameObject.SetActive(true);
        }
        else textNewRecord.gameObject.SetActive(false);

        // The grade starts at C and each check can only raise it. With 100 notes, 40 misses (0.4)
        // stays C, 20 misses (0.2) gives B, 4 misses (0.04) gives A, and 0 misses gives S.
        resultPoints.grade = ResultPoints.Grade.C;
        if((float)resultPoints.Get(Note.Eval.Miss)/resultPoints.GetNotesTotal() <= 0.3f) resultPoints.grade = ResultPoints.Grade.B;
        if((float)resultPoints.Get(Note.Eval.Miss)/resultPoints.GetNotesTotal() <= 0.05f) resultPoints.grade = ResultPoints.Grade.A;
        if(resultPoints.Get(Note.Eval.Miss) == 0) resultPoints.grade = ResultPoints.Grade.S;
        // The stored grade keeps the best value, compared as the enum's integer, which runs None,
        // C, B, A, S.
        if(notesData.grade < (int)resultPoints.grade) notesData.grade = (int)resultPoints.grade;
        notesData.plays++;
        notesData.Set();

        EJSaveData.AddInt(1, "totalPlays");
        EJSaveData.Save();
    }

    /// <summary>
    /// Everything is hidden first. The six rows then appear every 0.4 s, the last one at 2.4 s, and
    /// the badges, buttons and grade label follow 0.8 s later at 3.2 s.
    /// </summary>
    IEnumerator Start() {
        for(int i= 0; i < (int)UIResultItem.Total; i++) {
            textResultItems[i].enabled= textResultItemsCount[i].enabled= false;
        }
        // This uses the label's enabled state, while ShowResult set whether its object is active.
        // A badge appears only when both are on.
        textFullCombo.enabled= textNewRecord.enabled= false;
        buttonNext.gameObject.SetActive(false);
        buttonRetry.gameObject.SetActive(false);
        buttonShare.gameObject.SetActive(false);
        for(int i= 0; i < (int)UIResultItem.Total; i++) {
            yield return new WaitForSeconds(0.4f);
             textResultItems[i].enabled= textResultItemsCount[i].enabled= true;
        }
        yield return new WaitForSeconds(0.8f);
        textFullCombo.enabled= textNewRecord.enabled= true;
        buttonNext.gameObject.SetActive(true);
        buttonRetry.gameObject.SetActive(true);
        buttonShare.gameObject.SetActive(true);
        textGrades[(int)resultPoints.grade].gameObject.SetActive(true);
        foreach(var image in imageGrades) image.gameObject.SetActive(true);
    }

    int frame;
    void Update() {
        if(resultPoints == null) return;

        // Alpha falls over 30 frames and then jumps back: frame 0 gives 1.0, frame 15 gives 0.5,
        // frame 29 about 0.03, and frame 30 gives 1.0 again.
        float alpha= 1.0f - frame%30 / 30.0f;
        textFullCombo.color= Util.Alpha(textFullCombo.color, alpha);
        textNewRecord.color= Util.Alpha(textNewRecord.color, alpha);
        frame++;
    }

    bool flagNewRecord;
    public void OnResultRetry() {
        // A press is ignored while an ad callback is pending, so a replay cannot be requested
        // twice.
        if(AdManagerAppLovin.finishCallback != null)return;

        AdManagerAppLovin.CheckAndShow(
                (bool finished) => {
                    PlayScene.LoadPlay();
                }
            );
    }

    public void OnResultNext() {
        // The rating flag is considered only if the user has not been asked and has at least 3
        // plays in total. It turns on when the miss ratio is at most 0.05, or at most 0.1 with a
        // new record. For example, 8 misses in 100 notes sets it only with a new record.
        if(!ReviewManager.AlreadyAsked() && EJSaveData.GetInt("totalPlays", 0) >= 3) {
            TubeSearch.rateUs = false;
            float missRatio= resultPoints.Get(Note.Eval.Miss) / (float)resultPoints.GetNotesTotal();
            if(missRatio <= 0.05f) {
                TubeSearch.rateUs = true;
            }
            if(textNewRecord.gameObject.activeSelf && missRatio <= 0.1f) {
                TubeSearch.rateUs = true;
            }
        }
        TubeSearch.Load(true, true);
    }

    public void OnResultShare() {
        // Resetting frame restarts the blink from full opacity.
        frame= 0;
        // The shared text has the title, max combo and score, then a hashtag and link chosen by
        // the system language, then the video id as a query parameter.
        string text= EJSaveData.GetString("videoTitle", string.Empty) + "\n"
                        + resultPoints.maxCombo + "combo "
                        + resultPoints.score + "pts!\n";
        if(Application.systemLanguage == SystemLanguage.Japanese) {
            text+= "#YoutuBeat ユーチューブｘ音ゲーｘスピード ";
            text+= "https://share.example/youtubeat-jp/";
        }
        else{
            text+= "#YoutuBeat YouTube Rhythm Speed! ";
            text+= "https://share.example/youtubeat-en/";
        }
        text+= "?vid=" + EJSaveData.GetString("vid", string.Empty) + "\n";
        SocialManager.Share(text);
    }
}
