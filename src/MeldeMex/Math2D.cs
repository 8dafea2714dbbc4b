/*
 * Static 2D vector helpers: cross products, turn orientation, signed angles between vectors and an
 * inclusive point-in-triangle test. The double versions widen components before multiplying, while
 * the F versions stay in float.
 */
using System;
using UnityEngine;

namespace MeldeMex
{
	public static class Math2D
	{
		/// <summary>
		/// (b - a) × (c - b), which is twice the signed area of triangle abc: positive for a
		/// counterclockwise turn, zero when the points are collinear.
		/// </summary>
		public static double Orientation (Vector2 a, Vector2 b, Vector2 c)
		{
			double x1 = b.x - a.x;
			double y1 = b.y - a.y;
			double x2 = c.x - b.x;
			double y2 = c.y - b.y;
			return x1 * y2 - y1 * x2;
		}

		public static float OrientationF (Vector2 a, Vector2 b, Vector2 c)
		{
			float x1 = b.x - a.x;
			float y1 = b.y - a.y;
			float x2 = c.x - b.x;
			float y2 = c.y - b.y;
			return x1 * y2 - y1 * x2;
		}

		public static double Cross (Vector2 a, Vector2 b)
		{
			return a.x * (double)b.y - a.y * (double)b.x;
		}

		public static float CrossF (Vector2 a, Vector2 b)
		{
			return a.x * b.y - a.y * b.x;
		}

		public static double Dot (Vector2 a, Vector2 b)
		{
			return a.x * (double)b.x + a.y * (double)b.y;
		}

		/// <summary>
		/// Atan2 gives (-π, π], and adding 2π to negatives maps -π/2 to 3π/2, so the result is in
		/// [0, 2π).
		/// </summary>
		public static double AngleAbs (Vector2 a, Vector2 b)
		{
			double angle = Math.Atan2 (Cross (a, b), a.x * (double)b.x + a.y * (double)b.y);
			return angle >= 0 ? angle : angle + 2 * Math.PI;
		}

		public static double Angle (Vector2 a, Vector2 b)
		{
			return Math.Atan2 (Cross (a, b), a.x * (double)b.x + a.y * (double)b.y);
		}

		public static double AngleTan (Vector2 a, Vector2 b)
		{
			return Cross (a, b) / (a.x * (double)b.x + a.y * (double)b.y);
		}

		public static float AngleAbsF (Vector2 a, Vector2 b)
		{
			float angle = Mathf.Atan2 (CrossF (a, b), Vector2.Dot (a, b));
			return angle >= 0 ? angle : angle + 2 * Mathf.PI;
		}

		public static float AngleF (Vector2 a, Vector2 b)
		{
			return Mathf.Atan2 (CrossF (a, b), Vector2.Dot (a, b));
		}

		public static float AngleTanF (Vector2 a, Vector2 b)
		{
			return CrossF (a, b) / Vector2.Dot (a, b);
		}

		/// <summary>
		/// v counts, edges included, when both sub-triangle areas share areaABC's sign and sum to
		/// at most it. For a (0,0), b (1,0), c (0,1) and v (0.25,0.25), each sub-area is 0.25 and
		/// areaABC is 1, so the result is true.
		/// </summary>
		public static bool VertexInsideTriangle (Vector2 v, Vector2 a, Vector2 b, Vector2 c)
		{
			Vector2 va = v - a;
			Vector2 ba = b - a;
			Vector2 ca = c - a;
			double areaABC = Cross (ba, ca);
			if (areaABC != 0) {
				double areaPCA = Cross (va, ca);
				double areaBAP = Cross (ba, va);
				return areaPCA >= 0 && areaBAP >= 0 && 
					areaPCA + areaBAP <= areaABC || areaPCA <= 0 && areaBAP <= 0 && areaPCA + areaBAP >= areaABC;
			} else {
				// For a collinear triangle, v must lie on line ab and project within segment ab or
				// segment ac.
				if (Cross (va, ba) == 0) {
					double dotAB = va.x * (double)ba.x + va.y * (double)ba.y;
					double dotAC = va.x * (double)ca.x + va.y * (double)ca.y;
					return dotAB >= 0 && dotAB <= ba.sqrMagnitude || dotAC >= 0 && dotAC <= ca.sqrMagnitude;
				}
				return false;
			}
		}
	}
}
