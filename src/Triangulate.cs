using System.Collections.Generic;
using UnityEngine;

public class Triangulate
{
	private static float EPSILON = 1E-10f;

	private float Area(List<Vector3> contour)
	{
		int count = contour.Count;
		float num = 0f;
		int i = count - 1;
		int j = 0;
		while (j < count)
		{
			num += contour[i].x * contour[j].y - contour[j].x * contour[i].y;
			i = j++;
		}
		return num * 0.5f;
	}

	private bool InsideTriangle(float Ax, float Ay, float Bx, float By, float Cx, float Cy, float Px, float Py)
	{
		float num = Cx - Bx;
		float num2 = Cy - By;
		float num3 = Ax - Cx;
		float num4 = Ay - Cy;
		float num5 = Bx - Ax;
		float num6 = By - Ay;
		float num7 = Px - Ax;
		float num8 = Py - Ay;
		float num9 = Px - Bx;
		float num10 = Py - By;
		float num11 = Px - Cx;
		float num12 = Py - Cy;
		float num13 = num * num10 - num2 * num9;
		float num14 = num5 * num8 - num6 * num7;
		float num15 = num3 * num12 - num4 * num11;
		return num13 >= 0f && num15 >= 0f && num14 >= 0f;
	}

	private bool Snip(List<Vector3> contour, int u, int v, int w, int n, int[] V)
	{
		int num = 0;
		float ax = contour[V[u]].x;
		float ay = contour[V[u]].y;
		float bx = contour[V[v]].x;
		float by = contour[V[v]].y;
		float cx = contour[V[w]].x;
		float cy = contour[V[w]].y;
		if ((bx - ax) * (cy - ay) - (by - ay) * (cx - ax) < Triangulate.EPSILON)
		{
			return false;
		}
		for (num = 0; num < n; num++)
		{
			if (num != u && num != v && num != w)
			{
				float px = contour[V[num]].x;
				float py = contour[V[num]].y;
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
		int[] array = new int[count];
		if (0f < this.Area(contour))
		{
			for (int i = 0; i < count; i++)
			{
				array[i] = i;
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				array[i] = count - 1 - i;
			}
		}
		int num = count;
		int num2 = 2 * num;
		int num3 = 0;
		int num4 = num - 1;
		while (num > 2)
		{
			if (0 >= num2--)
			{
				return false;
			}
			int num5 = num4;
			if (num <= num5)
			{
				num5 = 0;
			}
			num4 = num5 + 1;
			if (num <= num4)
			{
				num4 = 0;
			}
			int num6 = num4 + 1;
			if (num <= num6)
			{
				num6 = 0;
			}
			if (this.Snip(contour, num5, num4, num6, num, array))
			{
				int num7 = array[num5];
				int num8 = array[num4];
				int num9 = array[num6];
				if (result != null)
				{
					result.Add(contour[num7]);
					result.Add(contour[num8]);
					result.Add(contour[num9]);
				}
				if (resultTris != null)
				{
					resultTris.Add(num9);
					resultTris.Add(num8);
					resultTris.Add(num7);
				}
				num3++;
				int j = num4;
				for (int k = num4 + 1; k < num; k++)
				{
					array[j] = array[k];
					j++;
				}
				num--;
				num2 = 2 * num;
			}
		}
		return true;
	}
}
