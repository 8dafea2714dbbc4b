// Stand-in for Unity's Debug: the log, and the renderer's lines, go to the console.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}

		public static void DrawLine (Vector3 start, Vector3 end, Color color) {
			Console.WriteLine ("DrawLine " + start + " " + end + " " + color);
		}
	}
}
