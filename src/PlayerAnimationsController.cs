/*
 * Drives the player's legacy Animation component from notifications: walking at start, running
 * while the screen-accel flag is true, death when the player is destroyed, and walking again on
 * play-again. Start caches the component and subscribes the three handlers to the shared
 * NotificationCenter. OnDestroy removes the same handlers so the center keeps none from a
 * destroyed object.
 */
using UnityEngine;

public class PlayerAnimationsController : MonoBehaviour {
	
	/// <summary>
	/// Set in Start and used by every handler, so an object without an Animation component fails at
	/// the first use.
	/// </summary>
	private Animation PlayerAnimationComponent;
	public string WalkAnimName = "Walk";
	public string RunAnimName = "Run";
	public string DeathAnimName = "Death";

	public float WalkAnimationSpeed = 1.0f;
	public float RunAnimationSpeed = 1.0f;
	public float DeathAnimationSpeed = 1.0f;

	// Use this for initialization
	void Start () {
		PlayerAnimationComponent = (Animation)gameObject.GetComponent(typeof(Animation));
		PlayerAnimationComponent.CrossFade( WalkAnimName, 0.25f);
		PlayerAnimationComponent[ WalkAnimName ].speed = WalkAnimationSpeed;

		NotificationCenter.defaultCenter.addListener(this.OnTouchedScreenAccel, NotificationType.OnTouchedScreenAccel);
		NotificationCenter.defaultCenter.addListener(this.OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.addListener(this.OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
	}
	
	void OnDestroy () {
		NotificationCenter.defaultCenter.removeListener(this.OnTouchedScreenAccel, NotificationType.OnTouchedScreenAccel);
		NotificationCenter.defaultCenter.removeListener(this.OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.removeListener(this.OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	void OnTouchedScreenAccel(Notification note) {
		BoolNotification boolNote = note as BoolNotification;
		// The cast uses as, so a note that is not a BoolNotification gives null and throws here.
		// True blends to run and false back to walk, each over 0.25 seconds.
		if (boolNote.varBool) {
				PlayerAnimationComponent.CrossFade( RunAnimName, 0.25f);
				PlayerAnimationComponent[ RunAnimName ].speed = RunAnimationSpeed;
		} else {
				PlayerAnimationComponent.CrossFade( WalkAnimName, 0.25f);
				PlayerAnimationComponent[ WalkAnimName ].speed = WalkAnimationSpeed;
		}

	}

	void OnPlayerDestroyed(Notification note) {
			PlayerAnimationComponent[ DeathAnimName ].speed = DeathAnimationSpeed;
			// The 0.1 second fade makes death cut in faster than the other switches.
			PlayerAnimationComponent.CrossFade( DeathAnimName, 0.1f);
	}

	void OnPressedPlayAgain(Notification note) {
			PlayerAnimationComponent[ WalkAnimName ].speed = WalkAnimationSpeed;
			// Play switches to walk with no blend.
			PlayerAnimationComponent.Play(WalkAnimName);
	}
}
