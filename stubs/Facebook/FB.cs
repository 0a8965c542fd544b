// Stand-in for Facebook's SDK: a sign-in service, so not rebuilt. It signs a local player in one
// second after asking (unless a test has set refusesLogin), keeps the scores posted, answers the
// app's scores, requests and feed posts as the service's JSON, and prints each.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook {
	public enum HttpMethod {GET, POST}
}

public class FBResult {
	public FBResult(string text, string error) {
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB {
	public static bool refusesLogin;
	private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	private static int requests;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	/// <summary>
	/// Completes at once and never calls onHideUnity, unlike the real SDK, which calls it when its
	/// dialogs cover the game.
	/// </summary>
	public static void Init(Action onInitComplete, Action<bool> onHideUnity) {
		IsInitialized = true;
		onInitComplete();
	}

	public static void Login(string scope, Action<FBResult> callback) {
		Engine.Later(1, () => {
			IsLoggedIn = !refusesLogin;
			UserId = IsLoggedIn ? "1" : null;
			Console.WriteLine(IsLoggedIn ? "Facebook: logged in" : "Facebook: login refused");
			callback(IsLoggedIn ? new FBResult(JsonSerializer.Serialize(new {user_id = UserId}), null) : new FBResult(string.Empty, "login refused"));
		});
	}

	/// <summary>
	/// Posts at once with no dialog and no sign-in check, unlike the real SDK, which shows a feed
	/// dialog.
	/// </summary>
	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, Action<FBResult> callback) {
		string post = JsonSerializer.Serialize(new {from = UserId, link = link, name = linkName, caption = linkCaption, description = linkDescription, picture = picture});
		Console.WriteLine("Facebook feed: " + post);
		callback(new FBResult(post, null));
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, Action<FBResult> callback) {
		requests++;
		string answer = JsonSerializer.Serialize(new {request = requests.ToString(), to = to ?? new string[0]});
		Console.WriteLine("Facebook request \"" + title + "\": " + message + " " + answer);
		callback(new FBResult(answer, null));
	}

	/// <summary>
	/// Serves POST /{UserId}/scores and GET /app/scores for the logged-in player.
	/// </summary>
	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData = null) {
		FBResult result;
		if(!IsLoggedIn) {
			result = new FBResult(string.Empty, "not logged in");
		} else if(method == Facebook.HttpMethod.POST && query == "/" + UserId + "/scores") {
			scores[UserId] = long.Parse(formData["score"]);
			result = new FBResult("true", null);
		} else if(method == Facebook.HttpMethod.GET && query == "/app/scores") {
			List<object> data = new List<object>();
			foreach(KeyValuePair<string, long> score in scores) {
				data.Add(new {user = new {id = score.Key, name = "Player " + score.Key}, score = score.Value});
			}
			result = new FBResult(JsonSerializer.Serialize(new {data = data}), null);
		} else {
			// Any other query or method gives an error in this stub, whereas the real API passes
			// the request on to the Graph API.
			result = new FBResult(string.Empty, "unknown request " + method + " " + query);
		}
		Console.WriteLine("Facebook " + method + " " + query + ": " + (result.Error ?? result.Text));
		callback(result);
	}

	internal static void reset() {
		refusesLogin = false;
		IsInitialized = false;
		IsLoggedIn = false;
		UserId = null;
		scores.Clear();
		requests = 0;
	}
}
