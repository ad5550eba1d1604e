/*
 * Scatters floating sprite specks through a box around the camera's path and recycles them.
 * Creates spaces the specks evenly along a 30-unit Z span. Each speck fades at its own rate and is
 * re-randomised in X, Y, colour and size once nearly transparent. It wraps forward by the span
 * when it falls behind the camera.
 */
using UnityEngine;

// 別にVFXにしないとマズイってわけじゃないのでPrefab設定方式(コード最小化優先)
public class EAirbit : MonoBehaviour {
    readonly static float rangeX = 5f;
    readonly static float rangeY = 2f;
    readonly static float rangeMinZ = -5f;
    readonly static float rangeMaxZ = 25f;
    readonly static float rangeZ = rangeMaxZ - rangeMinZ;

    SpriteRenderer spr = null;
    Vector3 p;
    Color color;
    float ad;
    float s = 1f;

    public static void Creates(int count = 32) {
        // With 32 specks each step is 30/32 units; pz advances before each Create, so the first
        // sits one step past rangeMinZ and the last at rangeMaxZ.
        float division = rangeZ / count;
        float pz = rangeMinZ;
        for (int i=0; i<count; ++i) {
            pz += division;
            Create(pz);
        }
    }

    public static EAirbit Create(float pz) {
        EAirbit e = Instantiate(Resources.Load("Prefab/Effect/EAirbit", typeof(EAirbit))) as EAirbit;
        e.Init(pz);
        return e;
    }

    private void Init(float pz) {
        spr = GetComponent<SpriteRenderer>();

        p = new Vector3(Rand.FS()*rangeX, Rand.FU()*rangeY, pz);
        Resetup();
    }

    private void Resetup() {
        // Z is kept so the even spacing along the track survives recycling.
        p = new Vector3(Rand.FS()*rangeX, Rand.FU()*rangeY, p.z);
        // Cyan specks fade at a fixed 1/60 per tick; warm ones at a random rate between 1/90 and
        // 1/5.
        if (Rand.Bool()) {
            color = new Color(0.2f, 0.9f, 1f, 1f);
            ad = 1f/60;
        } else {
            color = new Color(1f, 0.95f, 0.8f, 1f);
            ad = UnityEngine.Random.Range(1f/90,1f/5);
        }
        s = UnityEngine.Random.Range(0.1f, 0.2f);
    }

    private void Update() {
        if (TubePlayer.I.GetPause()) { return; }

        // Frame time is scaled to 1/60 s ticks, so ad is alpha lost per tick.
        float dt = Time.deltaTime * 60f;
        color.a -= ad * dt;
        if (color.a <= 1f/32) {
            Resetup();
        }

        // A speck behind camera Z - 5 moves forward by the whole span.
        if (p.z < CameraUtil.p.z + rangeMinZ) {
            p.z += rangeZ;
        }
        transform.SetPositionAndRotation(p, Camera.main.transform.rotation);
        // Size follows alpha, so a speck shrinks as it fades.
        Util.SetS(transform, s * color.a);
        spr.color = color;
    }
}
