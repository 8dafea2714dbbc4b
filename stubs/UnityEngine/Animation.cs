// Stand-in for Unity's Animation: its clips by name and the one playing. Nothing is animated.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animation : Component {
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();
		private string playing;

		public AnimationState this [string name] {
			get {
				AnimationState state;
				states.TryGetValue (name, out state);
				return state;
			}
		}

		public void AddClip (AnimationClip clip, string newName) {
			states [newName] = new AnimationState ();
		}

		/// <summary>
		/// Ignores fadeLength and switches at once; Unity blends over that many seconds.
		/// </summary>
		public void CrossFade (string animation, float fadeLength) {
			Play (animation);
		}

		public void Play (string animation) {
			if (states.ContainsKey (animation)) {
				playing = animation;
			}
		}

		public bool IsPlaying (string name) {
			return playing == name;
		}
	}

	public class AnimationState {
		public float speed = 1;
	}
}
