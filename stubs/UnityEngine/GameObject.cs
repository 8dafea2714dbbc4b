// Stand-in for Unity's GameObject. Every object made and not yet destroyed is live; Find and
// GetComponentsInChildren see active objects only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class GameObject : Object {
		internal static readonly List<GameObject> live = new List<GameObject> ();
		internal readonly List<Component> components = new List<Component> ();
		internal bool kept;
		private bool active = true;
		public readonly Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			live.Add (this);
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			active = value;
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			// Awake runs even on an inactive object here; Unity waits until it is activated.
			component.Call ("Awake");
			return component;
		}

		public Component GetComponent (Type type) {
			return components.Find (type.IsInstanceOfType);
		}

		public T[] GetComponentsInChildren<T> () {
			List<T> found = new List<T> ();
			CollectComponents (found);
			return found.ToArray ();
		}

		private void CollectComponents<T> (List<T> found) {
			if (active) {
				found.AddRange (components.OfType<T> ());
				foreach (Transform child in transform.children) {
					child.gameObject.CollectComponents (found);
				}
			}
		}

		public static GameObject Find (string name) {
			return live.Find (g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// A missing method is skipped silently, where Unity by default logs an error.
		/// </summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (Component component in components.ToArray ()) {
				component.Call (methodName, value);
			}
		}

		internal void Destroy () {
			live.Remove (this);
			SendMessage ("OnDestroy");
		}
	}
}
