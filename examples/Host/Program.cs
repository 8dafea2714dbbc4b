// Plays Unity's part for the game scripts once: boots AppEventHandler, runs frames, loads the
// scenes, and stands in for the phone's callbacks through the AlleTro bridge stand-in, printing
// what the app asked of the phone, the prefs that changed, the clip playing and the buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using AlleTro;
using UnityEngine;

public static class Program {

	/// <summary>
	/// Previous Step's values, keyed by property name or PlayerUnlocked index, for the next Step to
	/// diff.
	/// </summary>
	private static Dictionary<string, string> prefs;
	private static int callsShown;
	/// <summary>
	/// Set when MainMenu is built; while it is non-null, Step prints which clip plays.
	/// </summary>
	private static Animation playerAnimation;

	public static void Main () {
		Console.WriteLine ("High score at launch: " + SingletonPlayerPref.Instance.HighScore);
		// Taken before any object exists, so the first Step reports every pref that Awake and the
		// first frames change.
		prefs = Prefs ();
		// LoadLevel runs this when the app loads MainMenu; the clips are added before the
		// controller because AddComponent runs its Awake at once.
		PlayerLoop.scenes ["MainMenu"] = () => {
			GameObject player = new GameObject ("Player");
			playerAnimation = player.AddComponent<Animation> ();
			foreach (string clip in new[] {"Walk", "Run", "Death"}) {
				playerAnimation.AddClip (new AnimationClip (), clip);
			}
			player.AddComponent<PlayerAnimationsController> ();
		};
		// Active colliders named as the buttons; GameObject.Find at the end sees active objects
		// only.
		PlayerLoop.scenes ["PickPlayer"] = () => {
			foreach (string button in new[] {"Restore", "NoAds", "UnlockAll"}) {
				new GameObject (button).AddComponent<BoxCollider> ();
			}
		};
		// Added before AppEventHandler exists so that a post from its Awake is printed too; the
		// cast expects a BoolNotification.
		NotificationCenter.defaultCenter.addListener (note => Console.WriteLine ("  OnVideoShown posted: " + ((BoolNotification)note).varBool), NotificationType.OnVideoShown);

		new GameObject ("AppEventHandler").AddComponent<AppEventHandler> ();
		Step ("Launch (Awake)");
		// 200 frames of 1/60 s advance PlayerLoop time by about 3.33 s, past calls Invoke'd 3 s
		// after Start.
		for (int frame = 0; frame < 200; frame++) {
			PlayerLoop.Frame ();
		}
		Step ("200 frames: Start, MainMenu loaded, the promotion 3 s later");
		Bridge.RaiseInterstitialAdDisplay ("show", "main-menu");
		Step ("Interstitial shown: time scale " + Time.timeScale + ", audio paused " + AudioListener.pause);
		Bridge.RaiseInterstitialAdDisplay ("hide", "main-menu");
		Step ("Interstitial hidden: time scale " + Time.timeScale + ", audio paused " + AudioListener.pause);
		Bridge.RaisePlayerAuthenticated (true);
		Step ("Player signed in");
		Bridge.RaiseScoreLoaded (true, 1500);
		Step ("Remote score 1500 loaded");
		NotificationCenter.defaultCenter.postNotification (new BoolNotification (NotificationType.OnTouchedScreenAccel, true));
		Step ("Screen touched");
		NotificationCenter.defaultCenter.postNotification (new Notification (NotificationType.OnPlayerDestroyed));
		Step ("Player destroyed");
		NotificationCenter.defaultCenter.postNotification (new Notification (NotificationType.OnPressedPlayAgain));
		Step ("Play again pressed");
		// Cleared before LoadLevel so Step stops reporting the MainMenu player's clip.
		playerAnimation = null;
		Application.LoadLevel ("PickPlayer");
		Step ("PickPlayer loaded");
		foreach (string button in new[] {"Restore", "NoAds", "UnlockAll"}) {
			Console.WriteLine ("  " + button + " active: " + (GameObject.Find (button) != null));
		}
		// Show, completed result, then hide, as one rewarded viewing reported by the phone.
		Bridge.RaiseIncentivizedAdDisplay ("show", "reward");
		Bridge.RaiseIncentivizedAdDisplay ("incentivized_result_complete", "reward");
		Bridge.RaiseIncentivizedAdDisplay ("hide", "reward");
		Step ("Incentivized ad rewarded: time scale " + Time.timeScale + ", audio paused " + AudioListener.pause);
		PlayerLoop.Pause (true);
		Step ("Paused");
		PlayerLoop.Pause (false);
		Step ("Resumed");
		PlayerLoop.Frame (1f / 60, KeyCode.Escape);
		Step ("Back pressed");
		// Taps yes on the most recently created dialog, here the one expected from the Back press;
		// with none, this throws.
		Dialog.last.Answer (true);
		Step ("Yes answered");
	}

	private static void Step (string title) {
		Console.WriteLine (title);
		foreach (string call in Bridge.calls.Skip (callsShown)) {
			Console.WriteLine ("  phone asked: " + call);
		}
		callsShown = Bridge.calls.Count;
		Dictionary<string, string> now = Prefs ();
		// Prints only prefs whose text changed since the previous Step, old value then new.
		foreach (var pref in now.Where (p => prefs [p.Key] != p.Value)) {
			Console.WriteLine ("  pref " + pref.Key + ": " + prefs [pref.Key] + " -> " + pref.Value);
		}
		prefs = now;
		if (playerAnimation != null) {
			Console.WriteLine ("  clip playing: " + new[] {"Walk", "Run", "Death"}.FirstOrDefault (playerAnimation.IsPlaying));
		}
	}

	private static Dictionary<string, string> Prefs () {
		// Every public property of the singleton, read by reflection as text so bool and int
		// values compare alike.
		Dictionary<string, string> values = typeof(SingletonPlayerPref).GetProperties ().ToDictionary (p => p.Name, p => p.GetValue (SingletonPlayerPref.Instance).ToString ());
		// Unlock flags are not properties, so they are read by key, one per PlayersProductId
		// entry; an unset key reads 0.
		for (int i = 0; i < AppEventHandler.PlayersProductId.Length; i++) {
			values ["PlayerUnlocked" + i] = PlayerPrefs.GetInt ("PlayerUnlocked" + i).ToString ();
		}
		return values;
	}
}
