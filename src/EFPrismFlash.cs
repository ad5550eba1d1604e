/*
 * Draws an expanding ring as a procedural mesh. Awake builds a 16-segment strip whose triangle
 * indices never change. Each Update grows the radius and thins the band, rebuilding only the
 * vertex positions. Once the width drops below 0.1 the object is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class EFPrismFlash : MonoBehaviour {
    private const int angleCount = 16;

    private Mesh mesh = null;
    private MeshFilter filter = null;
    private float radius = 2.5f;
    private float radiusD = 0.35f;
    private float width = 3.0f;
    private float widthD = -0.18f;

    public static EFPrismFlash Create(Vector2 p, float scale=1f, float speed=1f) {
        EFPrismFlash ef = Instantiate(Resources.Load("Prefab/Effect/EFPrismFlash", typeof(EFPrismFlash))) as EFPrismFlash;
        Util.SetP2(ef.transform, p);
        ef.radius *= scale;
        // speed scales only the per-frame deltas, changing how fast the ring grows and thins but
        // not its starting size.
        ef.radiusD *= scale * speed;
        ef.width *= scale;
        ef.widthD *= scale * speed;
        return ef;
    }

    private void Awake() {
        filter = GetComponent<MeshFilter>();
        mesh = new Mesh();
        // Vertices are assigned before triangles, because Unity rejects indices beyond the current
        // vertex count.
        SetupMesh();
        // Each segment is a quad of two triangles over vertices 2i to 2i+3 (inner and outer
        // pairs); 16 segments use 96 indices.
        int[] ts = new int[angleCount*6];
        for (int i=0; i<angleCount; ++i) {
            int j = i * 6, k = i * 2;
            ts[j+0] = k+0; ts[j+1] = k+1; ts[j+2] = k+2;
            ts[j+3] = k+3; ts[j+4] = k+2; ts[j+5] = k+1;
        }
        mesh.triangles = ts;

        filter.sharedMesh = mesh;
    }

    private void Update() {
        radius += radiusD;
        width += widthD;

        // With the defaults, width 3.0 losing 0.18 per frame drops under 0.1 after 17 frames, when
        // the radius is about 8.45.
        if (width < 0.1f) {
            Destroy(gameObject);
            return;
        }

        SetupMesh();
    }

    private void SetupMesh() {
        float angle = 0;
        float step = 2f * Mathf.PI / angleCount;

        float rnear = radius - width * 0.5f;
        float rfar = radius + width * 0.5f;

        // angleCount+1 vertex pairs: the last pair repeats angle 2π and closes the ring without
        // wrapping indices.
        Vector3[] vs = new Vector3[((angleCount+1)*2)];
        for (int i=0; i<angleCount+1; ++i) {
            int j = i * 2;
            Vector2 p = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));
            vs[j+0] = p*rnear;
            vs[j+1] = p*rfar;

            angle += step;
        }
        mesh.vertices = vs;
    }
}
