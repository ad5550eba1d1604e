/*
 * A tap note that drops from above onto its lane as it nears. Each Update places its Z, sets its
 * height and size from Distance, then checks for a miss.
 */
using UnityEngine;
using Type = Note.Type;

public class FallNote : TapNote {
    public static FallNote CreateFall(float sec) {
        FallNote note = Instantiate(Resources.Load("Prefab/Note/FallNote", typeof(FallNote))) as FallNote;
        note.type = Type.Fall;
        note.noteSec  = sec;
        return note;
    }

    private void Start() {
        transform.localScale = Vector3.zero;
        Update();
    }

    private void Update() {
        float sec = Game.Sec() - noteSec;
        UpdateNoteZ(sec);
        FallAppearAsDistance();
        CheckOut(sec);
    }

    private void FallAppearAsDistance() {
        float dist = Distance();

        // 前半部分 (dist + 20f / 6f).Clamp01は出現位置の調整用
        float fallRate = Mathf.Clamp01((dist + 20f) / 6f);
        Util.SetPY(transform, 10f - 10f * fallRate);
    
        // Size grows from 0 to 1 between dist -20 and -19, so the note is invisible before then.
        float size = Mathf.Clamp01((dist + 20f));
        Util.SetS(transform, size);
    }
}
