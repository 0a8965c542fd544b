using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Writes the app's scores into the leaderboard dialog's text, one "rank. name score" line per
/// player, highest first.
/// </summary>
public class FacebookLeaderboardScript : MonoBehaviour {

	/// <summary>
	/// Logged out, the dialog is left as it is.
	/// </summary>
	public void loadLeaderboard() {
		if(!FB.IsLoggedIn) {
			return;
		}

		FB.API("/app/scores", Facebook.HttpMethod.GET, leaderboardLoaded);
	}

	private void leaderboardLoaded(FBResult result) {
		if(result.Error != null) {
			Debug.Log("FB leaderboard Error: " + result.Error);
			return;
		}

		List<object> entries = (Json.Deserialize(result.Text) as Dictionary<string, object>)["data"] as List<object>;
		entries.Sort((a, b) => score(b).CompareTo(score(a)));

		string text = string.Empty;
		for(int i = 0; i < entries.Count; i++) {
			Dictionary<string, object> user = (entries[i] as Dictionary<string, object>)["user"] as Dictionary<string, object>;
			text += (i + 1) + ". " + user["name"] + " " + score(entries[i]) + "\n";
		}
		guiText.text = text;
	}

	private long score(object entry) {
		return Convert.ToInt64((entry as Dictionary<string, object>)["score"]);
	}
}
