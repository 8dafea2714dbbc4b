// Stand-in for Unity's Object: a name, and the mark that keeps an object across scene loads.
namespace UnityEngine {
	public class Object {
		public string name;

		public static void DontDestroyOnLoad (Object target) {
			((GameObject)target).kept = true;
		}
	}
}
