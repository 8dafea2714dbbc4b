/*
 * Checks the app's launch, sign-in, pause, quit, score, ad and animation handling by booting an
 * AppEventHandler on a fresh GameObject, then stepping frames, raising bridge callbacks and
 * posting notifications. Each platform call is recorded as a string in Bridge.calls, so most
 * assertions compare that list or count prefixes in it. The constructor wipes the loop, prefs and
 * bridge before every test. Relaunch wipes only the loop and bridge, so a second boot sees the
 * prefs the first one stored. PlayerLoop.Frame advances time by its argument and can press a key,
 * which the delayed promotion and back-key tests rely on.
 */
using System.IO;
using System.Linq;
using AlleTro;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game scripts as Unity would. The engine, prefs and bridge are static, so each test
/// starts from a fresh install on a new phone.
/// </summary>
public class GameTests {

	/// <summary>
	/// Read fresh on each use, so a test never holds the singleton across a reset.
	/// </summary>
	static SingletonPlayerPref Prefs {
		get { return SingletonPlayerPref.Instance; }
	}

	/// <summary>
	/// DeleteAll runs before the two flags are set, so every test starts with no pending
	/// leaderboard, no shown reward and no saved prefs file.
	/// </summary>
	public GameTests () {
		PlayerLoop.Reset ();
		PlayerPrefs.DeleteAll ();
		Bridge.Reset ();
		Prefs.ShouldShowLeaderboard = false;
		Prefs.VideoRewardShown = false;
	}

	/// <summary>
	/// Creating the object and adding AppEventHandler is the whole launch; the first test shows
	/// this object then survives level loads.
	/// </summary>
	static void Boot () {
		new GameObject ("Boot").AddComponent<AppEventHandler> ();
	}

	/// <summary>
	/// Prefs are kept, so the connection attempts and flags stored by an earlier boot carry over.
	/// Because Bridge.calls is cleared, Count afterwards sees only this launch's calls.
	/// </summary>
	static void Relaunch (bool connected = false, RuntimePlatform platform = RuntimePlatform.Android) {
		PlayerLoop.Reset ();
		Bridge.Reset ();
		Bridge.IsPlayerConnected = connected;
		Application.platform = platform;
		Boot ();
	}

	/// <summary>
	/// Matches by prefix, so a bare method name counts that call whatever its arguments.
	/// </summary>
	static int Count (string call) {
		return Bridge.calls.Count (c => c.StartsWith (call));
	}

	/// <summary>
	/// Only proves a save happened because the constructor's DeleteAll leaves no file;
	/// NoOnTheQuitDialogDoesNothing depends on that.
	/// </summary>
	static bool Saved () {
		return File.Exists ("PlayerPrefs.txt");
	}

	[Fact]
	public void LaunchSetsUpThePhoneAndSurvivesSceneLoads () {
		// A scene object created before boot, used to show that a level load removes it but not
		// the boot object.
		new GameObject ("Scenery");
		Boot ();
		Assert.Equal (60, Application.targetFrameRate);
		// Launch marks the four players with indices 0 to 3 as unlocked and sets
		// UnlockAllPurchased.
		Assert.All (Enumerable.Range (0, 4), i => Assert.Equal (1, PlayerPrefs.GetInt ("PlayerUnlocked" + i)));
		Assert.Equal (1, Prefs.UnlockAllPurchased);
		// The order matters: immersive mode, then the three listeners, then sign-in, all during
		// Boot before any frame runs.
		Assert.Equal (new[] {"EnableImmersiveMode()", "addEventListener(PLAYER_DISCONNECTED)", "addEventListener(GAME_CENTER_PLAYER_AUTHENTICATED)",
			"addEventListener(GAME_CENTER_LEADERBOARD_SCORE_LOADED)", "initGameCenterManager()"}, Bridge.calls);
		Application.LoadLevel ("MainMenu");
		Assert.NotNull (GameObject.Find ("Boot"));
		Assert.Null (GameObject.Find ("Scenery"));
	}

	[Fact]
	public void SignInIsTriedOnceUntilThePlayerHasConnected () {
		// The first boot makes the single sign-in attempt; the disconnected relaunch that follows
		// makes none.
		Boot ();
		Relaunch ();
		Assert.Equal (0, Count ("initGameCenterManager"));
		Assert.Equal (1, Prefs.PlayerConnectionAttemps);
		// Once connected, the relaunch signs in again, loads the score once and stores
		// PlayerConnected.
		Relaunch (true);
		Assert.Equal (1, Prefs.PlayerConnected);
		Assert.Equal (1, Count ("loadCurrentPlayerScore"));
		Assert.Equal (1, Count ("initGameCenterManager"));
	}

	[Fact]
	public void StartPreparesThePhoneSoundAndMenuThenShowsThePromotion () {
		Boot ();
		// Clears the launch calls so that the list holds only what the first frame's Start adds.
		Bridge.calls.Clear ();
		PlayerLoop.Frame ();
		Assert.Equal (new[] {"RequestNotificationPermissions()", "CancelAllLocalNotifications()", "ApplicationIconBadgeNumber(0)",
			"startHeyzapAds(YOUR_HEYZAP_APP_TOKEN, FLAG_NO_OPTIONS)", "setDisplayListenerHeyzapAds(InterstitialAdDisplayListener)",
			"setDisplayListenerHeyzapAds(IncentivizedAdDisplayListener)"}, Bridge.calls);
		Assert.Equal (1, AudioListener.volume);
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		// 2.9 elapsed gives no promotion yet; the extra 0.2 brings the total to 3.1 and the
		// main-menu interstitial is the last call made.
		PlayerLoop.Frame (2.9f);
		Assert.Equal (0, Count ("showHZInterstitialAd"));
		PlayerLoop.Frame (0.2f);
		Assert.Equal ("showHZInterstitialAd(main-menu)", Bridge.calls.Last ());
	}

	[Fact]
	public void StartMutesWithSoundOffAndSkipsAdsWhenBoughtOrOffThePhone () {
		Prefs.SoundOption = 0;
		// With NoAds bought the ad service still starts but no interstitial is shown; SoundOption
		// 0 zeroes the listener volume.
		Prefs.NoAdsPurchased = 1;
		Boot ();
		PlayerLoop.Frame (4);
		Assert.Equal (0, AudioListener.volume);
		Assert.Equal (0, Count ("showHZInterstitialAd"));
		Assert.Equal (1, Count ("startHeyzapAds"));
		Prefs.NoAdsPurchased = 0;
		// NoAds is cleared first, so on LinuxPlayer the missing notification and ad calls come
		// from the platform check alone; the main menu still loads.
		Relaunch (false, RuntimePlatform.LinuxPlayer);
		PlayerLoop.Frame (4);
		Assert.Equal (0, Count ("RequestNotificationPermissions") + Count ("startHeyzapAds") + Count ("showHZInterstitialAd"));
		Assert.Equal ("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void PauseSavesAndSchedulesRemindersResumeCancelsThemQuitSaves () {
		Boot ();
		// Pausing saves prefs and schedules seven reminders; only the first reminder's exact text
		// and arguments are checked.
		PlayerLoop.Pause (true);
		Assert.True (Saved ());
		Assert.Equal (7, Count ("ScheduleNotification"));
		Assert.Equal ("ScheduleNotification(172800, This is crazy! What is going on?, True, 1)", Bridge.calls.First (c => c.StartsWith ("Schedule")));
		Bridge.calls.Clear ();
		PlayerLoop.Pause (false);
		Assert.Equal (new[] {"CancelAllLocalNotifications()", "ApplicationIconBadgeNumber(0)"}, Bridge.calls);
		// Deleting the file first shows that Quit writes it again rather than leaving an earlier
		// save.
		PlayerPrefs.DeleteAll ();
		Application.Quit ();
		Assert.True (Saved ());
	}

	[Fact]
	public void PickPlayerHidesItsPurchaseButtons () {
		string[] buttons = {"Restore", "NoAds", "UnlockAll"};
		// Registers a loader so that loading PickPlayer creates the three purchase buttons, which
		// the app then makes unfindable.
		PlayerLoop.scenes ["PickPlayer"] = () => {
			foreach (string button in buttons) {
				new GameObject (button);
			}
		};
		Boot ();
		Application.LoadLevel ("PickPlayer");
		Assert.All (buttons, button => Assert.Null (GameObject.Find (button)));
	}

	[Fact]
	public void BackKeyAsksToQuitAndYesSchedulesRemindersAndQuits () {
		Boot ();
		// Escape in any frame raises the quit dialog; Dialog.last keeps it so the test can answer
		// it.
		PlayerLoop.Frame (0.1f, KeyCode.Escape);
		Assert.Equal ("Dialog.Create(Quit, Are you sure you want to quit app?, Yes, No)", Bridge.calls.Last ());
		Dialog.last.Answer (true);
		Assert.Equal (7, Count ("ScheduleNotification"));
		Assert.True (Saved ());
	}

	[Fact]
	public void NoOnTheQuitDialogDoesNothing () {
		Boot ();
		// The first frame runs Start, so its bridge calls are already in the count taken before
		// answering No.
		PlayerLoop.Frame ();
		PlayerLoop.Frame (0.1f, KeyCode.Escape);
		int before = Bridge.calls.Count;
		Dialog.last.Answer (false);
		Assert.Equal (before, Bridge.calls.Count);
		Assert.False (Saved ());
	}

	[Fact]
	public void SignedInShowsThePendingLeaderboardLoadsTheScoreAndUnlocksAchievements () {
		Prefs.HighScore = 1600;
		Prefs.ShouldShowLeaderboard = true;
		Boot ();
		Bridge.calls.Clear ();
		// A failed sign-in changes nothing and makes no calls, even with a leaderboard pending.
		Bridge.RaisePlayerAuthenticated (false);
		Assert.Equal (0, Prefs.PlayerConnected);
		Assert.Empty (Bridge.calls);
		// Success stores the connection, shows the pending leaderboard once and clears the flag,
		// loads the score, then unlocks all three achievements for a high score of 1600.
		Bridge.RaisePlayerAuthenticated (true);
		Assert.Equal (1, Prefs.PlayerConnected);
		Assert.False (Prefs.ShouldShowLeaderboard);
		Assert.Equal (new[] {"showLeaderboard(YOUR_LEADERBOARD_ID)", "loadCurrentPlayerScore(YOUR_LEADERBOARD_ID)",
			"UnlockAchievement(achievement_slow)", "UnlockAchievement(achievement_regular)", "UnlockAchievement(achievement_fast)"}, Bridge.calls);
	}

	[Fact]
	public void ScoreLoadedKeepsTheLargerOfLocalAndRemote () {
		int posted = 0;
		NotificationCenter.defaultCenter.addListener (note => posted++, NotificationType.OnScoreLoaded);
		Boot ();
		Bridge.calls.Clear ();
		// Remote 1500 beats local 0, so it is adopted, OnScoreLoaded is posted and nothing is
		// reported.
		Bridge.RaiseScoreLoaded (true, 1500);
		Assert.Equal (1500, Prefs.HighScore);
		Assert.Equal (1, posted);
		Assert.Empty (Bridge.calls);
		Prefs.HighScore = 1200;
		// Local 1200 beats remote 900, so the local score is reported and no notification is
		// posted, which is why posted stays at 1.
		Bridge.RaiseScoreLoaded (true, 900);
		Assert.Equal (1200, Prefs.HighScore);
		Assert.Equal (new[] {"reportScore(1200, YOUR_LEADERBOARD_ID)"}, Bridge.calls);
		// A failed load leaves the high score alone and posts nothing, even with a larger remote
		// value.
		Bridge.RaiseScoreLoaded (false, 5000);
		Assert.Equal (1200, Prefs.HighScore);
		Assert.Equal (1, posted);
	}

	[Fact]
	public void SignedOutClearsTheConnection () {
		Boot ();
		Bridge.RaisePlayerAuthenticated (true);
		Assert.True (AppEventHandler.IsPlayerGameCenterAuthenticated ());
		Bridge.RaisePlayerDisconnected ();
		Assert.Equal (0, Prefs.PlayerConnected);
		Assert.False (AppEventHandler.IsPlayerGameCenterAuthenticated ());
	}

	[Fact]
	public void AdsPauseTheGameAndReportTheReward () {
		bool? shown = null;
		// The listener keeps the last reward result, so null would mean that no notification
		// arrived.
		NotificationCenter.defaultCenter.addListener (note => shown = ((BoolNotification)note).varBool, NotificationType.OnVideoShown);
		Boot ();
		PlayerLoop.Frame ();
		// An interstitial show mutes audio, stops time and sets VideoRewardShown; hide restores
		// both.
		Bridge.RaiseInterstitialAdDisplay ("show", "main-menu");
		Assert.True (AudioListener.pause);
		Assert.Equal (0, Time.timeScale);
		Assert.True (Prefs.VideoRewardShown);
		Bridge.RaiseInterstitialAdDisplay ("hide", "main-menu");
		Assert.False (AudioListener.pause);
		Assert.Equal (1, Time.timeScale);
		Bridge.RaiseIncentivizedAdDisplay ("show", "reward");
		Assert.True (AudioListener.pause);
		Assert.Equal (0, Time.timeScale);
		// Only the completed incentivized result reports true; the later failed event reports
		// false.
		Bridge.RaiseIncentivizedAdDisplay ("incentivized_result_complete", "reward");
		Assert.True (shown);
		Bridge.RaiseIncentivizedAdDisplay ("hide", "reward");
		Assert.False (AudioListener.pause);
		Assert.Equal (1, Time.timeScale);
		Bridge.RaiseIncentivizedAdDisplay ("failed", "reward");
		Assert.False (shown);
	}

	[Fact]
	public void AdsLeaveTheAudioAloneWhenSoundIsOff () {
		Prefs.SoundOption = 0;
		Boot ();
		PlayerLoop.Frame ();
		Bridge.RaiseInterstitialAdDisplay ("show", "main-menu");
		// With sound off, neither show nor audio_starting pauses the listener, but time still
		// stops.
		Bridge.RaiseIncentivizedAdDisplay ("audio_starting", "reward");
		Assert.False (AudioListener.pause);
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void DisableAllButtonsSwitchesOffTheActiveChildrensColliders () {
		GameObject panel = new GameObject ("Panel");
		BoxCollider[] colliders = new BoxCollider[2];
		for (int i = 0; i < 2; i++) {
			GameObject button = new GameObject ("Button" + i);
			button.transform.SetParent (panel.transform);
			colliders [i] = button.AddComponent<BoxCollider> ();
		}
		// The second button is made inactive, so its collider must stay enabled.
		colliders [1].gameObject.SetActive (false);
		AppEventHandler.DisableAllButtons (panel);
		// A null panel is accepted and changes nothing.
		AppEventHandler.DisableAllButtons (null);
		Assert.False (colliders [0].enabled);
		Assert.True (colliders [1].enabled);
	}

	[Fact]
	public void PlayerAnimationsFollowTheGameEvents () {
		GameObject player = new GameObject ("Player");
		Animation animation = player.AddComponent<Animation> ();
		foreach (string clip in new[] {"Walk", "Run", "Death"}) {
			animation.AddClip (new AnimationClip (), clip);
		}
		// Run speed 2 is copied onto the Run clip when running starts.
		player.AddComponent<PlayerAnimationsController> ().RunAnimationSpeed = 2;
		// The first frame starts the Walk clip.
		PlayerLoop.Frame ();
		Assert.True (animation.IsPlaying ("Walk"));
		NotificationCenter.defaultCenter.postNotification (new BoolNotification (NotificationType.OnTouchedScreenAccel, true));
		Assert.True (animation.IsPlaying ("Run"));
		Assert.Equal (2, animation ["Run"].speed);
		NotificationCenter.defaultCenter.postNotification (new BoolNotification (NotificationType.OnTouchedScreenAccel, false));
		Assert.True (animation.IsPlaying ("Walk"));
		NotificationCenter.defaultCenter.postNotification (new Notification (NotificationType.OnPlayerDestroyed));
		Assert.True (animation.IsPlaying ("Death"));
		NotificationCenter.defaultCenter.postNotification (new Notification (NotificationType.OnPressedPlayAgain));
		Assert.True (animation.IsPlaying ("Walk"));
		// After a level load the destroyed event no longer switches to Death.
		Application.LoadLevel ("Game");
		NotificationCenter.defaultCenter.postNotification (new Notification (NotificationType.OnPlayerDestroyed));
		Assert.True (animation.IsPlaying ("Walk"));
	}
}
