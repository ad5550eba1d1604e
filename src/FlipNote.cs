/*
 * A tap note whose node swings 180 degrees about Z as it approaches, pivoting toward a randomly
 * chosen side. Start picks the side and offsets both the node and the cube by it. Each Update sets
 * Z, sets the flip angle from Distance and checks for a miss.
 */
using UnityEngine;
using Type = Note.Type;

public class FlipNote : TapNote {
    [SerializeField]
    private GameObject node = null;

    [SerializeField]
    private GameObject cube = null;

    float sign = 1f;

    public static FlipNote CreateFlip(float sec) {
        FlipNote note = Instantiate(Resources.Load("Prefab/Note/FlipNote", typeof(FlipNote))) as FlipNote;
        note.type = Type.Flip;
        note.noteSec  = sec;
        return note;
    }

    private void Start() {
        // The side is chosen once per note and also signs the rotation.
        sign = Rand.Bool() ? 1f : -1f;

        {
            Vector3 p = node.transform.localPosition;
            p.x = sign;
            node.transform.localPosition = p;
        }

        cube.transform.localPosition = new Vector3(sign,0f,0f);
        Update();
    }

    private void Update() {
        float sec = Game.Sec() - noteSec;
        UpdateNoteZ(sec);
        FlipAppearAsDistance();
        CheckOut(sec);
    }

    private void FlipAppearAsDistance() {
        float dist = Distance();
        // The angle goes from 0 to 180 over dist -20 to -15; e.g. at -17.5 it is 90, signed by
        // side.
        float angle = 180f * Mathf.Clamp01((dist + 20f) / 5f);
        node.transform.localEulerAngles = new Vector3(0f,0f,angle*sign);
    }
}
