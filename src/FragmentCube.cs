/*
 * Bursts of cube fragments. The burst method randomises an upward-biased velocity, a size and a
 * lifetime for each fragment. Each fragment moves by its velocity every frame and eases its scale
 * toward a target that shrinks with age. It is destroyed when its lifetime in seconds runs out.
 */
using UnityEngine;

// 別にVFXにしないとマズイってわけじゃないのでPrefab設定方式(コード最小化優先)
public class FragmentCube : MonoBehaviour {
    private Vector3 P;
    private Vector3 V;
    private Quaternion R;
    private Vector4 RV;
    private float time = 0f;
    private float size = 1f;
    private float lifetime = 0.5f;

    public static void Create(Vector3 p, Vector3 velosity, float range, float size, float lifetime, int count) {
        for (int i=0; i<count; ++i) {
            // A random direction on the unit sphere; Y is made non-negative, so fragments go up or
            // sideways.
            Vector3 v = UnityEngine.Random.onUnitSphere * (range * Rand.F(0.5f,1.8f));
            v.y = v.y.Abs();
            v += velosity;
            // Each fragment is spawned two steps along v, with size 0.7 to 1.5 times and lifetime
            // ±10%.
            Create(p + v * 2f, v, size * Rand.F(0.7f,1.5f), lifetime * Rand.F(0.9f, 1.1f));
        }
    }

    public static FragmentCube Create(Vector3 p, Vector3 v, float size, float lifetime) {
        FragmentCube f = Instantiate(Resources.Load("Prefab/Effect/FragmentCube", typeof(FragmentCube))) as FragmentCube;
        f.Init(p, v, size, lifetime);

        return f;
    }

    protected void Init(Vector3 p, Vector3 v, float s, float lt) {
        P = p;
        V = v;
        R = transform.rotation;
        RV = new Vector4(Rand.FS(), Rand.FS(), Rand.FS(), Rand.FS()*10f);
        size = s;
        lifetime = lt;

        // Update is called once, so the fragment is already stepped on its first frame.
        Update();
    }

    private void Update() {
        time += Time.deltaTime;

        if (time >= lifetime) {
            Destroy(gameObject);
            return;
        }

        // dt is fixed at 1, so movement and drag are per frame while lifetime is in seconds.
        float dt = 1f;

        P += V * dt;
        float s = Util.SX(transform);

        if (time < lifetime * 0.7f) {
            V = V * Mathf.Pow(0.99f, dt);
            // For the first 70% of life the scale moves halfway toward size times remaining life;
            // e.g. size 1 at half life aims at 0.5. After that it halves toward 0 and drag rises
            // to 10% per frame.
            s += ((size * (1f - time / lifetime)) - s) * 0.5f;
        } else {
            V = V * Mathf.Pow(0.9f, dt);
            s += (0f - s) * 0.5f;
        }

        transform.SetPositionAndRotation(P, R);
        Util.SetS(transform, s);
    }
}
