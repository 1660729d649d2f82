/*
 * Builds a flat ring mesh at Start between radius_a and radius_b, made of sides quads laid around
 * a circle and scaled by the length of the transform's x-y scale. The u coordinates run along the
 * ring over half the texture, and Update copies offset into the material's texture offset each
 * frame, so changing offset slides the texture around the ring.
 */
using System.Collections.Generic;
using UnityEngine;

public class circle_bar : MonoBehaviour {
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private Mesh mesh;
	private List<Vector3> vertices;
	private List<Vector2> uvs;
	private List<Color> colors;
	private Dictionary<int, List<int>> submeshesTriangles;
	private int triangleFaces = -1;

    public float radius_a = 1.0f;
    public float radius_b = 1.5f;
    public float sides = 32;

	void Start () {
        // Length of the x-y scale vector; a scale of (1, 1) gives about 1.414, which multiplies
        // both radii.
        scale = Mathf.Sqrt(transform.localScale.x * transform.localScale.x + transform.localScale.y * transform.localScale.y);
		generate();
	}

    float scale;

	void Update () {
		// Reading Renderer.material gives this renderer its own material instance.
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset, 0);
	}

    public float offset;

	void generate()
	{
		// Any existing MeshFilter is replaced so the ring is built into a new mesh; an existing
		// MeshRenderer is reused.
		if (gameObject.GetComponent<MeshFilter>() != null) {
			DestroyImmediate(gameObject.GetComponent<MeshFilter>());
			mesh = null;
		}
		meshFilter = gameObject.AddComponent<MeshFilter>();
		mesh = new Mesh();
		if (gameObject.GetComponent<MeshRenderer>() == null) {
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		} else {
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}
		meshRenderer.receiveShadows = false;
		
		vertices = new List<Vector3>();
		uvs = new List<Vector2>();
		colors = new List<Color>();
		submeshesTriangles = new Dictionary<int, List<int>>();
		submeshesTriangles.Add(0, new List<int>());

        float u_max = 0.5f;

        float u_start, u_end, v_a, v_b;

		// 6.28 approximates 2π; with the default 32 sides, step is 6.28 / 31 ≈ 0.2026 rad and the
		// 32 segments cover 0 to about 6.48 rad, so the last segment lies over the first.
		float step = 6.28f / (sides - 1.0f);

        // The counter is a float, so a fractional sides value still runs whole iterations, e.g.
        // 32.5 gives 33.
        for (float i = 0; i < sides; i++) {
            Vector3 p0 = new Vector3(Mathf.Cos(i * step) * radius_a * scale, Mathf.Sin(i * step) * radius_a * scale, 0);
            Vector3 p1 = new Vector3(Mathf.Cos((i + 1) * step) * radius_a * scale, Mathf.Sin((i + 1) * step) * radius_a * scale, 0);
            Vector3 p2 = new Vector3(Mathf.Cos(i * step) * radius_b * scale, Mathf.Sin(i * step) * radius_b * scale, 0);
            Vector3 p3 = new Vector3(Mathf.Cos((i + 1) * step) * radius_b * scale, Mathf.Sin((i + 1) * step) * radius_b * scale, 0);

            // U runs from 0 to u_max, half the texture, so Update's offset can slide the visible
            // part.
            u_start = i / (sides - 1.0f) * u_max;
            u_end = (i + 1) / (sides - 1.0f) * u_max;

            // Each segment adds four vertices of its own: inner start, inner end, outer start,
            // outer end.
            vertices.Add(p0);
			vertices.Add(p1);
			vertices.Add(p2);
			vertices.Add(p3);
			
			// triangleFaces starts at -1, so after adding 4 it is the index of the last vertex
			// just added; for the first segment it is 3, giving triangles (0, 2, 1) and (1, 2, 3).
			triangleFaces += 4;
			
			submeshesTriangles[0].Add(triangleFaces - 3);
            submeshesTriangles[0].Add(triangleFaces - 1);
            submeshesTriangles[0].Add(triangleFaces - 2);
            submeshesTriangles[0].Add(triangleFaces - 2);
            submeshesTriangles[0].Add(triangleFaces - 1);
            submeshesTriangles[0].Add(triangleFaces);

            // v is 0 on the inner edge and 1 on the outer edge, so the texture's vertical axis
            // runs across the ring's width.
            v_a = 0.0f;
            v_b = 1.0f;

			uvs.Add(new Vector2(u_start, v_a));
            uvs.Add(new Vector2(u_end, v_a));
            uvs.Add(new Vector2(u_start, v_b));
            uvs.Add(new Vector2(u_end, v_b));

			// All vertex colours are opaque white.
			colors.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
            colors.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
            colors.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
            colors.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
            
            // Vertices are assigned before triangles, so every index in the new triangle list
            // refers to a vertex already in the mesh.
            mesh.vertices = vertices.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.colors = colors.ToArray();
            mesh.triangles = submeshesTriangles[0].ToArray();
        }

		// create mesh
		meshFilter.mesh = mesh;
		// Normals and bounds are computed once, after the whole ring is in the mesh.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
}
