// Stand-in for the Google Play Games plug-in: a sign-in service, so not rebuilt. It signs a local
// player in, keeps the best score per board and the progress reported, and prints its screens.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

		public LocalUser localUser = new LocalUser("Google Play Games");

		public bool IsAuthenticated() {
			return localUser.authenticated;
		}

		public void SignOut() {
			localUser.authenticated = false;
			Console.WriteLine("Google Play Games: signed out");
		}

		public void ShowLeaderboardUI() {
			localUser.show("leaderboard", localUser.scores);
		}

		public void ShowAchievementsUI() {
			localUser.show("achievements", localUser.progress);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			callback(localUser.report(localUser.scores, board, score, true));
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			callback(localUser.report(localUser.progress, achievementID, progress, false));
		}

		internal static void reset() {
			Instance = new PlayGamesPlatform();
		}
	}
}
