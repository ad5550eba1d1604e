/*
 * Draws a camera-facing laser strip between two local-space points. Start can copy the endpoints
 * and half the width from a LineRenderer, which also halves that renderer's width. It then builds
 * an 8-vertex mesh. LateUpdate reshapes the vertices every frame around the camera position
 * expressed in local space.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class LaserRenderer : MonoBehaviour
{
	public Vector3[] line = new Vector3[2];
	public float radius;
	[SerializeField]
	private Material material;

	private Mesh mesh;
	private Vector3[] vtx;

	void Start()
	{
		var lr = GetComponent<LineRenderer>();
		if (lr != null) {
			line[0] = lr.GetPosition(0);
			line[1] = lr.GetPosition(1);
			radius = lr.widthMultiplier * 0.5f;
			lr.widthMultiplier *= 0.5f;
		}

		mesh = new Mesh();
		vtx = new Vector3[] {
			new Vector3(0, 0, 0),
			new Vector3(0, 1, 0),
			new Vector3(1, 0, 0),
			new Vector3(1, 1, 0),
			new Vector3(2, 0, 0),
			new Vector3(2, 1, 0),
			new Vector3(3, 0, 0),
			new Vector3(3, 1, 0)
		};
		mesh.vertices = vtx;
		// The triangles form a strip, with vertex pairs 0-1, 2-3, 4-5 and 6-7 as successive
		// cross-sections.
		mesh.triangles = new int[] { 0, 1, 2, 1, 2, 3, 2, 3, 4, 3, 4, 5, 4, 5, 6, 5, 6, 7 };
		// U runs from 0 to 0.5 across the start cap and from 0.5 to 1 across the end cap, while
		// the body between vertices 2 and 5 samples only u = 0.5.
		mesh.uv = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, 1),
			new Vector2(0.5f, 0),
			new Vector2(0.5f, 1),
			new Vector2(0.5f, 0),
			new Vector2(0.5f, 1),
			new Vector2(1, 0),
			new Vector2(1, 1)
		};
		GetComponent<MeshFilter>().sharedMesh = mesh;
		GetComponent<MeshRenderer>().material = material;
	}

	void LateUpdate()
	{
		Vector3 cp = transform.InverseTransformPoint(CameraUtil.main.transform.position);

		Vector3 l = line[0] - line[1];
		Vector3 v = line[0] - cp;
		v.Normalize();
		// v2 is perpendicular to both the line and the view ray and gives the width. v3 = v2 x v
		// lies across the view and points from line[0] toward line[1].
		Vector3 v2 = Vector3.Cross(l, v);
		v2.Normalize();
		Vector3 v3 = Vector3.Cross(v2, v);
		v2 *= radius;
		v3 *= radius;

		// Each end is pushed 0.1 along the view ray, and each cap reaches radius beyond its end:
		// -v3 at line[0] and +v3 at line[1].
		Vector3 p = line[0] + v * 0.1f;
		vtx[0] = p - v3 + v2;
		vtx[1] = p - v3 - v2;
		vtx[2] = p + v2;
		vtx[3] = p - v2;

		v = line[1] - cp;
		v.Normalize();
		v2 = Vector3.Cross(l, v);
		v2.Normalize();
		v3 = Vector3.Cross(v2, v);
		v2 *= radius;
		v3 *= radius;

		p = line[1] + v * 0.1f;
		vtx[4] = p + v2;
		vtx[5] = p - v2;
		vtx[6] = p + v3 + v2;
		vtx[7] = p + v3 - v2;

		mesh.vertices = vtx;
	}
}
