/*
 * Keeps an exponentially smoothed frame rate and deactivates its own GameObject once it drops
 * below minFPS.
 */
using UnityEngine;

public class PerformanceOptimizer : MonoBehaviour
{
	[SerializeField]
	private int minFPS = 15;

	private float fps = 60;

	void Start()
	{
	}

	void Update()
	{
		float v = 1 / Time.deltaTime;
		fps = fps * 0.9f + v * 0.1f;
		if (fps < minFPS) {
			gameObject.SetActive(false);
		}
	}
}
