// Stand-in for Unity's Gizmos: each line goes to the console instead of the scene view.
using System;

namespace UnityEngine {
	public static class Gizmos {
		public static void DrawLine (Vector3 from, Vector3 to) {
			Console.WriteLine ("Gizmo " + from + " " + to);
		}
	}
}
