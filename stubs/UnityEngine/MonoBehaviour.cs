// Stand-in for Unity's MonoBehaviour. PlayerLoop runs its Start, Update and Invoke'd calls.
namespace UnityEngine {
	public class MonoBehaviour : Component {
		public bool enabled = true;
		internal bool started;

		public void Invoke (string methodName, float time) {
			PlayerLoop.Schedule (this, methodName, time);
		}
	}
}
