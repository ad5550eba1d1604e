/*
 * Animates pairs of mirrored beam sprites that jump to new random targets on each beat and ease
 * toward them every frame. A beat is detected as growth in the parent's X scale. Beams are taken
 * in consecutive pairs (0 and 1, 2 and 3 and so on) that share a colour, a target width and
 * opposite X offsets. The Z of each stored destination holds the target X scale, not a position.
 * Awake also spawns the background specks.
 */
using UnityEngine;

// 軸を中心に回転させるより、先端位置を滑らせた方が楽そうなので、そのように。
public class EBeatBeam : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the last instance to wake is the one reachable.
    /// </summary>
    public static EBeatBeam I { get; private set; }

    [SerializeField]
    private GameObject[] beams = null;

    [SerializeField]
    private Color[] colors = null;

    private SpriteRenderer[] renders = null;
    private Vector3[] destinations = null;

    private float prevParentSx;

    private void Awake() {
        I = this;
        renders = new SpriteRenderer[beams.Length];
        destinations = new Vector3[beams.Length];
        for (int i=0; i<beams.Length; ++i) {
            destinations[i] = beams[i].transform.position;
            destinations[i].z = Util.SX(beams[i].transform);
            renders[i] = beams[i].GetComponent<SpriteRenderer>();
            // i >> 1 indexes the pair, so colors needs at least half as many entries as beams.
            renders[i].color = colors[i >> 1];
        }

        prevParentSx = Util.SX(transform.parent);
        Beat();

        EAirbit.Creates(32);
    }

    private void LateUpdate() {
        // Any frame where the parent's X scale grew since the previous LateUpdate counts as a
        // beat.
        if (prevParentSx < Util.SX(transform.parent)) {
            Beat();
        }
        prevParentSx = Util.SX(transform.parent);

        for (int i=0; i<beams.Length; ++i) {
            Vector2 p = beams[i].transform.position;
            float z = Util.SX(beams[i].transform);

            // Later pairs ease faster: pair 0 closes 1% of the gap per frame, pair 1 3%, pair 2
            // 5%.
            float speed = 0.01f + 0.02f * (i>>1);
            p += ((Vector2)destinations[i] - p) * speed;
            z += (destinations[i].z - z) * speed;

            Util.SetP2(beams[i].transform, p);
            Util.SetSX(beams[i].transform, z);
        }
    }

    public void Beat() {
        float alpha = 0.4f + Game.I.fever * 0.2f;
        // Steps by two and writes i+1, so beams must have an even count.
        for (int i=0; i<beams.Length; i+=2) {
            // Integer arguments select the int overload with an exclusive maximum, so x is 2, 3 or
            // 4.
            float x = UnityEngine.Random.Range(2, 5);
            float z = UnityEngine.Random.Range(0.25f, 1.2f);

            destinations[i].x = -x;
            destinations[i+1].x = x;
            // Y rises with spread: x of 2 gives -0.25, x of 4 gives 0.25.
            destinations[i].y = -0.75f + x * 0.25f;
            destinations[i+1].y = -0.75f + x * 0.25f;
            destinations[i].z = z;
            destinations[i+1].z = z;

            // Both beams of each pair get the fever-based alpha.
            renders[i].color = Util.Alpha(renders[i].color, alpha);
            renders[i+1].color = Util.Alpha(renders[i+1].color, alpha);
        }
    }
}
