// Stand-in for Unity's Transform: only the parent and children of a GameObject.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		public Transform parent;
		internal readonly List<Transform> children = new List<Transform> ();

		public void SetParent (Transform newParent) {
			if (parent != null) {
				parent.children.Remove (this);
			}
			parent = newParent;
			if (parent != null) {
				parent.children.Add (this);
			}
		}
	}
}
