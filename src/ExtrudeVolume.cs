/*
 * Turns the flat mesh on this object's MeshFilter into a solid. It duplicates every vertex shifted
 * by extrusionDirection, adds a reversed copy of each triangle for the far cap, and joins
 * consecutive vertices with wall quads. The sharedMesh is rewritten in place, so every renderer
 * using that mesh sees the result, and a second call extrudes the already doubled mesh.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ExtrudeVolume : MonoBehaviour
{
	public Vector3 extrusionDirection = Vector3.forward;

	public List<Vector3> extrusionDirections;

	public bool inverse;

	private MeshFilter mf;

	private void Awake()
	{
		this.mf = base.GetComponent<MeshFilter>();
		// Fills in two default directions when the serialized list is missing or empty.
		if (this.extrusionDirections == null || this.extrusionDirections.Count == 0)
		{
			this.extrusionDirections = new List<Vector3>
			{
				Vector3.forward,
				Vector3.forward + Vector3.up
			};
		}
	}

	private void Start()
	{
	}

	public void Extrude()
	{
		Mesh sharedMesh = this.mf.sharedMesh;
		// With n vertices and T triangle indices, the layout is: originals at 0..n-1, shifted
		// copies at n..2n-1, then T cap indices, T far-cap indices and 6n wall indices.
		Vector3[] vertices = new Vector3[sharedMesh.vertices.Length * 2];
		Vector2[] uvs = new Vector2[vertices.Length];
		int[] triangles = new int[sharedMesh.triangles.Length * 2 + sharedMesh.vertices.Length * 2 * 3];
		for (int i = 0; i < sharedMesh.vertices.Length; i++)
		{
			vertices[i] = sharedMesh.vertices[i];
			vertices[i + sharedMesh.vertices.Length] = sharedMesh.vertices[i] + this.extrusionDirection;
			// The mesh needs one uv per vertex, and both copies of a vertex share it.
			Vector2 uv = sharedMesh.uv[i];
			uvs[i + sharedMesh.uv.Length] = uv;
			uvs[i] = uv;
		}
		for (int i = 0; i < sharedMesh.triangles.Length; i++)
		{
			triangles[i] = sharedMesh.triangles[i];
			// Writes each far-cap triangle backwards within its slot of three: i = 0, 1, 2 land at
			// offsets 2, 1, 0, so (a, b, c) becomes (c+n, b+n, a+n) and faces the opposite way.
			triangles[sharedMesh.triangles.Length + (1 + i / 3) * 3 - i % 3 - 1] = sharedMesh.triangles[i] + sharedMesh.vertices.Length;
		}
		for (int i = 0; i < sharedMesh.vertices.Length; i++)
		{
			// Vertex i is joined to vertex i+1, wrapping at the end; with n = 4, vertex 3 pairs
			// with 0. This assumes the vertices run in order around the outline. inverse flips the
			// winding of both wall triangles.
			int wallStart = i * 6 + sharedMesh.triangles.Length * 2;
			if (this.inverse)
			{
				triangles[wallStart] = i % sharedMesh.vertices.Length;
				triangles[wallStart + 1] = (i + 1) % sharedMesh.vertices.Length;
				triangles[wallStart + 2] = (i + 1) % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
				triangles[wallStart + 3] = i % sharedMesh.vertices.Length;
				triangles[wallStart + 4] = (i + 1) % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
				triangles[wallStart + 5] = i % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
			}
			else
			{
				triangles[wallStart] = (i + 1) % sharedMesh.vertices.Length;
				triangles[wallStart + 1] = i % sharedMesh.vertices.Length;
				triangles[wallStart + 2] = (i + 1) % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
				triangles[wallStart + 3] = i % sharedMesh.vertices.Length;
				triangles[wallStart + 4] = i % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
				triangles[wallStart + 5] = (i + 1) % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
			}
		}
		// The vertex array is enlarged before the triangles are assigned, because the new indices
		// reach up to 2n-1.
		sharedMesh.vertices = vertices;
		sharedMesh.uv = uvs;
		sharedMesh.triangles = triangles;
		sharedMesh.RecalculateNormals();
		sharedMesh.RecalculateBounds();
	}
}
