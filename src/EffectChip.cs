/*
 * Spawns bursts of spinning chip sprites, with the prefab chosen by note type. The burst method
 * loads one prefab per call, builds random velocities biased upward and offset by the source
 * velocity, and creates count chips. Each chip moves by its velocity every frame under gravity and
 * drag. It also spins about a random axis with decaying speed and shrinks by a fixed step until
 * destroyed.
 */
using UnityEngine;

// 別にVFXにしないとマズイってわけじゃないのでPrefab設定方式(コード最小化優先)
public class EffectChip : MonoBehaviour {
    public static void Create(Note.Type type, Vector3 p, Vector3 velosity, float range, float upRate, float size, int count) {
        // The enum value indexes prefabs directly, so the entry order must follow Note.Type and
        // type must land on a non-null path.
        Object obj = Resources.Load(prefabs[(int)type], typeof(EffectChip));
        velosity *= 1.1f;

        for (int i=0; i<count; ++i) {
            Vector3 v = Rand.UV3() * (range * Rand.F(0.5f,1.8f));
            // The vertical part is forced upward and scaled by upRate; 0.5 halves the upward
            // throw.
            v.y = v.y.Abs() * upRate;
            v += velosity;
            // Each chip is placed two velocity steps ahead of p, and its size varies by up to a
            // third.
            Create(p + v * 2f, v, size * (1f + 0.33f * Rand.FS()), obj);
        }
    }

    static string[] prefabs = new string[]{
        null,
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChipSlow",
        "Prefab/Effect/EffectChipSlow",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip",
        "Prefab/Effect/EffectChip"
    };

    public static EffectChip Create(Vector3 p, Vector3 v, float size, Object prefab) {
        EffectChip e = Instantiate(prefab) as EffectChip;
        e.Init(p, v, size);
        return e;
    }

    Vector3 P;
    Vector3 V;
    Quaternion R;
    Vector4 RV;

    protected void Init(Vector3 p, Vector3 v, float s) {
        P = p;
        V = v;
        R = transform.rotation;
        // xyz is the spin axis and w the degrees per frame, up to 12 either way.
        RV = new Vector4(Rand.FS(), Rand.FS(), Rand.FS(), Rand.FS()*12f);

        Util.SetS2(transform, s, s);
        // Update is run once, so the chip is already stepped on its first visible frame.
        Update();
    }

    private void Update() {
        P += V;
        R = Quaternion.AngleAxis(RV.w, (Vector3)RV) * R;

        // Motion is per frame, not per second.
        V.y -= 0.01f;
        V *= 0.98f;
        RV.w *= 0.95f;

        float s = Util.SX(transform);
        // A chip of size s lasts about (s-0.05)/0.0125 frames, so 0.4 lasts 28.
        s -= 0.0125f;

        transform.SetPositionAndRotation(P, R);
        Util.SetS2(transform, s, s);

        if (s <= 0.05f) {
            Destroy(gameObject);
        }
    }
}
