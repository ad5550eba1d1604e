/*
 * A brief camera-facing flash sprite. Create randomises the size by ±10%. Each Update dims the
 * flash to three quarters of its alpha and multiplies its scale, destroying it when its frame
 * count runs out.
 */
using UnityEngine;

// 別にVFXにしないとマズイってわけじゃないのでPrefab設定方式(コード最小化優先)
public class EFlash : MonoBehaviour {
    private SpriteRenderer sprite = null;
    private Vector3 p;
    private float s;
    private float sizeMulti;
    private int frame;

    public static EFlash Create(Vector3 _p, float _size) {
        // Short form: growth 1.25 per frame, 2 frames, and a zero-alpha colour that keeps the
        // prefab's colour.
        return EFlash.Create(_p, _size, 1.25f, 2, new Color());
    }

    public static EFlash Create(Vector3 _p, float _size, float _sizeMulti, int _frame, Color _color = new Color()) {
        EFlash ef = Instantiate(Resources.Load("Prefab/Effect/EFlash", typeof(EFlash))) as EFlash;
        ef.Init(_p, _size * UnityEngine.Random.Range(0.9f,1.1f), _sizeMulti, _frame, _color);
        return ef;
    }

    private void Init(Vector3 _p, float _size, float _sizeMulti=1.25f, int _frame=2, Color _color = new Color()) {
        sprite = GetComponent<SpriteRenderer>();
        // Only a colour with positive alpha replaces the sprite's own; the default new Color() has
        // zero alpha.
        if (_color.a > 0f) {
            sprite.color = _color;
        }

        p = _p;
        s = _size;
        sizeMulti = _sizeMulti;
        frame = _frame;

        transform.SetPositionAndRotation(p, Camera.main.transform.rotation);
        Util.SetS(transform, s);
    }

    private void Update() {
        // frame is decremented before the check, so _frame 2 gives two visible updates and
        // destruction on the third; position stays fixed while rotation follows the camera.
        if ((frame -= 1) < 0) {
            Destroy(gameObject);
            return;
        }

        sprite.color = Util.Alpha(sprite.color, sprite.color.a * 0.75f);
        s *= sizeMulti;

        transform.SetPositionAndRotation(p, Camera.main.transform.rotation);
        Util.SetS(transform, s);
    }
}
