/*
 * Splits a simple polygon into triangles by ear clipping, working in the x/y plane only. Process
 * first orders the vertices counter-clockwise, then keeps cutting off triangles that Snip accepts
 * until two vertices remain. Each cut appends positions to result and indices to resultTris,
 * without clearing either list. It returns false for fewer than three points or when no ear can be
 * found.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangulate
{
	private static float EPSILON = 1E-10f;

	private float Area(List<Vector3> contour)
	{
		int count = contour.Count;
		float area = 0f;
		int i = count - 1;
		int j = 0;
		while (j < count)
		{
			// Shoelace sum over consecutive edge pairs; the result is positive for
			// counter-clockwise order.
			area += contour[i].x * contour[j].y - contour[j].x * contour[i].y;
			i = j++;
		}
		return area * 0.5f;
	}

	private bool InsideTriangle(float Ax, float Ay, float Bx, float By, float Cx, float Cy, float Px, float Py)
	{
		float bcX = Cx - Bx;
		float bcY = Cy - By;
		float caX = Ax - Cx;
		float caY = Ay - Cy;
		float abX = Bx - Ax;
		float abY = By - Ay;
		float apX = Px - Ax;
		float apY = Py - Ay;
		float bpX = Px - Bx;
		float bpY = Py - By;
		float cpX = Px - Cx;
		float cpY = Py - Cy;
		float bcCrossBp = bcX * bpY - bcY * bpX;
		float abCrossAp = abX * apY - abY * apX;
		float caCrossCp = caX * cpY - caY * cpX;
		// A point on an edge counts as inside, so a vertex lying on the candidate's boundary also
		// blocks it.
		return bcCrossBp >= 0f && caCrossCp >= 0f && abCrossAp >= 0f;
	}

	private bool Snip(List<Vector3> contour, int u, int v, int w, int n, int[] V)
	{
		float ax = contour[V[u]].x;
		float ay = contour[V[u]].y;
		float bx = contour[V[v]].x;
		float by = contour[V[v]].y;
		float cx = contour[V[w]].x;
		float cy = contour[V[w]].y;
		// A cross product below EPSILON means the corner is clockwise or flat, so it is not an
		// ear.
		if ((bx - ax) * (cy - ay) - (by - ay) * (cx - ax) < Triangulate.EPSILON)
		{
			return false;
		}
		for (int p = 0; p < n; p++)
		{
			if (p != u && p != v && p != w)
			{
				float px = contour[V[p]].x;
				float py = contour[V[p]].y;
				if (this.InsideTriangle(ax, ay, bx, by, cx, cy, px, py))
				{
					return false;
				}
			}
		}
		return true;
	}

	public bool Process(List<Vector3> contour, ref List<Vector3> result, ref List<int> resultTris)
	{
		int count = contour.Count;
		if (count < 3)
		{
			return false;
		}
		int[] indices = new int[count];
		// Reverses the order of a clockwise or zero-area contour so every accepted ear winds
		// counter-clockwise.
		if (0f < this.Area(contour))
		{
			for (int i = 0; i < count; i++)
			{
				indices[i] = i;
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				indices[i] = count - 1 - i;
			}
		}
		int remaining = count;
		// When a full round of attempts finds no ear, as with a self-intersecting outline, Process
		// gives up and returns false.
		int attemptsLeft = 2 * remaining;
		int triangleCount = 0;
		int current = remaining - 1;
		while (remaining > 2)
		{
			if (0 >= attemptsLeft--)
			{
				return false;
			}
			int previous = current;
			// The three positions wrap around the shrinking ring; with 4 left, the first try uses
			// positions 3, 0, 1.
			if (remaining <= previous)
			{
				previous = 0;
			}
			current = previous + 1;
			if (remaining <= current)
			{
				current = 0;
			}
			int next = current + 1;
			if (remaining <= next)
			{
				next = 0;
			}
			if (this.Snip(contour, previous, current, next, remaining, indices))
			{
				int previousIndex = indices[previous];
				int currentIndex = indices[current];
				int nextIndex = indices[next];
				if (result != null)
				{
					result.Add(contour[previousIndex]);
					result.Add(contour[currentIndex]);
					result.Add(contour[nextIndex]);
				}
				if (resultTris != null)
				{
					// The indices go in reverse of the order used for the positions.
					resultTris.Add(nextIndex);
					resultTris.Add(currentIndex);
					resultTris.Add(previousIndex);
				}
				triangleCount++;
				// Shifting the later entries left removes the ear's middle vertex, and the attempt
				// budget resets for the smaller ring.
				int j = current;
				for (int k = current + 1; k < remaining; k++)
				{
					indices[j] = indices[k];
					j++;
				}
				remaining--;
				attemptsLeft = 2 * remaining;
			}
		}
		return true;
	}
}
