// Stand-in for the Unity engine's value types (vectors, rectangles, colours, matrices, Mathf,
// Random): written from the calls of src/ and example/, not from Unity's own code.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2 (float theX, float theY) {
			x = theX;
			y = theY;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3 (float theX, float theY, float theZ) {
			x = theX;
			y = theY;
			z = theZ;
		}

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public Vector3 normalized {
			get {
				float theLength = (float)Math.Sqrt(x * x + y * y + z * z);
				return (theLength < 1e-5f) ? new Vector3(0, 0, 0) : this * (1 / theLength);
			}
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString () {
			return FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float theX, float theY, float theZ, float theW) {
			x = theX;
			y = theY;
			z = theZ;
			w = theW;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>
		/// Turns z degrees about z, then x about x, then y about y, as Unity orders Euler angles.
		/// </summary>
		public static Quaternion Euler (float theX, float theY, float theZ) {
			return Axis(0, 1, 0, theY) * Axis(1, 0, 0, theX) * Axis(0, 0, 1, theZ);
		}

		static Quaternion Axis (float theX, float theY, float theZ, float theDegrees) {
			double theHalf = theDegrees * Math.PI / 360;
			float theSin = (float)Math.Sin(theHalf);
			return new Quaternion(theX * theSin, theY * theSin, theZ * theSin, (float)Math.Cos(theHalf));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public struct Matrix4x4 {
		readonly float[] itsValues;

		Matrix4x4 (float[] theValues) {
			itsValues = theValues;
		}

		/// <summary>Translation, then rotation, then scale: the matrix maps p to T(R(S p)).</summary>
		public static Matrix4x4 TRS (Vector3 thePosition, Quaternion theRotation, Vector3 theScale) {
			float x = theRotation.x, y = theRotation.y, z = theRotation.z, w = theRotation.w;
			return new Matrix4x4(new float[] {
				(1 - 2 * (y * y + z * z)) * theScale.x, 2 * (x * y - z * w) * theScale.y, 2 * (x * z + y * w) * theScale.z, thePosition.x,
				2 * (x * y + z * w) * theScale.x, (1 - 2 * (x * x + z * z)) * theScale.y, 2 * (y * z - x * w) * theScale.z, thePosition.y,
				2 * (x * z - y * w) * theScale.x, 2 * (y * z + x * w) * theScale.y, (1 - 2 * (x * x + y * y)) * theScale.z, thePosition.z,
				0, 0, 0, 1 });
		}
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float theX, float theY, float theWidth, float theHeight) {
			x = theX;
			y = theY;
			width = theWidth;
			height = theHeight;
		}

		public override string ToString () {
			return FormattableString.Invariant($"({x},{y},{width},{height})");
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float theR, float theG, float theB, float theA) {
			r = theR;
			g = theG;
			b = theB;
			a = theA;
		}
	}

	public enum KeyCode {
		R
	}

	public static class Mathf {
		public static int Max (int a, int b) { return Math.Max(a, b); }
		public static int Min (int a, int b) { return Math.Min(a, b); }
	}

	/// <summary>One generator for the whole game, as in Unity; InitState makes its draws repeatable.</summary>
	public static class Random {
		static System.Random itsGenerator = new System.Random();

		public static void InitState (int theSeed) {
			itsGenerator = new System.Random(theSeed);
		}

		/// <summary>An int from min up to but not including max.</summary>
		public static int Range (int theMin, int theMax) {
			return (theMax <= theMin) ? theMin : itsGenerator.Next(theMin, theMax);
		}

		/// <summary>A float from 0 to 1.</summary>
		public static float value { get { return (float)itsGenerator.NextDouble(); } }
	}
}
