// Stand-in for the engine's Social API and the sign-in service behind it (Google Play Games), not
// the service: the local user signs in at once; reported achievements are kept and logged, and so is
// each UI that it is asked to show.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class LocalUser {
		public bool authenticated;

		public void Authenticate (Action<bool> callback) {
			authenticated = true;
			Debug.Log("Social: signed in");
			callback(true);
		}
	}

	public static class Social {
		public static LocalUser localUser = new LocalUser();
		public static Dictionary<string, double> achievements = new Dictionary<string, double>();

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			if (localUser.authenticated) {
				achievements[achievementID] = progress;
				Debug.Log("Social: achievement " + achievementID + " " + progress);
			}
			callback(localUser.authenticated);
		}

		public static void ShowLeaderboardUI () { Debug.Log("Social: leaderboard UI"); }

		public static void ShowAchievementsUI () { Debug.Log("Social: achievements UI"); }
	}
}
