// Stand-in for the Unity engine (namespace UnityEngine), which cannot be had here:
// the vector, quaternion and matrix math that the game's scripts call, handed on to System.Numerics.
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;

		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;

		public float y;

		public float z;

		public static Vector3 zero => new Vector3(0f, 0f, 0f);

		public static Vector3 up => new Vector3(0f, 1f, 0f);

		public static Vector3 forward => new Vector3(0f, 0f, 1f);

		public static Vector3 right => new Vector3(1f, 0f, 0f);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z)
		{
		}

		internal N.Vector3 Numerics => new N.Vector3(this.x, this.y, this.z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.Numerics + b.Numerics);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.Numerics - b.Numerics);

		public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0f);

		public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
	}

	public struct Vector4
	{
		public float x;

		public float y;

		public float z;

		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}

	public struct Quaternion
	{
		public float x;

		public float y;

		public float z;

		public float w;

		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

		private Quaternion(N.Quaternion q)
		{
			this.x = q.X;
			this.y = q.Y;
			this.z = q.Z;
			this.w = q.W;
		}

		internal N.Quaternion Numerics => new N.Quaternion(this.x, this.y, this.z, this.w);

		public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Numerics), angle * Mathf.Deg2Rad));

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.Numerics * b.Numerics);

		public static Vector3 operator *(Quaternion rotation, Vector3 point) => new Vector3(N.Vector3.Transform(point.Numerics, rotation.Numerics));
	}

	public struct Matrix4x4
	{
		// System.Numerics' row-vector form: Unity's matrix * v is v transformed by this.
		private N.Matrix4x4 m;

		public Matrix4x4 inverse
		{
			get
			{
				N.Matrix4x4.Invert(this.m, out N.Matrix4x4 result);
				return new Matrix4x4 { m = result };
			}
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { m = N.Matrix4x4.CreateScale(s.Numerics) * N.Matrix4x4.CreateFromQuaternion(q.Numerics) * N.Matrix4x4.CreateTranslation(pos.Numerics) };

		public static Vector4 operator *(Matrix4x4 lhs, Vector4 vector)
		{
			N.Vector4 result = N.Vector4.Transform(new N.Vector4(vector.x, vector.y, vector.z, vector.w), lhs.m);
			return new Vector4(result.X, result.Y, result.Z, result.W);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = System.MathF.PI / 180f;

		public static float Sin(float f) => System.MathF.Sin(f);

		public static float Cos(float f) => System.MathF.Cos(f);

		public static float Abs(float f) => System.MathF.Abs(f);
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		/// <summary>
		/// This gives a value in [0, 1) that is never 1, unlike Unity, whose Random.value is
		/// inclusive of 1.
		/// </summary>
		public static float value => Random.random.NextSingle();

		public static int Range(int min, int max) => Random.random.Next(min, max);
	}
}
