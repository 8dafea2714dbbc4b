/*
 * Sets up the app once at launch on a persistent object: it configures the frame rate, sound, ads
 * and notifications, signs the player in to the leaderboard service, and then loads the main menu.
 * The AlleTro.Bridge calls and events carry sign-in, score and ad-display results back into the
 * private handlers. The handlers keep the high score, connection flag and ad state in
 * SingletonPlayerPref, and post NotificationCenter messages so other screens can react. Leaving
 * the app saves the preferences and schedules reminder notifications; returning cancels them and
 * clears the icon badge.
 */
using UnityEngine;

public class AppEventHandler : MonoBehaviour {

	// Change these variables depending on the account you use.
	public static string bundleVersion = "1.0.0";
	public static string bundleId = "com.lc.online.wolf.games";
	public static string gameName = "Online Wolf Games For Free";
	public static Account account = Account.AlleTro;
	// User these values when account == Account.AlleTro;
	public static readonly string[] PlayersProductId = {"primer_player", "segundo_player", "com.lc.online.wolf.games.redishwolf", "com.lc.online.wolf.games.whitewolf"};
	public static readonly string[] Achievements = {"achievement_slow", "achievement_regular", "achievement_fast", "achievement_faster", "achievement_the_fastest"};
	/// <summary>
	/// Paired by index with Achievements: reaching AchievementPoints[i] unlocks Achievements[i].
	/// </summary>
	public static readonly int[] AchievementPoints = {600, 1000, 1500, 2000, 2500};

	// Leaderboard properties
	public const string LeaderboardId = "YOUR_LEADERBOARD_ID";
	// Players list
	public const int FreePlayers = 2;
	// In-App Products
	public const string UnlockAllProductId = "com.lc.online.wolf.games.unlockall";
	public const string NoAdsProductId = "com.lc.online.wolf.games.noads";
	// Playhaven
	private const string PlayhavenAppToken = "YOUR_PLAYHAVEN_APP_TOKEN";
	private const string PlayhavenAppSecret = "YOUR_PLAYHAVEN_APP_SECRET";

	private bool firstAppLauch;
	private bool isiOSorAndroid;
	private Notification message;
	private Notification badgeMessage;
	private Notification scoreMessage;
	private BoolNotification videoMessage;
	/// <summary>
	/// Paired by index with NotificationsText; both loops walk NotificationsTime.Length, so the two
	/// arrays must keep the same length.
	/// </summary>
	private readonly int[] NotificationsTime = {172800, 432000, 604800, 1296000, 2074000, 2592000, 5184000};
	private readonly string[] NotificationsText = {"This is crazy! What is going on?", 
		"What?! Someone just beat your high score!",
		"WOOOW! There is some heavy competition, Can you handle it?!",
		"OMG! How did you do that?! Show me your skills!",
		"How is this possible?! Check out!",
		"Hey! Its time to play!",
		"OMG?! Someone just beat your high score!"};
	/// <summary>
	/// Caps sign-in attempts for a player who has never connected; see InitAndroid.
	/// </summary>
	private int maxConnectionAttemps = 1;
	
	public enum Account {AlleTro, Wellanor, Dradarel, JalviTra};

	private void Awake () {
		FirstAppLaunch = true;
		// Created once and reused: IncentivizedAdDisplayListener only flips varBool before each
		// post.
		videoMessage = new BoolNotification(NotificationType.OnVideoShown, false);
		Application.targetFrameRate = 60;
		InitIOS ();
		InitAndroid ();
		isiOSorAndroid = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;

		for (int i = 0; i < FreePlayers; i++) {
			SingletonPlayerPref.Instance.UnlockPlayer(i);
		}
		for (int i = FreePlayers; i < PlayersProductId.Length; i++) {
			SingletonPlayerPref.Instance.UnlockPlayer(i);
		}
		SingletonPlayerPref.Instance.UnlockAllPurchased = 1;
		// Keeps this object alive across scene loads, so OnLevelWasLoaded, the ad handlers and the
		// delayed ShowPromotion still run after Start loads MainMenu.
		DontDestroyOnLoad(this.gameObject);
	}
	
	private void InitIOS () {
	}

	private void InitAndroid () {
		AlleTro.Bridge.EnableImmersiveMode();
		AlleTro.Bridge.addEventListener(AlleTro.Bridge.PLAYER_DISCONNECTED);
		AlleTro.Bridge.OnPlayerDisconnected += OnPlayerDisconnected;
		AlleTro.Bridge.addEventListener(AlleTro.Bridge.GAME_CENTER_PLAYER_AUTHENTICATED);
		AlleTro.Bridge.addEventListener(AlleTro.Bridge.GAME_CENTER_LEADERBOARD_SCORE_LOADED);
		AlleTro.Bridge.OnGameCenterAuth += OnGameCenterAuth;
		AlleTro.Bridge.OnScoreLoaded += OnScoreLoaded;
		// A player who is already connected gets the sign-in follow-up at once instead of waiting
		// for the authentication event.
		if (AlleTro.Bridge.IsPlayerConnected) {
			OnGameCenterAuth(true);
		}
		int attemps = SingletonPlayerPref.Instance.PlayerConnectionAttemps;
		// With maxConnectionAttemps at 1, a stored count of 0 allows one attempt and stores 1; on
		// the next launch 1 < 1 fails, so sign-in is skipped unless PlayerConnected is 1.
		if (SingletonPlayerPref.Instance.PlayerConnected == 1 || attemps < maxConnectionAttemps) {
			attemps++;
			SingletonPlayerPref.Instance.PlayerConnectionAttemps = attemps;
			AlleTro.Bridge.initGameCenterManager();
		}
	}
	
	private void Start () {
		if (isiOSorAndroid) {
			AlleTro.Bridge.RequestNotificationPermissions();
			AlleTro.Bridge.CancelAllLocalNotifications();
			AlleTro.Bridge.ApplicationIconBadgeNumber (0);
			AlleTro.Bridge.startHeyzapAds("YOUR_HEYZAP_APP_TOKEN", "FLAG_NO_OPTIONS");
			AlleTro.Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
			AlleTro.Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");
			AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
			AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
		}


		SetAudioConfig ();
        // Fires about three seconds later; the object survives the MainMenu load below, so the
        // call still runs.
        this.Invoke("ShowPromotion", 3f);
		Application.LoadLevel ("MainMenu");
	}

	/// <summary>
	/// On pause the preferences are saved and every reminder is scheduled; on resume the pending
	/// reminders are cancelled and the badge is reset to 0.
	/// </summary>
	private void OnApplicationPause (bool paused) {
		if (paused) {
			SingletonPlayerPref.Instance.Save();
			for (int i = 0; i < NotificationsTime.Length; i++) {
				AlleTro.Bridge.ScheduleNotification (NotificationsTime [i], NotificationsText [i], true, 1);
			}
		} else {
			AlleTro.Bridge.CancelAllLocalNotifications ();
			AlleTro.Bridge.ApplicationIconBadgeNumber (0);
		}
	}

	private void OnApplicationQuit () {
		SingletonPlayerPref.Instance.Save();
	}

	private void OnLevelWasLoaded (int level) {
		if (Application.loadedLevelName == "MainMenu") {
		} else if (Application.loadedLevelName == "PickPlayer") {
			// Each Find must match an active object, or SetActive is called on null.
			GameObject.Find ("Restore").SetActive (false);
			GameObject.Find ("NoAds").SetActive (false);
			GameObject.Find ("UnlockAll").SetActive (false);
		}
	}

	void Update () {
		// Check for back button press on Android
		if (Input.GetKeyUp(KeyCode.Escape)) {
			// Confirmation dialog
			AlleTro.Dialog d = AlleTro.Dialog.Create("Quit", "Are you sure you want to quit app?", "Yes","No");
			// Each Escape press builds a new dialog with its own subscription.
			d.OnComplete += OnQuitDialogComplete;
		}
	}

	private void OnQuitDialogComplete(bool result){
		if (result) {
			if (isiOSorAndroid) {
				for (int i = 0; i < NotificationsTime.Length; i++) {
					AlleTro.Bridge.ScheduleNotification (NotificationsTime [i], NotificationsText [i], true, 1);
				}
			}
			Application.Quit ();
		}
	}
	
	public static bool IsPlayerGameCenterAuthenticated() {
		// PlayerConnected is set to 1 by OnGameCenterAuth and set back to 0 by
		// OnPlayerDisconnected.
		return SingletonPlayerPref.Instance.PlayerConnected > 0;
	}
	
	public bool FirstAppLaunch {
		get {
			return firstAppLauch;
		}
		set {
			firstAppLauch = value;
		}
	}

	public static void DisableAllButtons (GameObject panel) {
		if (panel != null) {
			// Only colliders on active children are returned, so inactive buttons stay as they
			// are; a null panel does nothing.
			BoxCollider[] buttons = panel.GetComponentsInChildren<BoxCollider> ();
			for (int i = 0; i < buttons.Length; i++) {
				buttons [i].enabled = false;
			}
		}
	}

	private void SetAudioConfig () {
		bool soundStatus = SingletonPlayerPref.Instance.SoundOption > 0;
		// Sound on gives full volume and sound off gives silence; no level in between is used.
		AudioListener.volume = soundStatus ? 1 : 0;
	}
	
    private void OnApplicationDidBecomeActive () 
    {
    }

	private void ShowPromotion () {
		if (isiOSorAndroid) {
			// Interstitials are shown only while the no-ads product is not recorded as bought.
			if (SingletonPlayerPref.Instance.NoAdsPurchased == 0) {
				AlleTro.Bridge.showHZInterstitialAd("main-menu");
			}
		}
	}

	private void badgeCountRequestSucceededEvent(int badgeCount) {
		if (badgeMessage == null) {
			// Built once on first use and reposted for later badge updates.
			badgeMessage = new Notification (NotificationType.OnBadgeUpdate);
		}
		SingletonPlayerPref.Instance.Badge = badgeCount;
		NotificationCenter.defaultCenter.postNotification (badgeMessage);
	}
	
	private void badgeCountRequestFailedEvent(string error) {
		
	}

	private void OnGameCenterAuth(bool resultIsSucceeded) {
		if (!resultIsSucceeded) {
			return;
		}
		SingletonPlayerPref.Instance.PlayerConnected = 1;
		// A one-shot request: the flag is cleared before the board opens, so the leaderboard is
		// shown once per request.
		if (SingletonPlayerPref.Instance.ShouldShowLeaderboard) {
			SingletonPlayerPref.Instance.ShouldShowLeaderboard = false;
			AlleTro.Bridge.showLeaderboard (LeaderboardId);
		}
		AlleTro.Bridge.loadCurrentPlayerScore (LeaderboardId);
		// The stored high score unlocks every tier it meets; for example 1600 unlocks the 600,
		// 1000 and 1500 achievements.
		for (int i = 0; i < AchievementPoints.Length; i++) {
			if (SingletonPlayerPref.Instance.HighScore >= AchievementPoints[i]) {
				AlleTro.Bridge.UnlockAchievement (Achievements [i]);
			}
		}
	}

	private void OnScoreLoaded (bool resultIsSucceeded, int loadedScore) {
		if (resultIsSucceeded) {
			// With a stored 1200 and a loaded 900, nothing changes here and 1200 is reported
			// below. With a loaded 1500, the stored score becomes 1500, listeners are told, and no
			// report follows because 1500 is not greater than 1500.
			if (loadedScore > SingletonPlayerPref.Instance.HighScore) {
				SingletonPlayerPref.Instance.HighScore = loadedScore;
				if (scoreMessage == null) {
					scoreMessage = new Notification (NotificationType.OnScoreLoaded);
				}
				NotificationCenter.defaultCenter.postNotification (scoreMessage);
			}

			// Only a positive local score that beats the server's copy is pushed up.
			if (SingletonPlayerPref.Instance.HighScore > 0 && SingletonPlayerPref.Instance.HighScore > loadedScore) {
				AlleTro.Bridge.reportScore (SingletonPlayerPref.Instance.HighScore, LeaderboardId);
			}
		}
	}

	private void OnPlayerDisconnected () {
		SingletonPlayerPref.Instance.PlayerConnected = 0;
	}

	private void InterstitialAdDisplayListener (string state, string tag) {
		Debug.Log ("InsterstitialAdDisplay: " + state + " " + tag);
		// On show, time is frozen and audio paused; on hide, both are restored. Audio is only
		// touched when sound is on, since at volume 0 there is nothing to pause.
		if (state.Equals ("show")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = true;
			}
			Time.timeScale = 0;
			// Set on every shown ad, including interstitials, not only rewarded videos.
			SingletonPlayerPref.Instance.VideoRewardShown = true;
		} else if (state.Equals ("hide")) {
			Debug.Log ("hide -> Unpause audio?");
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				Debug.Log ("hide -> Unpause audio");
				AudioListener.pause = false;
			}
			Time.timeScale = 1;
			Debug.Log ("hide -> timeScale=1");
		} else if (state.Equals ("audio_starting")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = true;
			}
		} else if (state.Equals ("audio_finished")) {
				if (SingletonPlayerPref.Instance.SoundOption > 0) {
					AudioListener.pause = false;
				}
		}
	}
	
	private void IncentivizedAdDisplayListener (string state, string tag) {
		Debug.Log ("IncentivizedAdDisplay: " + state + " " + tag);
		if (state.Equals ("show")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = true;
			}
			Time.timeScale = 0;
			SingletonPlayerPref.Instance.VideoRewardShown = true;
		} else if (state.Equals ("hide")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = false;
			}
			Time.timeScale = 1;
		} else if (state.Equals ("failed")) {
			// Listeners tell a failed video apart from a finished one by reading varBool on the
			// same notification.
			videoMessage.varBool = false;
			NotificationCenter.defaultCenter.postNotification (videoMessage);
		} else if (state.Equals ("audio_starting")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = true;
			}
		} else if (state.Equals ("audio_finished")) {
			if (SingletonPlayerPref.Instance.SoundOption > 0) {
				AudioListener.pause = false;
			}
		} else if (state.Equals ("incentivized_result_complete")) {
			videoMessage.varBool = true;
			NotificationCenter.defaultCenter.postNotification (videoMessage);
		}
	}
}
