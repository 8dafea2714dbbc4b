// Stand-in for Unity's AnimationClip: a clip with no frames.
namespace UnityEngine {
	public class AnimationClip : Object {
	}
}
