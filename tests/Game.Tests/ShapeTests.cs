/*
 * Tests polygon triangulation, mesh extrusion, corner editing through control points, and the
 * mapping between a control point's local and world positions. The helpers build flat outlines
 * from x, y pairs, a 2 by 2 square PolygonShape with its mesh already generated, and a vector
 * comparison to 4 decimals for results that pass through rotation and scaling. Each test checks
 * exact vertices, index orders, triangle counts or areas traced from small shapes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The scene, the settings and PlayerPrefs are shared by every test: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShapeTests
{
	/// <summary>
	/// The numbers must come in x, y pairs, each of which becomes one point at z = 0, so (0, 0, 1,
	/// 0) gives two points.
	/// </summary>
	private static List<Vector3> Outline(params float[] xy)
	{
		List<Vector3> outline = new List<Vector3>();
		for (int i = 0; i < xy.Length; i += 2)
		{
			outline.Add(new Vector3(xy[i], xy[i + 1], 0f));
		}
		return outline;
	}

	private static PolygonShape Square()
	{
		PolygonShape shape = new GameObject("shape").AddComponent<PolygonShape>();
		shape.corners.AddRange(ShapeTests.Outline(0f, 0f, 2f, 0f, 2f, 2f, 0f, 2f));
		shape.GenerateMesh();
		return shape;
	}

	private static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.Equal(expected.x, actual.x, 4);
		Assert.Equal(expected.y, actual.y, 4);
		Assert.Equal(expected.z, actual.z, 4);
	}

	[Fact]
	public void ProcessCoversAClockwiseSquareAndAConcaveOutline()
	{
		// The corners run clockwise: up, then right, then down.
		List<Vector3> square = ShapeTests.Outline(0f, 0f, 0f, 1f, 1f, 1f, 1f, 0f);
		// This is an L shape of area 3 with one reflex corner, at (1, 1).
		List<Vector3> ell = ShapeTests.Outline(0f, 0f, 2f, 0f, 2f, 1f, 1f, 1f, 1f, 2f, 0f, 2f);
		foreach ((List<Vector3> outline, float area) in new[] { (square, 1f), (ell, 3f) })
		{
			List<Vector3> result = new List<Vector3>();
			List<int> tris = new List<int>();
			Assert.True(new Triangulate().Process(outline, ref result, ref tris));
			// n corners give n - 2 triangles of 3 indices each: 4 corners give 6 indices and 6
			// corners give 12.
			Assert.Equal((outline.Count - 2) * 3, tris.Count);
			float covered = 0f;
			for (int i = 0; i < tris.Count; i += 3)
			{
				Vector3 a = outline[tris[i]];
				Vector3 b = outline[tris[i + 1]];
				Vector3 c = outline[tris[i + 2]];
				Assert.Equal(c, result[i]);
				// Half the absolute cross product of two edges is the triangle's area whatever its
				// winding; (0, 0), (1, 0), (0, 1) gives 0.5.
				covered += Math.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2f;
			}
			// The triangles' areas must add up to the outline's area: 1 for the square and 3 for
			// the L.
			Assert.Equal(area, covered, 4);
		}
	}

	[Fact]
	public void ProcessRefusesFewerThanThreePoints()
	{
		List<Vector3> result = null;
		List<int> tris = null;
		// Two points cannot form a triangle, so Process must return false.
		Assert.False(new Triangulate().Process(ShapeTests.Outline(0f, 0f, 1f, 0f), ref result, ref tris));
	}

	[Fact]
	public void ExtrudeAddsAMovedBackFaceAndSideWallsThatInverseTurns()
	{
		// Each case gives the first side wall's six indices; inverse swaps two indices in each of
		// its triangles, which flips their winding.
		foreach ((bool inverse, int[] firstWall) in new[] { (false, new[] { 1, 0, 4, 0, 3, 4 }), (true, new[] { 0, 1, 4, 0, 4, 3 }) })
		{
			GameObject flat = new GameObject("flat");
			Mesh mesh = new Mesh { vertices = ShapeTests.Outline(0f, 0f, 1f, 0f, 0f, 1f).ToArray(), uv = new Vector2[3], triangles = new[] { 0, 1, 2 } };
			flat.AddComponent<MeshFilter>().sharedMesh = mesh;
			ExtrudeVolume extruder = flat.AddComponent<ExtrudeVolume>();
			// The back copies move by (0, 0, 2), so vertex 4, the copy of vertex 1 at (1, 0, 0),
			// ends at (1, 0, 2).
			extruder.extrusionDirection = new Vector3(0f, 0f, 2f);
			extruder.inverse = inverse;
			extruder.Extrude();
			Assert.Equal(new Vector3(1f, 0f, 2f), mesh.vertices[4]);
			// The back face repeats the front triangle on the copies 3 to 5 in reverse order, 5 4
			// 3, so it faces the other way.
			Assert.Equal(new[] { 0, 1, 2, 5, 4, 3 }, mesh.triangles[..6]);
			Assert.Equal(firstWall, mesh.triangles[6..12]);
		}
	}

	[Fact]
	public void MovedDeletedAndAddedCornersChangeTheMesh()
	{
		PolygonShape shape = ShapeTests.Square();
		MeshFilter meshFilter = shape.GetComponent<MeshFilter>();
		Assert.Equal(6, meshFilter.sharedMesh.triangles.Length);
		// Control point 2 is the corner (2, 2); moving it to (4, 4) must show up as vertex 2 of
		// the regenerated mesh.
		ControlPoint moved = shape.GetControlPoints()[2];
		moved.MoveTo(new Vector3(4f, 4f, 0f));
		shape.SetControlPoint(moved);
		Assert.Equal(new Vector3(4f, 4f, 0f), meshFilter.sharedMesh.vertices[2]);
		ControlPoint deleted = shape.GetControlPoints()[1];
		// Turning the point into a delete removes corner 1 at (2, 0), leaving 3 corners and a
		// single triangle.
		deleted.type = ControlPointType.delete;
		shape.SetControlPoint(deleted);
		Assert.Equal(ShapeTests.Outline(0f, 0f, 4f, 4f, 0f, 2f), meshFilter.sharedMesh.vertices);
		Assert.Equal(3, meshFilter.sharedMesh.triangles.Length);
		ControlPoint added = shape.GetControlPoints()[0];
		added.type = ControlPointType.add;
		// An add inserts after the point's index, so from corner 0 the new (3, 0) becomes corner
		// 1, giving 4 corners and 2 triangles again.
		added.MoveTo(new Vector3(3f, 0f, 0f));
		shape.SetControlPoint(added);
		Assert.Equal(ShapeTests.Outline(0f, 0f, 3f, 0f, 4f, 4f, 0f, 2f), meshFilter.sharedMesh.vertices);
		Assert.Equal(6, meshFilter.sharedMesh.triangles.Length);
	}

	[Fact]
	public void ExtrudingAShapeAddsAnExtruderAndExtrudesTheShapesMesh()
	{
		PolygonShape shape = ShapeTests.Square();
		shape.Extrude();
		Assert.NotNull(shape.GetComponent<ExtrudeVolume>());
		// The square's 4 front vertices are followed by back copies moved by (0, 0, 1), so vertex
		// 6, the copy of corner 2 at (2, 2, 0), is (2, 2, 1).
		Assert.Equal(new Vector3(2f, 2f, 1f), shape.GetComponent<MeshFilter>().sharedMesh.vertices[6]);
	}

	[Fact]
	public void WorldPositionFollowsAMovedTurnedAndScaledParent()
	{
		Transform parent = new GameObject("parent").transform;
		parent.position = new Vector3(10f, 0f, 0f);
		parent.rotation = Quaternion.AngleAxis(90f, Vector3.up);
		parent.localScale = new Vector3(2f, 2f, 2f);
		ControlPoint point = new ControlPoint(0, new Vector3(1f, 0f, 0f), parent, ControlPointType.move);
		// Scaling the local (1, 0, 0) by 2 gives (2, 0, 0); turning 90 degrees about y sends x to
		// -z, giving (0, 0, -2); adding (10, 0, 0) gives (10, 0, -2).
		ShapeTests.AssertNear(new Vector3(10f, 0f, -2f), point.WorldPosition);
		point.WorldPosition = new Vector3(10f, 4f, 0f);
		// In reverse, (10, 4, 0) minus (10, 0, 0) is (0, 4, 0); the turn leaves y alone, and
		// halving gives (0, 2, 0).
		ShapeTests.AssertNear(new Vector3(0f, 2f, 0f), point.position);
	}
}
