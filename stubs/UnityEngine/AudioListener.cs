// Stand-in for Unity's AudioListener: no sound is played, only its volume and pause are kept.
namespace UnityEngine {
	public static class AudioListener {
		public static float volume = 1;
		public static bool pause;
	}
}
