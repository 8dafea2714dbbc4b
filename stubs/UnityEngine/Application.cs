// Stand-in for Unity's Application. LoadLevel destroys the live objects not kept by
// DontDestroyOnLoad, builds the level that the host gave PlayerLoop.scenes, if any, and sends
// OnLevelWasLoaded to every live object. Quit sends OnApplicationQuit.
namespace UnityEngine {
	public enum RuntimePlatform {LinuxPlayer, Android, IPhonePlayer};

	public static class Application {
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName = "";

		public static void LoadLevel (string name) {
			foreach (GameObject g in GameObject.live.ToArray ()) {
				if (!g.kept) {
					g.Destroy ();
				}
			}
			loadedLevelName = name;
			System.Action build;
			if (PlayerLoop.scenes.TryGetValue (name, out build)) {
				build ();
			}
			PlayerLoop.SendToAll ("OnLevelWasLoaded", 0);
		}

		public static void Quit () {
			PlayerLoop.SendToAll ("OnApplicationQuit");
		}
	}
}
