// The host's commands, one a line: what a player does to the game, each followed by the status line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Commands {
	/// <summary>
	/// Takes the first word as the command and the rest of the line as its argument. Each command
	/// drives the engine for its frames and then returns the status line. An unknown word returns
	/// the usage line and the status.
	/// </summary>
	public static string Run(string line) {
		// The count of 2 keeps spaces in the argument, so "show GUI/Start/LevelCaption" gives the
		// command "show" and the argument "GUI/Start/LevelCaption".
		string[] words = line.Trim().Split(new[] {' '}, 2);
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		GameObject target;
		switch(words[0]) {
			case "wait":
				// Seconds are parsed in the invariant culture, so "0.5" reads the same whatever
				// the machine's locale.
				Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
				break;
			case "tap":
				Input.PressButton("Fire1");
				Engine.Frame();
				break;
			case "click":
				if((target = button(argument)) == null) {
					return argument + ": no such button on the screen\n" + Status();
				}
				// The press and the release come in separate frames, so scripts see mouse down in
				// one frame and mouse up in the next.
				Engine.Send(target, "OnMouseDown", null);
				Engine.Frame();
				Engine.Send(target, "OnMouseUp", null);
				Engine.Frame();
				break;
			case "touch":
				string[] touch = argument.Split(' ');
				Vector2 point;
				if(touch[0] == "off") {
					// "off" touches the screen where no button is, for taps that must miss every
					// button.
					point = offButtons();
				} else if((target = button(touch[0])) != null) {
					point = centre(target.guiTexture.GetScreenRect());
				} else {
					return touch[0] + ": no such button on the screen\n" + Status();
				}
				// With no phases given, the touch is "began" then "ended". Each named phase gets
				// its own frame, so "touch StartGame began moved ended" runs three frames.
				// Enum.Parse ignores case here.
				foreach(string phase in touch.Length > 1 ? touch.Skip(1) : new[] {"began", "ended"}) {
					Input.SetTouches(new Touch(point, (TouchPhase)Enum.Parse(typeof(TouchPhase), phase, true)));
					Engine.Frame();
				}
				break;
			case "hit":
				if((target = nearest(argument)) == null) {
					return argument + ": nothing of that tag or name\n" + Status();
				}
				// The contact is between the object tagged Player and the chosen target, and one
				// frame lets scripts react to it.
				Engine.Contact(GameObject.FindGameObjectWithTag("Player"), target);
				Engine.Frame();
				break;
			case "show":
				if((target = Find(argument)) == null) {
					return argument + ": no such object\n" + Status();
				}
				string shown = argument + " active=" + target.activeSelf + " position=" + target.transform.localPosition + " rotation=" + rotation(target.transform);
				if(target.guiText != null) {
					// Line breaks become "|" so the report stays on one line.
					shown += " text=\"" + target.guiText.text.Replace("\n", "|") + "\" color=" + target.guiText.color + " size=" + target.guiText.fontSize;
				} else if(target.guiTexture != null) {
					shown += " color=" + target.guiTexture.color + " inset=" + target.guiTexture.pixelInset;
				}
				Animator animator = target.GetComponent<Animator>();
				if(animator != null) {
					shown += " animator=" + (animator.runtimeAnimatorController == null ? "-" : animator.runtimeAnimatorController.name);
					foreach(KeyValuePair<string, int> parameter in animator.integers) {
						shown += " " + parameter.Key + "=" + parameter.Value;
					}
					if(animator.enabled) {
						shown += " playing";
					}
				}
				return shown + "\n" + Status();
			default:
				return "commands: wait S, tap, click NAME, touch NAME [PHASE], hit NAME, show PATH\n" + Status();
		}
		return Status();
	}

	public static string Status() {
		// Status needs Sound/Music, GUI and GUI/Start/LevelCaption to exist. Music reports
		// "victory" before "main" when both play.
		MusicScript music = Find("Sound/Music").GetComponent<MusicScript>();
		string modal = Find("GUI").GetComponent<PopupScript>().currentModalPopup;
		return string.Format("state={0} level={1} helmets={2} popup={3} modal={4} caption=\"{5}\" music={6}",
			GameManager.currentGameState, GameManager.currentLevel, GameManager.helmetCount, GameManager.currentPopupState,
			modal == string.Empty ? "-" : modal, Find("GUI/Start/LevelCaption").guiText.text,
			music.victoryTheme.isPlaying ? "victory" : music.mainTheme.isPlaying ? "main" : "off");
	}

	/// <summary>
	/// The object at that path, active or not.
	/// </summary>
	public static GameObject Find(string path) {
		// Matches the full path from the root. Both Scripts/Social and GUI/Social exist, and the
		// path tells them apart. Inactive objects count too, and the first match wins.
		return Engine.objects.FirstOrDefault(go => pathOf(go.transform) == path);
	}

	private static string pathOf(Transform t) {
		// Builds the path from the root down: LevelCaption under Start under GUI gives
		// "GUI/Start/LevelCaption".
		return t.parent == null ? t.name : pathOf(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// The active GUI button of that name whose centre is on the screen.
	/// </summary>
	private static GameObject button(string name) {
		// Names repeat: GPGLeaderboard is made both under GUI/Social and in GooglePlayDialog. Only
		// an active one whose centre lies on the screen can match.
		return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy && go.guiTexture != null
			&& new Rect(0, 0, Screen.width, Screen.height).Contains(centre(go.guiTexture.GetScreenRect())));
	}

	/// <summary>
	/// The first point of the screen, from the lower left, that no active button covers.
	/// </summary>
	private static Vector2 offButtons() {
		// Scans row by row upward from (0,0). A 480x800 screen has up to 384000 points, and First
		// throws if every point is covered.
		return Enumerable.Range(0, Screen.width * Screen.height).Select(i => new Vector2(i % Screen.width, i / Screen.width))
			.First(point => !Engine.objects.Any(go => go.GetComponent<GUIButtonScript>() != null && go.guiTexture.HitTest(point)));
	}

	/// <summary>
	/// The angle about z in whole degrees, 0 to 359.
	/// </summary>
	private static int rotation(Transform t) {
		Quaternion q = t.localRotation;
		// The angle about z from the quaternion. For 90°, z = w = 0.7071, so atan2(1, 0) = 90.
		double degrees = Math.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.y * q.y + q.z * q.z)) * 180 / Math.PI;
		// Maps negatives onto 0..359: -90 % 360 is -90, +360 gives 270, and % 360 keeps 270.
		return ((int)Math.Round(degrees) % 360 + 360) % 360;
	}

	private static Vector2 centre(Rect area) {
		return new Vector2(area.x + area.width / 2, area.y + area.height / 2);
	}

	/// <summary>
	/// Of the colliders with that tag or name, one that the level has placed before a parked one,
	/// ahead of the player before behind, then the nearest.
	/// </summary>
	private static GameObject nearest(string name) {
		// Booleans sort false first: y below -500 (parked) goes last, then anything more than one
		// unit behind the player. With the player at x = 0, candidates at -0.5, 3 and -2 come out
		// in the order -0.5, 3, -2.
		float x = GameObject.FindGameObjectWithTag("Player").transform.position.x;
		return Engine.objects
			.Where(go => (go.tag == name || go.name == name) && go.tag != "Player" && go.activeInHierarchy && go.GetComponent<Collider2D>() != null)
			.OrderBy(go => go.transform.position.y < -500)
			.ThenBy(go => go.transform.position.x < x - 1)
			.ThenBy(go => Math.Abs(go.transform.position.x - x))
			.FirstOrDefault();
	}
}
