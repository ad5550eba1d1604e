/*
 * Once the player is prepared, resizes the RawImage a single time to fit the video's aspect within
 * its current rect. After that, it copies the player texture every frame and sets the slider from
 * Util.ProgressRatio.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[RequireComponent(typeof(RawImage))]
public class RawImageVideoScreen : MonoBehaviour
{
	[SerializeField]
	private VideoPlayer player;
	[SerializeField]
	private Slider slider;

	private RawImage image;
	private bool prepared;

	private void Awake()
	{
		image = GetComponent<RawImage>();
	}

	void Update()
	{
		if (player.isPrepared) {
			if (!prepared) {
				prepared = true;
				var rt = GetComponent<RectTransform>();
				float iw = player.texture.width;
				float ih = player.texture.height;
				float rw = rt.sizeDelta.x / iw;
				float rh = rt.sizeDelta.y / ih;
				// The smaller scale wins. For a 400x300 rect and 1920x1080 video, rw is 0.208 and
				// rh is 0.278, so the rect becomes 400x225.
				if (rw > rh) rw = rh;
				rt.sizeDelta = new Vector2(iw * rw, ih * rw);
			}
			image.texture = player.texture;
			if (slider != null) {
				slider.value = Util.ProgressRatio(player);
			}
		}
	}
}
