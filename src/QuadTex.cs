/*
 * At start, adds a MeshFilter holding a new unit quad centred on the origin in the XY plane. Its
 * UVs cover the whole texture, taken from static arrays shared by all instances.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class QuadTex : MonoBehaviour
{
	void Start()
	{
		meshFilter = gameObject.AddComponent<MeshFilter>();
		meshFilter.mesh = CreateMesh();
	}

	Mesh CreateMesh()
	{
		var mesh = new Mesh();
		mesh.name = "QuadTex";
		mesh.vertices = meshVertices;
		mesh.triangles = meshTriangles;
		mesh.uv = meshUVs;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}

	private MeshFilter meshFilter;
	private static Vector3[] meshVertices = new Vector3[] {
		new Vector3(0.5f, 0.5f, 0),
		new Vector3(-0.5f, -0.5f, 0),
		new Vector3(-0.5f, 0.5f, 0),
		new Vector3(0.5f, -0.5f, 0)
	};
	/// <summary>
	/// The two triangles, 0-1-2 and 3-1-0, share the diagonal from vertex 0 to vertex 1.
	/// </summary>
	private static int[] meshTriangles = new int[] { 0, 1, 2, 3, 1, 0 };
	private static Vector2[] meshUVs = new Vector2[] { new Vector2(1, 1), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0) };
}
