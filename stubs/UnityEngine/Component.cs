// Stand-in for Unity's Component. Call runs a message method, private ones included, as Unity
// does for Awake, Start, Update and the other messages.
using System.Reflection;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject;

		internal void Call (string methodName, object value = null) {
			MethodInfo method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke (this, method.GetParameters ().Length == 0 ? null : new object[] {value});
			}
		}
	}
}
