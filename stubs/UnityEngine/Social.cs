// Stand-in for Unity's Social API, which reaches Game Center: a sign-in service, so not rebuilt. It
// signs a local player in, keeps what is reported and prints what its screens would show.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>
	/// The player of a stand-in sign-in service: signed in one second after asking, unless a test has
	/// set refuses. Scores (the best per board) and progress count only while signed in.
	/// </summary>
	public class LocalUser : ILocalUser {
		public bool refuses;
		private readonly string service;
		internal readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		internal readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		public LocalUser(string service) {
			this.service = service;
		}

		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback) {
			Engine.Later(1, () => {
				authenticated = !refuses;
				Console.WriteLine(service + (authenticated ? ": signed in" : ": sign-in refused"));
				callback(authenticated);
			});
		}

		internal bool report<T>(Dictionary<string, T> reported, string id, T value, bool keepBest) {
			if(authenticated && !(keepBest && reported.ContainsKey(id) && Comparer<T>.Default.Compare(reported[id], value) > 0)) {
				reported[id] = value;
				Console.WriteLine(service + ": " + id + " " + value);
			}
			return authenticated;
		}

		internal void show<T>(string screen, Dictionary<string, T> reported) {
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, T> pair in reported) {
				lines.Add(pair.Key + " " + pair.Value);
			}
			Console.WriteLine(service + " " + screen + ": " + (authenticated ? string.Join(", ", lines) : "not signed in"));
		}
	}
}

namespace UnityEngine {
	public static class Social {
		private static LocalUser player = new LocalUser("Game Center");

		public static ILocalUser localUser { get { return player; } }

		public static void ShowLeaderboardUI() {
			player.show("leaderboard", player.scores);
		}

		public static void ShowAchievementsUI() {
			player.show("achievements", player.progress);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			callback(player.report(player.progress, achievementID, progress, false));
		}

		internal static void reset() {
			player = new LocalUser("Game Center");
		}
	}
}
