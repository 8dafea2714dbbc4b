// Stand-in for Unity's Mathf: the members that the project calls.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Rad2Deg = 180f / PI;
		public const float Deg2Rad = PI / 180f;

		public static float Atan2 (float y, float x) {
			return (float)Math.Atan2 (y, x);
		}

		public static float Sqrt (float f) {
			return (float)Math.Sqrt (f);
		}

		public static float Abs (float f) {
			return Math.Abs (f);
		}

		public static float Sin (float f) {
			return (float)Math.Sin (f);
		}

		public static float Cos (float f) {
			return (float)Math.Cos (f);
		}

		/// <summary>
		/// NaN passes through unclamped.
		/// </summary>
		public static float Clamp01 (float value) {
			return value < 0 ? 0 : value > 1 ? 1 : value;
		}

		/// <summary>
		/// The shortest signed difference from current to target, in degrees (-180, 180].
		/// </summary>
		public static float DeltaAngle (float current, float target) {
			float d = (target - current) % 360;
			if (d > 180) {
				d -= 360;
			} else if (d <= -180) {
				d += 360;
			}
			return d;
		}
	}
}
