/*
 * Flashes a text guide for 120 frames when Show is called, ignoring calls while it is already
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class GuideTap : MonoBehaviour
{
    private Text textGuide;
    private int frame;

    void Start()
    {
        textGuide = GetComponent<Text>();
        textGuide.enabled = false;
    }

    void Update()
    {
        if (textGuide.enabled)
        {
            // A sawtooth alpha of (frame % 20) / 10 repeats every 20 frames.
            textGuide.color = Util.Alpha(textGuide.color, (frame % 20) / 20f * 2f);
            if ((frame -= 1) <= 0)
            {
                textGuide.enabled = false;
            }
        }
    }

    public bool Show()
    {
        if (textGuide.enabled)
            return false;

        textGuide.enabled = true;
        textGuide.color = Util.Alpha(textGuide.color, 1f);
        frame = 120;
        return true;
    }
}
