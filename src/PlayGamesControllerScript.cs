using UnityEngine;

/// <summary>
/// Sign-in, achievements and leaderboard of Google Play Games, through the engine's Social API.
/// </summary>
public class PlayGamesControllerScript : MonoBehaviour {

	void Start () {
		// A reset writes LOGIN 0 so that the game doesn't sign in again by itself.
		if (PlayerPrefs.GetInt("LOGIN", 1) != 0)
			SignIn();
	}

	static void SignIn () {
		Social.localUser.Authenticate((bool success) => {
			PlayerPrefs.SetInt("LOGIN", success ? 1 : 0);
		});
	}

	public static bool isAuthenticated () {
		return Social.localUser.authenticated;
	}

	public static void UnlockAchivement (string id) {
		Social.ReportProgress(id, 100.0, (bool success) => { });
	}

	public static void ShowLeaderboardUI () {
		if (!isAuthenticated())
			SignIn();

		Social.ShowLeaderboardUI();
	}

	public static void ShowAchivementsUI () {
		if (!isAuthenticated())
			SignIn();

		Social.ShowAchievementsUI();
	}
}
