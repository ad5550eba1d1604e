/*
 * A sprite that starts wide and flat and eases each frame toward its target scale s. It drifts
 * with a constant velocity bv plus a push v that decays each frame. After a slightly randomised
 * period it collapses horizontally, stretches vertically and fades, then is destroyed when thin.
 */
using UnityEngine;

// 別にVFXにしないとマズイってわけじゃないのでPrefab設定方式(コード最小化優先)
public class ESqueeze : MonoBehaviour {
    Vector3 p;
    Vector3 bv;
    Vector3 v;
    Vector3 s;
    SpriteRenderer sprite = null;
    float sec=0;

    // パラメータ
    float introSX = 6f;
    float outroSY = 6f;
    float squeezeCo = 0.4f;
    float periodSec = 0.3f;

    public static ESqueeze Create(Vector3 p, Vector3 bv, Vector3 v, Vector3 s) {
        ESqueeze e = Instantiate(Resources.Load("Prefab/Effect/ESqueeze", typeof(ESqueeze))) as ESqueeze;
        e.Init(p, bv * 0.99f, v, s);
        return e;
    }

    private void Init(Vector3 _p, Vector3 _bv, Vector3 _v, Vector3 _s) {
        // Starts one bv step and two v steps from the given point.
        p = _p + _bv + _v*2f;
        bv = _bv;
        v = _v;
        s = _s;

        transform.SetPositionAndRotation(p, Camera.main.transform.rotation);

        transform.localScale = new Vector3(_s.x * introSX, s.y * 0.1f, 0f);
        // The period varies by up to a third either way, so 0.3 s becomes 0.2 to 0.4 s.
        periodSec *= 1f + Rand.FS() * 1f/3f;

        sprite = GetComponent<SpriteRenderer>();
    }

    private void Update() {
        p += bv;
        p += v;
        v = v * 0.75f;

        transform.SetPositionAndRotation(p, Camera.main.transform.rotation);

        Vector3 sc = transform.localScale;
        Vector3 delta = s - sc;
        // X and Y close 40% of the gap per frame; Z is not scaled, so it jumps straight to s.z.
        delta.x *= squeezeCo;
        delta.y *= squeezeCo;
        transform.localScale = sc + delta;

        sec += Time.deltaTime;
        if (sec >= periodSec) {
            // The s.x check makes the outro switch run once. After it, X shrinks toward 0, and
            // destruction follows once the previous frame's X is under 0.08.
            if (s.x > 0) {
                s.x = 0f;
                s.y *= outroSY;
                sprite.color = Util.Alpha(sprite.color, 1f/4);
            }
            if (sc.x < 0.08f) { Destroy(gameObject); }
        }
    }
}
