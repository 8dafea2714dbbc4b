// Stand-in for the phone's native bridge (sign-in, leaderboard, achievements, ads, local
// notifications). No phone is reached: every call the app makes is recorded in calls with its
// arguments, and each Raise method stands for one of the phone's callbacks. It shows no ad and
// signs nobody in by itself.
using System;
using System.Collections.Generic;

namespace AlleTro {
	public static class Bridge {
		public const string PLAYER_DISCONNECTED = "PLAYER_DISCONNECTED";
		public const string GAME_CENTER_PLAYER_AUTHENTICATED = "GAME_CENTER_PLAYER_AUTHENTICATED";
		public const string GAME_CENTER_LEADERBOARD_SCORE_LOADED = "GAME_CENTER_LEADERBOARD_SCORE_LOADED";

		/// <summary>
		/// What the phone was asked to do, in order, as "method(arguments)".
		/// </summary>
		public static readonly List<string> calls = new List<string> ();

		public static bool IsPlayerConnected { get; set; }

		public static event Action OnPlayerDisconnected;
		public static event Action<bool> OnGameCenterAuth;
		public static event Action<bool, int> OnScoreLoaded;
		public static event Action<string, string> InterstitialAdDisplayListenerDelegate;
		public static event Action<string, string> IncentivizedAdDisplayListenerDelegate;

		internal static void Record (string method, params object[] args) {
			calls.Add (method + "(" + string.Join (", ", args) + ")");
		}

		public static void EnableImmersiveMode () { Record ("EnableImmersiveMode"); }
		public static void addEventListener (string eventName) { Record ("addEventListener", eventName); }
		public static void initGameCenterManager () { Record ("initGameCenterManager"); }
		public static void RequestNotificationPermissions () { Record ("RequestNotificationPermissions"); }
		public static void CancelAllLocalNotifications () { Record ("CancelAllLocalNotifications"); }
		public static void ApplicationIconBadgeNumber (int badge) { Record ("ApplicationIconBadgeNumber", badge); }
		public static void startHeyzapAds (string appToken, string flags) { Record ("startHeyzapAds", appToken, flags); }
		public static void setDisplayListenerHeyzapAds (string listener) { Record ("setDisplayListenerHeyzapAds", listener); }
		public static void ScheduleNotification (int seconds, string text, bool sound, int badge) { Record ("ScheduleNotification", seconds, text, sound, badge); }
		public static void showHZInterstitialAd (string tag) { Record ("showHZInterstitialAd", tag); }
		public static void showLeaderboard (string leaderboardId) { Record ("showLeaderboard", leaderboardId); }
		public static void loadCurrentPlayerScore (string leaderboardId) { Record ("loadCurrentPlayerScore", leaderboardId); }
		public static void UnlockAchievement (string achievementId) { Record ("UnlockAchievement", achievementId); }
		public static void reportScore (int score, string leaderboardId) { Record ("reportScore", score, leaderboardId); }

		public static void RaisePlayerAuthenticated (bool succeeded) {
			IsPlayerConnected = succeeded;
			if (OnGameCenterAuth != null) OnGameCenterAuth (succeeded);
		}

		public static void RaiseScoreLoaded (bool succeeded, int score) {
			if (OnScoreLoaded != null) OnScoreLoaded (succeeded, score);
		}

		public static void RaisePlayerDisconnected () {
			IsPlayerConnected = false;
			if (OnPlayerDisconnected != null) OnPlayerDisconnected ();
		}

		public static void RaiseInterstitialAdDisplay (string state, string tag) {
			if (InterstitialAdDisplayListenerDelegate != null) InterstitialAdDisplayListenerDelegate (state, tag);
		}

		public static void RaiseIncentivizedAdDisplay (string state, string tag) {
			if (IncentivizedAdDisplayListenerDelegate != null) IncentivizedAdDisplayListenerDelegate (state, tag);
		}

		/// <summary>
		/// Forgets the calls, the subscribers, the connection and the last dialog, as a new phone.
		/// </summary>
		public static void Reset () {
			calls.Clear ();
			IsPlayerConnected = false;
			OnPlayerDisconnected = null;
			OnGameCenterAuth = null;
			OnScoreLoaded = null;
			InterstitialAdDisplayListenerDelegate = null;
			IncentivizedAdDisplayListenerDelegate = null;
			Dialog.last = null;
		}
	}
}
