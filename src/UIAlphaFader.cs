/*
 * Fades an Image from opaque down to its authored alpha. Start stores that alpha as the target and
 * forces the image opaque. Each Update moves the alpha toward the target by at most delta.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIAlphaFader : MonoBehaviour {
    Image image;
    float targetA = 0;

    [SerializeField]
    float delta = 0.025f;

    private void Start() {
        image = GetComponent<Image>();
        targetA = image.color.a;
        image.color = Util.Alpha(image.color, 1f);
    }

    private void Update() {
        // At the default 0.025 per frame, going from 1 to 0 takes 40 frames.
        image.color = Util.Alpha(image.color, image.color.a + Mathf.Clamp(targetA - image.color.a, -delta, delta));
    }
}
