// Stand-in for Unity's value types and maths: vectors, quaternion, colour, Mathf and Random.
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 right
		{
			get { return new Vector3(1, 0, 0); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0, 0, 0, 1); }
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;

		public static float Pow(float f, float p)
		{
			return (float)System.Math.Pow(f, p);
		}

		public static int FloorToInt(float f)
		{
			return (int)System.Math.Floor(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)System.Math.Ceiling(f);
		}

		public static float Abs(float f)
		{
			return System.Math.Abs(f);
		}

		public static float Cos(float f)
		{
			return (float)System.Math.Cos(f);
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Max(params int[] values)
		{
			// An empty argument list throws in this stub, unlike Unity, which returns 0.
			return values.Max();
		}

		// halves go to the even number, as in Unity
		public static float Round(float f)
		{
			return (float)System.Math.Round(f);
		}
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		public static float value
		{
			// This stub never returns 1, unlike Unity, whose range includes 1.
			get { return (float)generator.NextDouble(); }
		}

		// max is excluded
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}
}
