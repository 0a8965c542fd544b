// Stand-in for the Unity engine's static services (input, time, screen, settings, resources), with
// only the members that the game's scripts call and the host's side that sets them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public enum SystemLanguage {English, German, Spanish, Portuguese, Italian, Catalan, Unknown}

	public enum TouchPhase {Began, Moved, Stationary, Ended, Canceled}

	public struct Touch {
		public Touch(Vector2 position, TouchPhase phase) {
			this.position = position;
			this.phase = phase;
		}

		public Vector2 position { get; private set; }
		public TouchPhase phase { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	public sealed class WaitForSeconds {
		public WaitForSeconds(float seconds) {
		}
	}

	/// <summary>
	/// The host presses buttons and sets touches for the next frame; both clear after it.
	/// </summary>
	public static class Input {
		private static readonly HashSet<string> buttonsDown = new HashSet<string>();

		public static Touch[] touches { get; private set; } = new Touch[0];

		public static bool GetButtonDown(string buttonName) {
			return buttonsDown.Contains(buttonName);
		}

		public static Touch GetTouch(int index) {
			return touches[index];
		}

		public static void PressButton(string buttonName) {
			buttonsDown.Add(buttonName);
		}

		public static void SetTouches(params Touch[] current) {
			touches = current;
		}

		internal static void endFrame() {
			buttonsDown.Clear();
			touches = new Touch[0];
		}
	}

	/// <summary>
	/// Game time: each frame is one step of 0.02 s.
	/// </summary>
	public static class Time {
		public static float deltaTime { get { return Engine.step; } }
		public static float realtimeSinceStartup { get { return Engine.frames * Engine.step; } }
	}

	public static class Screen {
		public static int width { get; private set; } = 480;
		public static int height { get; private set; } = 800;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application {
		public static bool isPlaying { get { return true; } }

		/// <summary>
		/// Follows the machine's UI culture.
		/// </summary>
		public static SystemLanguage systemLanguage {
			get {
				switch(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
					case "en": return SystemLanguage.English;
					case "de": return SystemLanguage.German;
					case "es": return SystemLanguage.Spanish;
					case "pt": return SystemLanguage.Portuguese;
					case "it": return SystemLanguage.Italian;
					case "ca": return SystemLanguage.Catalan;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void OpenURL(string url) {
			Console.WriteLine("open " + url);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Random {
		private static readonly System.Random generator = new System.Random();

		public static int Range(int min, int max) {
			return generator.Next(min, max);
		}
	}

	/// <summary>
	/// Loads text assets from the Resources folder beside the program.
	/// </summary>
	public static class Resources {
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
		}
	}

	/// <summary>
	/// Kept in memory and written by Save to a file: the setting PLAYERPREFS in the environment, else
	/// PlayerPrefs.txt in the working folder. The first read loads what the file holds.
	/// </summary>
	public static class PlayerPrefs {
		public static string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> all {
			get {
				if(values == null) {
					values = new Dictionary<string, string>();
					if(File.Exists(file)) {
						foreach(string line in File.ReadAllLines(file)) {
							string[] pair = line.Split('\t');
							values[pair[0]] = pair[1];
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue) {
			int value;
			return all.ContainsKey(key) && int.TryParse(all[key], out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			all[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue) {
			return all.ContainsKey(key) ? all[key] : defaultValue;
		}

		public static void SetString(string key, string value) {
			all[key] = value;
		}

		public static void Save() {
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, string> pair in all) {
				lines.Add(pair.Key + "\t" + pair.Value);
			}
			File.WriteAllLines(file, lines);
		}

		public static void DeleteAll() {
			values = new Dictionary<string, string>();
		}
	}
}
