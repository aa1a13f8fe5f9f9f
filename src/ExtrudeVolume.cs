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
		Vector3[] array = new Vector3[sharedMesh.vertices.Length * 2];
		Vector2[] array2 = new Vector2[array.Length];
		int[] array3 = new int[sharedMesh.triangles.Length * 2 + sharedMesh.vertices.Length * 2 * 3];
		for (int i = 0; i < sharedMesh.vertices.Length; i++)
		{
			array[i] = sharedMesh.vertices[i];
			array[i + sharedMesh.vertices.Length] = sharedMesh.vertices[i] + this.extrusionDirection;
			Vector2 vector2 = sharedMesh.uv[i];
			array2[i + sharedMesh.uv.Length] = vector2;
			array2[i] = vector2;
		}
		for (int i = 0; i < sharedMesh.triangles.Length; i++)
		{
			array3[i] = sharedMesh.triangles[i];
			array3[sharedMesh.triangles.Length + (1 + i / 3) * 3 - i % 3 - 1] = sharedMesh.triangles[i] + sharedMesh.vertices.Length;
		}
		for (int i = 0; i < sharedMesh.vertices.Length; i++)
		{
			int num = i * 6 + sharedMesh.triangles.Length * 2;
			if (this.inverse)
			{
				array3[num] = i % sharedMesh.vertices.Length;
				array3[num + 1] = (i + 1) % sharedMesh.vertices.Length;
				array3[num + 2] = (i + 1) % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
				array3[num + 3] = i % sharedMesh.vertices.Length;
				array3[num + 4] = (i + 1) % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
				array3[num + 5] = i % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
			}
			else
			{
				array3[num] = (i + 1) % sharedMesh.vertices.Length;
				array3[num + 1] = i % sharedMesh.vertices.Length;
				array3[num + 2] = (i + 1) % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
				array3[num + 3] = i % sharedMesh.vertices.Length;
				array3[num + 4] = i % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
				array3[num + 5] = (i + 1) % sharedMesh.vertices.Length + sharedMesh.vertices.Length;
			}
		}
		sharedMesh.vertices = array;
		sharedMesh.uv = array2;
		sharedMesh.triangles = array3;
		sharedMesh.RecalculateNormals();
		sharedMesh.RecalculateBounds();
	}
}
