/*
 * A note that opens a pit in its lane for the player to jump over. Start registers the pit's time
 * window with the lane. In CheckTap, if the note is too far past, the runner falls and play
 * pauses. After 1.5 s a game-over panel appears whose callback removes the pit, resets the runner
 * and destroys the note. A press within range instead rates the tap, jumps and breaks the plate.
 */
using UnityEngine;
using Type = Note.Type;
using Eval = Note.Eval;

public class JumpPitNote : TapNote {
    [SerializeField]
    private GameObject plate = null;

    private float pitMinSec;

    public static JumpPitNote CreateJump(float sec) {
        JumpPitNote note = Instantiate(Resources.Load("Prefab/Note/JumpPitNote", typeof(JumpPitNote))) as JumpPitNote;
        note.type = Type.Punch;
        note.noteSec  = sec;
        return note;
    }

    private void Start() {
        // The pit window opens 1.06065/speed seconds after the hit time and closes 0.3 s after it;
        // at speed 5 it opens about 0.21 s after.
        pitMinSec = noteSec + 1.06065f/Runner.I.speed;

        RunLane.Pit pit = new RunLane.Pit() {
            minSec = pitMinSec,
            maxSec = noteSec + 0.3f
        };
        RunLane.I[lane].AddPitfall(pit);

        zoomInSec = Game.Sec() + zoomInSpan;
        transform.localScale = Vector3.zero;
        Update();
    }

    private void Update() {
        float sec = Game.Sec() - noteSec;
        ZoomInAppear();
        UpdateNoteZ(sec);
        CheckOut(sec);
    }

    public override bool CheckTap() {
        float dist = Distance();

        // Returns true when this call resolved the note, false to keep waiting.
        if (dist > 1.5f) {
            Game.I.SetEvaluation(Eval.Miss);
            Runner.I.SetFall();
            TubePlayer.I.SetPause(true);

            Util.Delay(
                Game.I,
                1.5f,
                delegate() { GameOverPanel.Create(delegate() { RunLane.I[lane].RemovePit(pitMinSec); Runner.I.ResetFall(); Destroy(gameObject); }); }
            );

            return true;
        }

        // Presses count from dist -2.5 up to 1.5.
        if (dist >= -2.5f && Game.I.IsPress()) {
            Eval eval = Evaluate(dist);
            Game.I.SetEvaluation(eval);
            Runner.I.SetTap();
            Runner.I.SetJump();

            Destroy(plate);
            EffectChip.Create(type, Runner.I.P, Runner.I.V, 0.3f, 0.5f, 0.4f, 4);

            Util.Delay(this, 0.5f, delegate(){ Destroy(gameObject); });
            return true;
        }

        return false;
    }
}
