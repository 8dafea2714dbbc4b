// Stand-in for Unity's Vector2: the members that the project calls, written from their callers.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero {
			get { return new Vector2 (0, 0); }
		}

		public float sqrMagnitude {
			get { return x * x + y * y; }
		}

		public float magnitude {
			get { return (float)Math.Sqrt (sqrMagnitude); }
		}

		/// <summary>
		/// The zero vector stays zero.
		/// </summary>
		public Vector2 normalized {
			get {
				float m = magnitude;
				// Unity also returns zero for magnitudes up to 1e-5; here only an exact zero does.
				return m > 0 ? this / m : zero;
			}
		}

		public static float Dot (Vector2 a, Vector2 b) {
			return a.x * b.x + a.y * b.y;
		}

		public static float Distance (Vector2 a, Vector2 b) {
			return (a - b).magnitude;
		}

		/// <summary>
		/// t is clamped to 0..1.
		/// </summary>
		public static Vector2 Lerp (Vector2 a, Vector2 b, float t) {
			t = Mathf.Clamp01 (t);
			return new Vector2 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) {
			return new Vector2 (a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator - (Vector2 a, Vector2 b) {
			return new Vector2 (a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator - (Vector2 a) {
			return new Vector2 (-a.x, -a.y);
		}

		public static Vector2 operator * (Vector2 a, float f) {
			return new Vector2 (a.x * f, a.y * f);
		}

		public static Vector2 operator / (Vector2 a, float f) {
			return new Vector2 (a.x / f, a.y / f);
		}

		/// <summary>
		/// Exact comparison, as Polygon's edge tests expect.
		/// </summary>
		public static bool operator == (Vector2 a, Vector2 b) {
			// Unity's == counts vectors within a tiny distance as equal; here any difference
			// counts.
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator != (Vector2 a, Vector2 b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return other is Vector2 && this == (Vector2)other;
		}

		public override int GetHashCode () {
			return HashCode.Combine (x, y);
		}

		public override string ToString () {
			return "(" + x + ", " + y + ")";
		}
	}
}
