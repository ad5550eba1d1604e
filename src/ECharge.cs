/*
 * A camera-facing sprite that follows a transform, shrinks geometrically and brightens until its
 * alpha passes 0.75, then destroys itself.
 */
using UnityEngine;

// 別にVFXにしないとマズイってわけじゃないのでPrefab設定方式(コード最小化優先)
public class ECharge : MonoBehaviour {
    private Transform parent = null;
    private SpriteRenderer spRender = null;

    private float scale;
    private float scaleCo;
    private float alphaD;

    public static ECharge Create(Transform t, float size=10f, int frame=16, float scaleCo=0.85f) {
        ECharge e = Instantiate(Resources.Load("Prefab/Effect/ECharge", typeof(ECharge))) as ECharge;
        e.Init(t, size, frame, scaleCo);
        return e;
    }

    private void Init(Transform t, float size, int frame, float sco) {
        parent = t;
        spRender = GetComponent<SpriteRenderer>();

        transform.SetPositionAndRotation(parent.position, Camera.main.transform.rotation);

        // frame sets the alpha rate: starting at 0.1 and adding 0.65/frame per Update, alpha
        // passes 0.75 after about frame updates; the default 16 adds 0.040625 each.
        float speed = 1f / frame;
        scale = size;
        Util.SetS(transform, scale);
        scaleCo = sco;
        alphaD = 0.65f * speed;
        spRender.color = Util.Alpha(spRender.color, 0.1f);
    }

    private void Update() {
        // Parent position is re-read every frame, so the parent must outlive this effect.
        transform.SetPositionAndRotation(parent.position, Camera.main.transform.rotation);
        // scaleCo below 1 shrinks it; with the defaults, 10 becomes about 0.87 after 15 frames.
        scale *= scaleCo;
        Util.SetS(transform, scale);
        spRender.color = Util.Alpha(spRender.color, spRender.color.a + alphaD);

        if (spRender.color.a > 0.75f) {
            Destroy(gameObject);
        }
    }
}
