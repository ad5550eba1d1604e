/*
 * Runs a rhythm-runner round timed by video playback. Start sets the level limit, loads stored
 * note timings from CSV (or flags the round for analysis when none parse) and starts the video.
 * LateUpdate walks the notes array, creating each playable note notePrepareSec ahead of its time
 * from a seeded random draw whose variety grows with level and play time, and stores it in
 * tapNotes at the same index. Update follows behind with playIndex, waiting for each created note
 * to report its tap and raising fever with the combo. A Terminate note stops both walks, and a
 * result panel opens when the video ends.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Game : MonoBehaviour
{
    [SerializeField] GameObject panelEdit;
    [SerializeField] GameObject panelEditPause;
    [SerializeField] UIExButtonState btnTapNote;
    [SerializeField] UIExButtonState btnFastNote;
    [SerializeField] UIExButtonState btnSlowNote;
    [SerializeField] UIExButtonState btnZoomNote;
    [SerializeField] UIExButtonState btnCrossNote;

    [SerializeField] GameObject panelPlay;
    [SerializeField] GameObject panelPlayPause;
    [SerializeField] Text textPauseAdjustFrame;
    [SerializeField] UIExButtonState btnPlayTouch;

    // Note data
    Note[] notes;
    /// <summary>
    /// Parallel to notes: the playable object made for notes[i] sits at tapNotes[i]. It stays null
    /// for entries that the level leaves out or that are not yet prepared.
    /// </summary>
    TapNote[] tapNotes;
    /// <summary>
    /// noteIndex is the next entry LateUpdate prepares; playIndex is the next prepared entry Update
    /// waits on, so playIndex trails noteIndex.
    /// </summary>
    int noteIndex;
    int playIndex;
    /// <summary>
    /// Seeded from GetVidKey, which is derived from the saved video id alone.
    /// </summary>
    Rand noteRand;

    public static ResultPoints resultPoints;
    ResultPanel resultPanel;

    /// <summary>
    /// Seconds of video time before its hit time that a note object is created.
    /// </summary>
    public const float notePrepareSec = 3.0f;

    public static Game I { get; private set; }

    /// <summary>
    /// Everything timed through Sec follows the video player's adjusted time, not frame time.
    /// </summary>
    public static float Sec() => TubePlayer.I.adjustedSec;
    public static int frame { get; private set; }

    void Awake()
    {
        I = this;
        frame = 0;
        Application.targetFrameRate = 60;
        SoundManager.Create();
    }

    void Start()
    {
        // Datas
        switch (GetLevel())
        {
            // Maps the saved level to noteLvlLimiter. Notes whose lvl is at or above it are left
            // out, and Easy and Normal share the value 2.
            case Level.Easy:
                noteLvlLimiter = 2;
                break;
            default:
                Debug.LogError(GetLevel());
                break;
            case Level.Normal:
                noteLvlLimiter = 2;
                break;
            case Level.Hard:
                noteLvlLimiter = 3;
                break;
            case Level.Crazy:
                noteLvlLimiter = 4;
                break;
        }

        panelPlay.SetActive(true);
        panelEdit.SetActive(false);

        resultPoints = new ResultPoints();
        // Fixed-size buffers. LoadNotes replaces notes with an array sized to the CSV, while
        // tapNotes keeps 8192 entries.
        notes = new Note[8192];
        tapNotes = new TapNote[8192];
        noteRand = new Rand(GetVidKey());

        // Notes
        VideoNotesData videoData = VideoNotesData.Get(EJSaveData.GetString("vid"));
        // With no stored CSV the round runs in analysis mode; the flag is handed to PlayVideo.
        analyzePlay = string.IsNullOrEmpty(videoData.csvNotes);

        if (!analyzePlay)
        {
            // A stored CSV that fails to parse is analyzed again.
            analyzePlay = LoadNotes(EJSaveData.GetString("vid"));
        }

        // A zero delta only applies and displays the saved timing offset.
        UpdateAdjust(0);

        evalText = GetComponent<EvalText>();

        // Movie
        TubePlayer.I.PlayVideo(EJSaveData.GetString("vid", "rJnICByeL8Q"), analyzePlay);
    }

    void Update()
    {
        // frame counts Update calls since Awake. Below, playIndex first steps past entries the
        // level leaves out, since they never get a tapNote, then waits on the next prepared note
        // until its CheckTap succeeds.
        frame++;

        // Skip unplayable scenes by level
        while (notes[playIndex].lvl >= noteLvlLimiter && tapNotes[playIndex] == null)
            playIndex++;

        // Play notes!
        if (tapNotes[playIndex] != null && tapNotes[playIndex].CheckTap())
        {
            // Fever is rebuilt from the combo: 10 gives 1, 30 gives 2, 100 gives 3. For example,
            // combo 29 to 30 raises fever from 1 to 2 and fires the charge effect, while a combo
            // reset lowers fever with no effect.
            playIndex++;
            var prevFever = fever;
            fever = 0;

            if (resultPoints.combo >= 10) fever = 1;
            if (resultPoints.combo >= 30) fever = 2;
            if (resultPoints.combo >= 100) fever = 3;
            if (fever > prevFever)
                // Effect
                ECharge.Create(Runner.I.transform, 10f, 16);
        }
    }

    void LateUpdate()
    {
        // noteIndex stays on Terminate, so this branch repeats every frame until the video has
        // stopped or is within 0.5 s of its end, and the result panel is created once.
        if (notes[noteIndex].type == Note.Type.Terminate)
        {
            // Terminate!
            if (resultPanel == null && !TubePlayer.I.GetPause())
            {
                // video end check
                if (TubePlayer.I.videoPlayer.isPlaying == false ||
                    Util.Time(TubePlayer.I.videoPlayer) >= Util.TotalTime(TubePlayer.I.videoPlayer) - 0.5f)
                {
                    resultPanel = ResultPanel.Create(resultPoints, TubePlayer.I.videoID);
                }
            }
            return;
        }

        // Normal play
        if (notes[noteIndex].type == Note.Type.None)
        {
            // noteIndex is not advanced, so preparation waits on this entry.
            return;
        }

        var noteSec = notes[noteIndex].sec;
        // At most one entry is prepared per frame, once video time is within notePrepareSec of it.
        // For example, a note at 20 s is created when Sec reaches 17 s.
        if (noteSec > Sec() + notePrepareSec)
        {
            // Notes are not ready yet
            return;
        }

        // Simulate to make playable notes
        if (notes[noteIndex].lvl < noteLvlLimiter)
        {
            // The single draw randi, scaled by 1/Rand.iMax into randf, decides every choice for
            // this note.
            var type = notes[noteIndex].type;
            var randi = noteRand.i();
            var randf = randi * (1f / Rand.iMax);

            // The enum value weights difficulty: Easy 0, Normal 1, Hard 2, Crazy 3. Easy becomes
            // 0.1 so the product below is not zero.
            var level = (float)GetLevel();
            if (level <= 0) level = 0.1f;

            // Lookahead reads the following entries; the Terminate test keeps pattern notes away
            // from the last note.
            var nextType = notes[noteIndex + 1].type;
            var nextInterval = notes[noteIndex + 1].sec - noteSec;
            var prevType = noteIndex > 0 ? notes[noteIndex - 1].type : Note.Type.None;
            bool placed = false;

            // The weak set is taken when level × clamp01(Sec − 10) is below randf × 4. During the
            // first 10 s the left side is 0, so it is nearly always weak. Later, Hard (2) goes
            // weak only when randf is above 0.5, and Easy (0.1) when it is above 0.025.
            if (level * Mathf.Clamp01(Sec() - 10f) < randf * 4f)
            {
                // よわい
                if (nextType != Note.Type.Terminate)
                {
                    // A long note is held for 0.3 to 0.7 s. It needs 0.8 s before the next note
                    // and a previous source entry that is not Long. randi % 4 picks long on 0 and
                    // lane change on 1.
                    if (nextInterval >= 0.8f && randi % 4 == 0 && prevType != Note.Type.Long)
                    {
                        tapNotes[noteIndex] = LongNote.Create(noteSec, noteSec + 0.3f + randf * 0.4f);
                        placed = true;
                    }
                    else if (nextInterval >= 0.4f && randi % 4 == 1)
                    {
                        // LaneChange test
                        tapNotes[noteIndex] = LaneChangeNote.CreateNote(noteSec);
                        // currentLane tracks the lane after this note, wrapping over maxLanes as
                        // 0, 1, 0…
                        currentLane = (currentLane + 1) % maxLanes;
                        placed = true;
                    }
                }

                if (!placed)
                {
                    // Fallback maps the source type straight to a plain, slow or fast tap.
                    switch (type)
                    {
                        default:
                        case Note.Type.Tap:
                            tapNotes[noteIndex] = TapNote.Create(noteSec);
                            break;
                        case Note.Type.Slow:
                            tapNotes[noteIndex] = TapNote.CreateSlow(noteSec);
                            break;
                        case Note.Type.Fast:
                            tapNotes[noteIndex] = TapNote.CreateFast(noteSec);
                            break;
                    }
                }
            }
            else
            {
                if (nextType != Note.Type.Terminate)
                {
                    // Jumps need 0.8 s of free time; the 0x4000 bit of randi chooses spike or pit.
                    if (nextInterval >= 0.8f && randi % 5 == 1)
                    {
                        if ((randi & 0x4000) == 0)
                            tapNotes[noteIndex] = JumpSpikeNote.CreateJump(noteSec);
                        else
                            tapNotes[noteIndex] = JumpPitNote.CreateJump(noteSec);
                        placed = true;
                    }
                    else if (nextInterval >= 0.8f && randi % 4 == 0 && prevType != Note.Type.Long)
                    {
                        tapNotes[noteIndex] = LongNote.Create(noteSec, noteSec + 0.3f + randf * 0.4f);
                        placed = true;
                    }
                    else if (nextInterval >= 0.4f && randi % 4 == 1)
                    {
                        // Shifted bits pick rail, pit or wall apart from the low bits tested by
                        // randi % 4.
                        switch ((randi >> 8) % 3)
                        {
                            case 0: // Rail
                                tapNotes[noteIndex] = LaneChangeNote.CreateNote(noteSec);
                                break;
                            case 1: // Pit
                                tapNotes[noteIndex] = LaneChangePit.CreatePit(noteSec);
                                break;
                            case 2: // Wall
                                tapNotes[noteIndex] = LaneChangeWall.CreateWall(noteSec);
                                break;
                        }
                        currentLane = (currentLane + 1) % maxLanes;
                        placed = true;
                    }
                    else if (nextInterval >= 0.45f && randi % 6 == 2)
                    {
                        tapNotes[noteIndex] = PunchNote.CreatePunch(noteSec);
                        placed = true;
                    }
                    else if (notes[noteIndex + 1].type == Note.Type.Tap &&
                             notes[noteIndex + 2].type == Note.Type.Tap)
                    {
                        // A rapid triple needs three Tap entries whose two gaps differ by at most
                        // 5% and are no longer than 0.35 s. For example, gaps of 0.30 and 0.30
                        // give test 0 and qualify, while 0.30 and 0.25 give 0.2 and do not.
                        float cur_interval = notes[noteIndex + 2].sec - notes[noteIndex + 1].sec;
                        if (nextInterval <= 0.35f)
                        {
                            float test = nextInterval / cur_interval - 1f;
                            if (test.Sqr() <= 0.05f.Sqr())
                            {
                                tapNotes[noteIndex] = RapidNote.Create(notes[noteIndex].sec, 1.6f);
                                // The triple consumes three entries: noteIndex moves twice here
                                // and once at the end, so the next frame starts after the third.
                                noteIndex++;
                                tapNotes[noteIndex] = RapidNote.Create(notes[noteIndex].sec, 1.3f);
                                noteIndex++;
                                tapNotes[noteIndex] = RapidNote.Create(notes[noteIndex].sec, 1f);
                                placed = true;
                            }
                        }
                    }

                    // The moving floor sits halfway to the next note, only on Hard or above and
                    // only when no pattern was placed. It does not set placed, so a tap variant is
                    // still created for this entry.
                    if (!placed && GetLevel() >= Level.Hard && nextInterval >= 0.5f &&
                        notes[noteIndex + 1].type == Note.Type.Tap)
                    {
                        MoveFloor.Create(currentLane, (MoveFloor.Type)((randi >> 5) % 4),
                            noteSec + nextInterval * .5f);
                    }
                }

                if (!placed)
                {
                    switch (type)
                    {
                        default:
                        case Note.Type.Tap:
                            // randi % 8 gives zoom, fall, flip and slide two values each.
                            switch (randi % 8)
                            {
                                // Zoom 25
                                case 0:
                                case 1:
                                    tapNotes[noteIndex] = ZoomNote.CreateZoom(noteSec);
                                    break;
                                // Fall
                                case 2:
                                case 3:
                                    tapNotes[noteIndex] = FallNote.CreateFall(noteSec);
                                    break;
                                // Flip
                                case 4:
                                case 5:
                                    tapNotes[noteIndex] = FlipNote.CreateFlip(noteSec);
                                    break;
                                // Slide
                                case 6:
                                case 7:
                                    tapNotes[noteIndex] = SlideNote.CreateSlide(noteSec);
                                    break;
                                default:
                                    tapNotes[noteIndex] = TapNote.Create(noteSec);
                                    break;
                            }

                            break;
                        case Note.Type.Fast:
                        case Note.Type.Slow:
                            // randi % 10 gives Fast and Slow two values each and Stop and Accel
                            // three each.
                            switch (randi % 10)
                            {
                                // Fast
                                case 1:
                                case 0:
                                    tapNotes[noteIndex] = TapNote.CreateFast(noteSec);
                                    break;
                                // Slow
                                case 3:
                                case 2:
                                    tapNotes[noteIndex] = TapNote.CreateSlow(noteSec);
                                    break;
                                // Stop
                                case 4:
                                case 5:
                                case 6:
                                    tapNotes[noteIndex] = StopNote.CreateStop(noteSec);
                                    break;
                                // Accel
                                case 7:
                                case 8:
                                case 9:
                                    tapNotes[noteIndex] = AccelNote.CreateAccel(noteSec);
                                    break;
                            }

                            break;
                    }
                }
            }
        }

        // Advances whether or not a playable note was created.
        noteIndex++;
    }

    /// <summary>
    /// Records each judged result in resultPoints, which supplies the combo read by Update, and
    /// shows it on screen.
    /// </summary>
    public void SetEvaluation(Note.Eval eval)
    {
        resultPoints.Add(eval);
        evalText.Show(eval);
    }

    #region UI

    /// <summary>
    /// Pauses only when the player is not already paused, so repeated presses don't stack.
    /// </summary>
    public void OnPlayPause()
    {
        if (!TubePlayer.I.GetPause())
        {
            TubePlayer.I.SetPause(true);
            panelPlayPause.SetActive(true);
        }
    }

    public void OnPlayPauseContinue()
    {
        TubePlayer.I.SetPause(false);
        panelPlayPause.SetActive(false);
    }

    /// <summary>
    /// Passes whether at least 45 s of video have been played.
    /// </summary>
    public void OnPlayPauseExit() => TubeSearch.Load(Sec() >= 45f, true);

    public void OnPlayAdjustPlus() => UpdateAdjust(+1);
    public void OnPlayAdjustMinus() => UpdateAdjust(-1);

    /// <summary>
    /// The local frame here is the saved offset, not the static frame counter. It is kept within
    /// −25 to 25 and saved on every call.
    /// </summary>
    void UpdateAdjust(int deltaFrame)
    {
        int frame = EJSaveData.GetInt("adjustFrame", 0);
        frame += deltaFrame;
        frame = frame.Clamp(-25, 25);

        // The format shows "+3", "-3" or "0".
        textPauseAdjustFrame.text = frame.ToString("+#;-#;0");
        EJSaveData.SetInt("adjustFrame", frame);
        EJSaveData.Save();
    }

    /// <summary>
    /// Serialises the current notes up to and including Terminate. Seconds are written with three
    /// decimals in invariant culture so LoadNotes parses them the same on any locale.
    /// </summary>
    public static string GetSaveCsvNotes()
    {
        string csv = string.Empty;
        var notes = I.notes;
        foreach (var note in notes)
        {
            // Each record is four comma-terminated fields plus two spaces. The spaces lead the
            // next record's type field, which int.TryParse accepts.
            csv += (int)note.type + "," + note.sec.ToString("F3", CultureInfo.InvariantCulture) + "," + note.meta + "," + note.lvl + "," + "  ";
            if (note.type == Note.Type.Terminate) break;
        }

        Debug.Log("notesCsv= " + csv);
        return csv;
    }

    /// <summary>
    /// Returns true when the round must be analysed, meaning no CSV or a parse failure, and false
    /// once notes hold the parsed data.
    /// </summary>
    bool LoadNotes(string vid)
    {
        var data = VideoNotesData.Get(vid);

        if (string.IsNullOrEmpty(data.csvNotes))
        {
            notes = new Note[8192];
            return true;
        }

        Debug.Log("notesCsv= " + data.csvNotes);

        var split = data.csvNotes.Split(','); // delim: comma
        // Trailing text is dropped by integer division. For example, "0,1.000,0,1,  0,2.000,0,1,
        // " splits into 9 parts, which gives 2 notes.
        notes = new Note[split.Length / 4];
        for (int i = 0; i < notes.Length; i++)
        {
            int type;
            if (int.TryParse(split[i * 4], out type) &&
                float.TryParse(split[i * 4 + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out notes[i].sec) &&
                int.TryParse(split[i * 4 + 2], out notes[i].meta) &&
                int.TryParse(split[i * 4 + 3], out notes[i].lvl))
            {
                notes[i].type = (Note.Type)type;
            }
            else
            {
                Debug.LogError("Failed to parse " + i);
                // One bad field discards everything parsed so far and falls back to an empty
                // buffer.
                notes = new Note[8192];
                return true;
            }
        }

        return false;
    }

    public bool IsTouch()
    {
        return btnPlayTouch.Touch();
    }

    public bool IsPress()
    {
        return btnPlayTouch.Press();
    }

    #endregion

    public static bool analyzePlay { get; private set; }
    public const int maxLanes = 2;

    /// <summary>
    /// Swaps the array without resetting noteIndex or playIndex, so both indices continue into the
    /// new data.
    /// </summary>
    public void SetNewNotes(Note[] newNotes)
    {
        notes = newNotes;
    }

    public EvalText evalText { get; private set; }
    public int fever { get; private set; }
    public int currentLane { get; private set; }

    public int noteLvlLimiter; // 0=>1,1=>2,2=>3

    /// <summary>
    /// Missing saves default to Easy and x10.
    /// </summary>
    public static Level GetLevel() => (Level)EJSaveData.GetInt("GameLevel", (int)Level.Easy);
    public static Speed GetSpeed() => (Speed)EJSaveData.GetInt("GameSpeed", (int)Speed.x10);

    /// <summary>
    /// Folds each character as key = (key + c) × 5 + 1. For example, "0" (code 48) gives 241.
    /// Overflow wraps, and masking with int.MaxValue clears the sign bit so the seed is
    /// non-negative.
    /// </summary>
    public static int GetVidKey()
    {
        var vid = EJSaveData.GetString("vid", "0");
        var key = 0;
        foreach (char c in vid) key = (key + c) * 5 + 1;
        return key & int.MaxValue;
    }

    /// <summary>
    /// The numeric values act as weights in LateUpdate and GameCamera; Total equals the number of
    /// levels before it.
    /// </summary>
    public enum Level
    {
        Easy,
        Normal,
        Hard,
        Crazy,
        Total,
    }

    public enum Speed
    {
        /// <summary>
        /// Runner turns indices 0, 1 and 2 into base speeds 13, 17 and 21.
        /// </summary>
        x10,
        x15,
        x20,
        Total,
    }
}
