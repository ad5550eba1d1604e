/*
 * Spawns short-lived sprites that burst outward from a point and slow down. Each grows toward 2,
 * then shrinks toward 0.1 and is destroyed at 1.2 s. A static counter, raised in Awake and lowered
 * in OnDestroy, caps live instances at 200, and Create does nothing beyond that.
 */
using UnityEngine;

// 別にVFXにしないとマズイってわけじゃないのでPrefab設定方式(コード最小化優先)
public class TexX2 : MonoBehaviour {
    const int maxCount = 200;
    public static int counter = 0;

    SpriteRenderer sprite = null;
    Vector2 v;
    float s;

    float sec = 0;

    public static void Create(Vector2 p) {
        if (TexX2.counter >= maxCount) { return; }
        TexX2 e = Instantiate(Resources.Load("Prefab/Effect/TexX2", typeof(TexX2))) as TexX2;
        Util.SetP2(e.transform, p);
    }

    private void Awake() {
        ++counter;
    }

    private void OnDestroy() {
        --counter;
    }

    private void Start() {
        sprite = GetComponent<SpriteRenderer>();
        v = Rand.UV2() * 25f;
        s = 0.2f;
    }

    private void Update() {
        sec += Time.deltaTime;

        Util.SetP2(transform, (Vector2)transform.position + v * Time.deltaTime);
        // Drag is scaled by elapsed time, so velocity keeps 94% per 1/60 s at any frame rate.
        v = v * Mathf.Pow(0.94f, Time.deltaTime / 0.016666668f);

        // For 0.8 s the sprite closes 10% of the gap to 2 per frame, then 20% of the gap to 0.1.
        if (sec < 0.8f) {
            s += (2f - s) * 0.1f;
        } else {
            s += (0.1f - s) * 0.2f;
        }
        Util.SetS(transform, s);

        if (sec >= 1.2f) {
            Destroy(gameObject);
        }
    }
}
