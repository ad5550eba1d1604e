/*
 * A tap note that, until its hit time, places its depth relative to the runner's current Z. It
 * starts ahead of the runner and closes on it with constant acceleration, reaching the runner
 * exactly at noteSec; after that it moves linearly. Start records the lead time and calls Update
 * once, so the first frame is already zoomed and placed. Each Update zooms it in, sets Z and
 * checks for a miss.
 */
using UnityEngine;
using Type = Note.Type;

public class AccelNote : TapNote {
    private float period;

    public static AccelNote CreateAccel(float sec) {
        AccelNote note = Instantiate(Resources.Load("Prefab/Note/AccelNote", typeof(AccelNote))) as AccelNote;
        note.type = Type.Fall;
        note.noteSec  = sec;
        return note;
    }

    private void Start() {
        // period is the lead time from spawn to hit and is the divisor in AccelZ, so sec must be
        // later than the current time when the note starts.
        period = noteSec - Game.Sec();
        noteSpeed = -0.35f;
        zoomInSec = Game.Sec() + zoomInSpan;
        transform.localScale = Vector3.zero;
        Update();
    }

    private void Update() {
        float sec = Game.Sec() - noteSec;
        ZoomInAppear();
        AccelZ(sec);
        CheckOut(sec);
    }

    private void AccelZ(float dt) {
        // progress < 1 while the note is still approaching (dt < 0); after the hit time the note falls
        // back to linear motion.
        float progress = 1f - -dt/period;
        if (progress<1f) {
            // 最終速度(プレイヤー速度減算)
            float sp2 = (Runner.I.speed * (1f+-noteSpeed));
            
            // 初速度
            float sp1 = sp2 * 0f;
            
            float b = period;
            
            // 加速度 = (最終速度 - 初速度) / 周期
            float ac = (sp2 - sp1) / period;
            
            float period2 = b * b;
            
            // x = (初速度 * 時間) + (1/2 * 加速度 * 二乗時間)
            float a = sp1 * b + 0.5f * ac * period2;
            
            // b becomes the time elapsed since Start, because dt is now minus noteSec and period
            // is noteSec minus the start time; e.g. period 2 and dt -0.5 give b 1.5.
            b = period - -dt;
            period2 = b * b;
            noteZ = sp1 * b + 0.5f * ac * period2;
            // a is the distance covered over the whole period, so noteZ starts at PZ + a when b is
            // 0 and equals PZ when b reaches period, the hit time.
            noteZ = Runner.I.PZ() + a - noteZ;
            
            Util.SetPZ(transform, noteZ);
                       
        } else {
            // Past the hit time Z is an absolute track position: noteSec*speed plus
            // dt*speed*-0.35.
            float sp2 = noteSec * Runner.I.speed;
            float sp3 = dt * noteSpeed * Runner.I.speed;
            noteZ = sp2 + sp3;
            Util.SetPZ(transform, noteZ);
        }
    }
}
