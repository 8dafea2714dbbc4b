// Stand-in only, no Unity class: what Unity's player loop does, called by the host in Unity's
// place. Frame runs one frame, Pause sends the app to the background and back, scenes holds
// what LoadLevel builds for a level, and Reset ends every live object between runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class PlayerLoop {
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		private static readonly List<Tuple<MonoBehaviour, string, float>> invoked = new List<Tuple<MonoBehaviour, string, float>> ();
		private static float time;

		/// <summary>
		/// Starts the behaviours not yet started, updates them all with key released during the
		/// frame, then fires the Invoke'd calls whose time has come.
		/// </summary>
		public static void Frame (float seconds = 1f / 60, KeyCode released = KeyCode.None) {
			time += seconds;
			Input.released = released;
			MonoBehaviour[] behaviours = GameObject.live.Where (g => g.activeInHierarchy)
				.SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToArray ();
			foreach (MonoBehaviour b in behaviours.Where (b => !b.started)) {
				b.started = true;
				b.Call ("Start");
			}
			foreach (MonoBehaviour b in behaviours) {
				b.Call ("Update");
			}
			Input.released = KeyCode.None;
			foreach (var call in invoked.Where (c => c.Item3 <= time).ToArray ()) {
				invoked.Remove (call);
				if (GameObject.live.Contains (call.Item1.gameObject)) {
					call.Item1.Call (call.Item2);
				}
			}
		}

		public static void Pause (bool paused) {
			SendToAll ("OnApplicationPause", paused);
		}

		public static void Reset () {
			foreach (GameObject g in GameObject.live.ToArray ()) {
				g.Destroy ();
			}
			invoked.Clear ();
			scenes.Clear ();
			time = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			AudioListener.pause = false;
			Application.platform = RuntimePlatform.Android;
			Application.loadedLevelName = "";
		}

		internal static void Schedule (MonoBehaviour target, string methodName, float seconds) {
			invoked.Add (Tuple.Create (target, methodName, time + seconds));
		}

		internal static void SendToAll (string message, object value = null) {
			foreach (GameObject g in GameObject.live.ToArray ()) {
				g.SendMessage (message, value);
			}
		}
	}
}
