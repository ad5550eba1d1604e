/*
 * Fades the renderer's material colour toward the palette entry picked by the game's fever level,
 * over about two seconds each time the target changes.
 */
using UnityEngine;

public class BackgroundColors : MonoBehaviour {
    [SerializeField]
    private Color[] colors = null;
    private Renderer render = null;
    private float changeTimeLeft = 0f;
    private int targetColorIndex = -1;

    private void Start() {
        render = GetComponent<Renderer>();
        ChangeColor(0);
    }
    private void Update() {
        ChangeColor(Game.I.fever);

        if (changeTimeLeft > 0) {
            // Dividing frame time by the time left blends a growing share of the remaining gap, so
            // the colour arrives as the timer ends; e.g. 0.5 s left and a 0.1 s frame blend 20%.
            float lerp = Mathf.Clamp01(Time.deltaTime / changeTimeLeft);
            render.material.color = Color.Lerp(render.material.color, colors[targetColorIndex], lerp);
            changeTimeLeft -= Time.deltaTime;
        }
    }

    public void ChangeColor(int index) {
        // Wraps by palette size, so fever 5 with four colours picks colour 1; repeating the
        // current target does not restart the timer.
        index %= colors.Length;
        if (targetColorIndex == index) { return; }
        targetColorIndex = index % colors.Length;
        changeTimeLeft = 2.0f;
    }
}
