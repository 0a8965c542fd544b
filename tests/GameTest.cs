using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new start would: the last scene goes, PlayerPrefs and the game's
/// static state are cleared; a test sets up what it needs, then load() builds and wakes the scene.
/// What the game and the stand-ins print is kept in output.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly StringWriter output = new StringWriter();

	protected GameTest() {
		Engine.Unload();
		PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "game-tests-PlayerPrefs.txt");
		PlayerPrefs.DeleteAll();
		Screen.SetResolution(480, 800, true);
		CultureInfo.CurrentUICulture = new CultureInfo("en-US");
		GameManager.currentGameState = GameManager.GameState.Splash;
		GameManager.currentPopupState = GameManager.PopupState.Closed;
		GameManager.currentLevel = 1;
		GameManager.helmetCount = GameManager.helmetsBought = 0;
		GameManager.soundIsOn = true;
		GameManager.isGameUnlocked = GameManager.facebookFailed = false;
		GameManager.translations = null;
		Console.SetOut(output);
	}

	public void Dispose() {
		Engine.Unload();
	}

	protected static void load(string levelData = null) {
		if(levelData != null) {
			PlayerPrefs.SetString("LevelData", levelData);
		}
		Scene.Load();
	}

	/// <summary>
	/// Runs the commands as the start does and gives the last status line.
	/// </summary>
	protected static string run(params string[] commands) {
		string status = Commands.Status();
		foreach(string command in commands) {
			status = Commands.Run(command);
		}
		return status;
	}

	protected static GameObject find(string path) {
		return Commands.Find(path);
	}

	protected static int animState(string path, string parameter) {
		return find(path).GetComponent<Animator>().GetInteger(Animator.StringToHash(parameter));
	}

	protected int count(string text) {
		return output.ToString().Split(text).Length - 1;
	}
}
