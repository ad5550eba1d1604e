/*
 * Pre-play screen for the video whose id, title and length are stored in EJSaveData under "vid",
 * "videoTitle" and "videoTime". On Start it reads the button colours from the Easy button,
 * highlights the current level and speed, shows the stored best score and requests six related
 * videos. Their thumbnails are downloaded into the relatedImages slots by coroutines. The level,
 * speed and favourite buttons write to EJSaveData and call Setup again to refresh the highlights.
 * Play goes through the network check, records the video in the play history and loads the play
 * scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayModePanel : MonoBehaviour {
    [SerializeField] Text videoTitle;
    [SerializeField] Text likeText;
    [SerializeField] Text timeText;
    [SerializeField] Text bestScore;
    [SerializeField] Button bGameEasy;
    [SerializeField] Button bGameNormal;
    [SerializeField] Button bGameHard;
    [SerializeField] Button bSpd10;
    [SerializeField] Button bSpd15;
    [SerializeField] Button bSpd20;
    [SerializeField] Image[] relatedImages;
    /// <summary>
    /// Both fields start at the Total sentinel, so the first Setup always sees a change and paints
    /// both groups. Later calls repaint a group only when its setting changed.
    /// </summary>
    Game.Level lastLevel = Game.Level.Total;
    Game.Speed lastSpeed = Game.Speed.Total;

    Color buttonNormalColor;
    Color buttonPressedColor;

    public static PlayModePanel Create() {
        var parent= GameObject.Find("Canvas").transform;
        return Instantiate(
                    Resources.Load("Prefab/UI/PanelPlayMode", typeof(PlayModePanel)),
                    parent) as PlayModePanel;
    }

    void Start() {
        // The colours must be read before Setup, because Setup uses them for every highlight.
        buttonNormalColor= bGameEasy.colors.normalColor;
        buttonPressedColor= bGameEasy.colors.pressedColor;
        Setup();

        var vid= EJSaveData.GetString("vid", string.Empty);
        var notesData= VideoNotesData.Get(vid);
        bestScore.text= "Best " + notesData.bestScore + " : MaxCombo " + notesData.maxCombo;

        videoTitle.text= EJSaveData.GetString("videoTitle", string.Empty);
        timeText.text= EJSaveData.GetString("videoTime", string.Empty);

        TubeSearch.youtubeAPI.SearchRelated(
                    vid,
                6,
                YoutubeAPIManager.YoutubeSearchOrderFilter.none,
                YoutubeAPIManager.YoutubeSafeSearchFilter.moderate,
                OnRelatedResult);
    }

    /// <summary>
    /// On a download error the prefab's placeholder sprite is kept. The texture starts at the
    /// placeholder's size, and LoadImageIntoTexture resizes it to the downloaded image. The sprite
    /// then covers the whole texture, with a centre pivot and 100 pixels per unit.
    /// </summary>
    IEnumerator DownloadThumb(Image uiImage, string url) {
        var www= new WWW(url);
        yield return www;
        if(!string.IsNullOrEmpty(www.error)) yield break;
        var thumb= new Texture2D(
                (int)uiImage.sprite.rect.width,
                (int)uiImage.sprite.rect.height);
        www.LoadImageIntoTexture(thumb);
        uiImage.sprite= Sprite.Create(
                    thumb,
                    new Rect(0.0f, 0.0f, thumb.width, thumb.height),
                    new Vector2(0.5f, 0.5f),
                    100.0f);
    }

    void OnRelatedResult(YoutubeData[] results) {
        if(results == null) return;
        // The loop is bounded by both arrays. With 4 image slots and 6 results, only 4 downloads
        // start; with 6 slots and 2 results, 4 slots keep their placeholders.
        for (int i= 0; i < relatedImages.Length && i < results.Length; i++) {
            StartCoroutine(DownloadThumb(relatedImages[i], results[i].snippet.thumbnails.defaultThumbnail.url));
        }
    }

    void Setup() {
        var playHistory= PlayHistory.Get();

        // The like label is cyan when the current video is a favourite and grey otherwise. OnLike
        // relies on this call to repaint it.
        likeText.color= playHistory.IsFavorite(EJSaveData.GetString("vid", string.Empty))?
                        Color.cyan: Color.gray;

        var level= Game.GetLevel();
        if(lastLevel != level) {
            lastLevel= level;
            Util.SetColor(bGameEasy, buttonNormalColor);
            Util.SetColor(bGameNormal, buttonNormalColor);
            Util.SetColor(bGameHard, buttonNormalColor);

            // A level outside Easy, Normal and Hard is logged as an error and leaves all three
            // buttons in the normal colour.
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
        }

        var speed= Game.GetSpeed();
        if(lastSpeed != speed) {
            lastSpeed= speed;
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

    }

    public void OnBack() {
        Destroy(gameObject);
        EJSaveData.Save();
        return;
    }

    public void OnPlay() {
        // The whole play path runs inside the network check. When offline it waits until a retry
        // succeeds.
        NetErrorPanel.Check(() => {
            var playHistory = PlayHistory.Get();
            var vid= EJSaveData.GetString("vid", string.Empty);
            // Note data is created only the first time a video is played. It copies the id and the
            // stored title, and keeps any existing scores for later plays.
            if(!playHistory.IsInHistory(vid)){
                //楽曲情報作成
                var noteData= VideoNotesData.Get(vid);
                noteData.vid= vid;
                noteData.title= EJSaveData.GetString("videoTitle", string.Empty);
                noteData.Set();
            }

            // Saving before the scene load makes sure the history entry and any new note data are
            // stored.
            playHistory.AddHistory(vid);
            EJSaveData.Save();
            PlayScene.LoadPlay();
        });
    }

    public void OnLike() {
        var playHistory= PlayHistory.Get();
        var vid= EJSaveData.GetString("vid", string.Empty);
        var isFavorite= playHistory.IsFavorite(vid);
        playHistory.SetFavorite(vid, !isFavorite);
        EJSaveData.Save();
        Setup();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the rest of this method still runs after
    /// OnBack. The related search then starts for the same stored id.
    /// </summary>
    public void OnRelated() {
        OnBack();
        var vid= EJSaveData.GetString("vid", string.Empty);
        TubeSearch.I.OnRelated(vid);
    }

    /// <summary>
    /// Each level and speed handler writes one setting. Setup then sees it differ from lastLevel or
    /// lastSpeed and repaints only that group.
    /// </summary>
    public void OnLevelEasy() {
        EJSaveData.SetInt("GameLevel", (int)Game.Level.Easy);
        Setup();
    }

    public void OnLevelNormal() {
        EJSaveData.SetInt("GameLevel", (int)Game.Level.Normal);
        Setup();
    }

    public void OnLevelHard() {
        EJSaveData.SetInt("GameLevel", (int)Game.Level.Hard);
        Setup();
    }

    public void OnSpeed10() {
        EJSaveData.SetInt("GameSpeed", (int)Game.Speed.x10);
        Setup();
    }

    public void OnSpeed15() {
        EJSaveData.SetInt("GameSpeed", (int)Game.Speed.x15);
        Setup();
    }

    public void OnSpeed20() {
        EJSaveData.SetInt("GameSpeed", (int)Game.Speed.x20);
        Setup();
    }
}
