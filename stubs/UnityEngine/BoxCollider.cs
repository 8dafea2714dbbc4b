// Stand-in for Unity's BoxCollider: only whether it is enabled.
namespace UnityEngine {
	public class BoxCollider : Component {
		public bool enabled = true;
	}
}
