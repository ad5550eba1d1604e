/*
 * Tints a sprite while its touch area is held. Awake registers the area with the shared UITouch
 * instance, creating that instance if none exists, and Update picks the color from the area's
 * state each frame.
 */
using UnityEngine;

public class UISpriteButton : MonoBehaviour
{
    public float wide = 0.0f;

    public float high = 0.0f;

    public int prio = 0;

    private SpriteRenderer sr;
    private Color c0;
    private Color c1;
    public UITouch.TouchArea area { get; private set; }
    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        c0 = sr.color;
        // The pressed tint raises each channel to the fourth power, which darkens it: 0.5 becomes
        // 0.0625. Alpha is forced to 1.
        c1 = new Color(
            ExMath.Sqr(ExMath.Sqr(c0.r)),
            ExMath.Sqr(ExMath.Sqr(c0.g)),
            ExMath.Sqr(ExMath.Sqr(c0.b)),
            1.0f);

        // A zero size means unset, so the size defaults to the renderer bounds plus a margin of 16
        // units.
        if (wide == 0.0f) { wide = GetComponent<Renderer>().bounds.size.x + 16; }
        if (high == 0.0f) { high = GetComponent<Renderer>().bounds.size.y + 16; }

        if (UITouch.I == null)
        {
            UITouch.Create();
        }
        area = UITouch.I.AddTouchArea(transform.localPosition, wide, high, prio);
    }
    void Update()
    {
        if (area.Touch())
        {
            sr.color = c1;
        }
        else
        {
            sr.color = c0;
        }
    }
}
