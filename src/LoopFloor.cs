/*
 * Snaps the floor to multiples of oneSize under the camera. The int cast truncates toward zero, so
 * with size 10, x = -15 gives -10.
 */
using UnityEngine;

public class LoopFloor : MonoBehaviour
{
	[SerializeField]
	private float oneSize = 10;

	void Start()
	{
		if (oneSize <= 0) oneSize = 10;
	}

	void Update()
	{
		Vector3 p = CameraUtil.p;

		p.x = (int)(p.x / oneSize) * oneSize;
		p.y = Util.PY(transform);
		p.z = (int)(p.z / oneSize) * oneSize;

		transform.position = p;
	}
}
