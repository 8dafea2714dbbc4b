// Stand-in for Unity's Input: the key that PlayerLoop.Frame was told is released in that frame.
namespace UnityEngine {
	public enum KeyCode {None, Escape};

	public static class Input {
		internal static KeyCode released;

		public static bool GetKeyUp (KeyCode key) {
			return key != KeyCode.None && key == released;
		}
	}
}
