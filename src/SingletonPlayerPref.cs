using UnityEngine;

/// <summary>
/// The saved values live in PlayerPrefs under their own names; SoundOption starts at 1 (sound
/// on) and the others at 0. ShouldShowLeaderboard and VideoRewardShown belong to the running
/// game only and are not saved.
/// </summary>
public class SingletonPlayerPref {

	public static readonly SingletonPlayerPref Instance = new SingletonPlayerPref ();

	public bool ShouldShowLeaderboard { get; set; }
	public bool VideoRewardShown { get; set; }

	public int UnlockAllPurchased {
		get { return PlayerPrefs.GetInt ("UnlockAllPurchased", 0); }
		set { PlayerPrefs.SetInt ("UnlockAllPurchased", value); }
	}

	public int PlayerConnectionAttemps {
		get { return PlayerPrefs.GetInt ("PlayerConnectionAttemps", 0); }
		set { PlayerPrefs.SetInt ("PlayerConnectionAttemps", value); }
	}

	public int PlayerConnected {
		get { return PlayerPrefs.GetInt ("PlayerConnected", 0); }
		set { PlayerPrefs.SetInt ("PlayerConnected", value); }
	}

	public int SoundOption {
		get { return PlayerPrefs.GetInt ("SoundOption", 1); }
		set { PlayerPrefs.SetInt ("SoundOption", value); }
	}

	public int NoAdsPurchased {
		get { return PlayerPrefs.GetInt ("NoAdsPurchased", 0); }
		set { PlayerPrefs.SetInt ("NoAdsPurchased", value); }
	}

	public int Badge {
		get { return PlayerPrefs.GetInt ("Badge", 0); }
		set { PlayerPrefs.SetInt ("Badge", value); }
	}

	public int HighScore {
		get { return PlayerPrefs.GetInt ("HighScore", 0); }
		set { PlayerPrefs.SetInt ("HighScore", value); }
	}

	public void UnlockPlayer (int index) {
		PlayerPrefs.SetInt ("PlayerUnlocked" + index, 1);
	}

	public void Save () {
		PlayerPrefs.Save ();
	}
}
