/*
 * Builds a flat mesh from an editable list of corners. GenerateMesh triangulates the corners and
 * uses them directly as the vertices, with each corner's x and y as its UV. It stores the new Mesh
 * on the object's MeshFilter, adding the filter if there is none. GetControlPoints offers one move
 * point per corner, numbered by list index, and SetControlPoint applies an edited point at that
 * index and then regenerates the mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class PolygonShape : CommonShape
{
	public List<Vector3> corners = new List<Vector3>();

	public override void GenerateMesh()
	{
		MeshFilter meshFilter = base.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = base.gameObject.AddComponent<MeshFilter>();
		}
		List<Vector3> result = null;
		List<int> resultTris = new List<int>();
		// The triangle indices refer to corner positions, which is why the corners array itself
		// serves as the vertex array.
		new Triangulate().Process(this.corners, ref result, ref resultTris);
		Vector2[] uv = new Vector2[this.corners.Count];
		for (int i = 0; i < uv.Length; i++)
		{
			uv[i] = new Vector2(this.corners[i].x, this.corners[i].y);
		}
		Mesh mesh = new Mesh();
		mesh.vertices = this.corners.ToArray();
		mesh.uv = uv;
		mesh.triangles = resultTris.ToArray();
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		meshFilter.sharedMesh = mesh;
	}

	public override List<ControlPoint> GetControlPoints()
	{
		List<ControlPoint> list = new List<ControlPoint>();
		for (int i = 0; i < this.corners.Count; i++)
		{
			list.Add(new ControlPoint(i, this.corners[i], base.transform, ControlPointType.move));
		}
		return list;
	}

	// Moves the corner to the point's changed position, deletes it, or adds a corner there after it.
	public override void SetControlPoint(ControlPoint controlPoint)
	{
		switch (controlPoint.type)
		{
		case ControlPointType.move:
			this.corners[controlPoint.id] = controlPoint.changedPosition;
			break;
		case ControlPointType.delete:
			this.corners.RemoveAt(controlPoint.id);
			break;
		case ControlPointType.add:
			this.corners.Insert(controlPoint.id + 1, controlPoint.changedPosition);
			break;
		}
		this.GenerateMesh();
	}
}
