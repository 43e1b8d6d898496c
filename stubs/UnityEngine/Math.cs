// Stand-in for the Unity engine: its vector, rotation, colour and math types, with only what the scripts, the example and the tests use.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public const float Rad2Deg = 180 / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }

		public static float Cos(float f) { return (float)Math.Cos(f); }

		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public void Normalize()
		{
			Vector3 normalized = this;
			normalized.Normalize();
			this = normalized;
		}

		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		public static Vector2 operator *(float d, Vector2 v) { return new Vector2(d * v.x, d * v.y); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }

		public void Set(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		//Too short a vector becomes zero, as in Unity
		public void Normalize()
		{
			float length = magnitude;
			this = length > 1E-05f ? new Vector3(x / length, y / length, z / length) : zero;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		//angle in degrees
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis.Normalize();
			float halfAngle = angle * Mathf.PI / 360;
			float s = Mathf.Sin(halfAngle);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(halfAngle));
		}

		public void ToAngleAxis(out float angle, out Vector3 axis)
		{
			float clampedW = Math.Clamp(w, -1, 1);
			angle = 2 * (float)Math.Acos(clampedW) * Mathf.Rad2Deg;
			float s = Mathf.Sqrt(1 - clampedW * clampedW);
			axis = s < 1E-05f ? new Vector3(1, 0, 0) : new Vector3(x / s, y / s, z / s);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		//Rotates the vector: q * v * q^-1
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion rotated = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(rotated.x, rotated.y, rotated.z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }

		public static Color green { get { return new Color(0, 1, 0, 1); } }

		public static Color red { get { return new Color(1, 0, 0, 1); } }

		/// <summary>
		/// Prints each channel with one decimal, as RGBA(1.0, 0.0, 0.0, 1.0), where Unity's Color
		/// prints three, as RGBA(1.000, 0.000, 0.000, 1.000).
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F1}, {1:F1}, {2:F1}, {3:F1})", r, g, b, a);
		}
	}
}
