/*
 * Turns a GUI texture into a pressable button whose action depends on the GameObject's name.
 * Touches are read in Update and mouse presses arrive through OnMouseDown and OnMouseUp. Both
 * paths darken the texture while it is held and call buttonClicked on release. While the game is
 * in Play or StartGame, only the button named SoundOnOff reacts. Each action usually plays a
 * sound, then calls the social scripts, PopupScript, the IAP script, PlayerPrefs or
 * EventDispatcher. Awake caches those scene lookups, so the objects it finds must exist before any
 * click arrives.
 */
using UnityEngine;

public class GUIButtonScript : MonoBehaviour {

	public GUITexture buttonTexture;
	
	/// <summary>
	/// The pressed colour multiplies red, green and blue by this value and leaves alpha unchanged;
	/// with 0.8, (1, 0.5, 0, 1) becomes (0.8, 0.4, 0, 1).
	/// </summary>
	public float buttonDownColorMultiplier = 0.8f;
	
	/// <summary>
	/// Copied from gameObject.name in Awake and used only for the SoundOnOff exception;
	/// buttonClicked reads gameObject.name directly.
	/// </summary>
	string buttonName = string.Empty;

	/// <summary>
	/// Colour saved at the moment of the press, written back when the press ends, is cancelled or
	/// slides off.
	/// </summary>
	Color buttonColor;
	/// <summary>
	/// True from a press on the button until its release. It is never set when buttonTexture is
	/// null, and in that case a release alone triggers the click.
	/// </summary>
	bool buttonDown = false;
	
	GameObject socialObject;
	SoundFXScript soundFXScript;
	PopupScript popupScript;
	
	/// <summary>
	/// GameObject.Find only returns active objects, so GUI and Sound/FX must be active when Awake
	/// runs, or the chained GetComponent calls have no object to act on.
	/// </summary>
	void Awake() {
		socialObject = GameObject.Find("Scripts/Social");
		popupScript = GameObject.Find("GUI").GetComponent<PopupScript>();
		buttonName = gameObject.name;
		soundFXScript = GameObject.Find("Sound/FX").GetComponent<SoundFXScript>();
	}

	// Update is called once per frame
	void Update () {
		
		// Blocks in-game input for every button except SoundOnOff, so sound can still be toggled
		// during play.
		if(GameManager.currentGameState == GameManager.GameState.Play || GameManager.currentGameState == GameManager.GameState.StartGame) {
			
			if(buttonName != "SoundOnOff") {
				return;
			}
		}
		
		if(Input.touches.Length > 0) {
			
			// Each active touch is checked separately, so several fingers can press or release in
			// the same frame.
			for(int i=0;i < Input.touches.Length;i++) {
				 
				switch (Input.GetTouch(i).phase) {
					case TouchPhase.Began:
						// Hit-testing uses the guiTexture on this object, while the colour change
						// goes to buttonTexture, which may be a different object. The colour is
						// saved before darkening so that the restore returns the original.
						if((buttonTexture != null) && guiTexture.HitTest(Input.touches[i].position)) {
							buttonDown = true;
							buttonColor = buttonTexture.color;
							buttonTexture.color = new Color(buttonTexture.color.r * buttonDownColorMultiplier, buttonTexture.color.g * buttonDownColorMultiplier, buttonTexture.color.b * buttonDownColorMultiplier, buttonTexture.color.a);
						}
						break;
					case TouchPhase.Canceled:
						// A cancelled touch restores the colour only if it is still over the
						// button; otherwise the Moved case has already restored it.
						if((buttonTexture != null) && guiTexture.HitTest(Input.touches[i].position)) {
							buttonDown = false;
							buttonTexture.color = buttonColor;
						}
						break;
					case TouchPhase.Moved:
						// Sliding off the button drops the press without a click. Sliding back on
						// does not press it again.
						if((buttonTexture != null) && buttonDown) {
							if(!guiTexture.HitTest(Input.touches[i].position)) {
								buttonDown = false;
								buttonTexture.color = buttonColor;
							}
						}
						break;
					case TouchPhase.Ended:
						// With a texture, a click needs a press that began on the button. Without
						// one, any touch that ends over the element clicks.
						if(guiTexture.HitTest(Input.touches[i].position)) {
							if(buttonTexture != null) {
								if(buttonDown) {
									buttonDown = false;
									buttonTexture.color = buttonColor;
									buttonClicked();
								}
							} else {
								buttonClicked();
							}
						}
						break;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Ignored while any touch exists, so a touch is handled only by Update and cannot also
	/// register as a mouse press.
	/// </summary>
	void OnMouseDown() {

		if(Input.touches.Length == 0) {
			if(GameManager.currentGameState == GameManager.GameState.Play || GameManager.currentGameState == GameManager.GameState.StartGame) {
				
				if(buttonName != "SoundOnOff") {
					return;
				}
			}
			
			if(buttonTexture != null) {
				buttonDown = true;
				buttonColor = buttonTexture.color;
				buttonTexture.color = new Color(buttonTexture.color.r * buttonDownColorMultiplier, buttonTexture.color.g * buttonDownColorMultiplier, buttonTexture.color.b * buttonDownColorMultiplier, buttonTexture.color.a);
			}
		}
	}

	/// <summary>
	/// There is no hit test here, so releasing the mouse after a press on this button clicks it.
	/// </summary>
	void OnMouseUp() {

		if(Input.touches.Length == 0) {
			if(GameManager.currentGameState == GameManager.GameState.Play || GameManager.currentGameState == GameManager.GameState.StartGame) {
				
				if(buttonName != "SoundOnOff") {
					return;
				}
			}
			if(buttonTexture != null) {
				if(buttonDown) {
					buttonDown = false;
					buttonTexture.color = buttonColor;
					buttonClicked();
				}
			} else {
				buttonClicked();
			}
		}
	}
	
	/// <summary>
	/// Chooses the action by the object's current name; names with no case do nothing.
	/// GUIResizableButtonScript can rename the texture object to its frame's name, which decides
	/// the case taken here.
	/// </summary>
	void buttonClicked() {
		switch(gameObject.name) {
		case "StartGame":
			// Ignored when already starting or while a modal popup is open. Otherwise it switches
			// to Play and hides the menu GUI half a second later; Invoke finds disableGUI by its
			// name string.
			if(GameManager.currentGameState == GameManager.GameState.StartGame) {
				return;
			}
			if(GameManager.currentPopupState == GameManager.PopupState.Open) {
				return;
			}
			
			soundFXScript.playSound("jump");
			
			if(GameManager.currentPopupState == GameManager.PopupState.Open) {
				return;
			}
			
			EventDispatcher.GameStateChange(GameManager.GameState.Play);
			Invoke("disableGUI",0.5f);
			break;
		case "NextWin":
			// Shows whichever follow-up PopupScript.setPopup picked when the level was won.
			if(GameManager.currentPopupState == GameManager.PopupState.Open) {
				return;
			}
			
			soundFXScript.playSound("jump");
			popupScript.showPopup();
			break;
		case "NextLose":
			// Returns to the Start state without checking popups.
			soundFXScript.playSound("jump");
			
			EventDispatcher.GameStateChange(GameManager.GameState.Start);
			break;
		case "GPGSignIn":
			// Sign-in is only offered from the Start screen with no popup open; the same guard
			// applies to the Game Center, Facebook and upgrade-dialog openers below.
			if(GameManager.currentPopupState == GameManager.PopupState.Closed && GameManager.currentGameState == GameManager.GameState.Start) {
				soundFXScript.playSound("jump");
				socialObject.GetComponent<GooglePlayGamesScript>().signIn(true);
			}
			break;
		case "GPGSignOut":
			// Signs out, then closes the dialog the button sits on.
			soundFXScript.playSound("jump");
			socialObject.GetComponent<GooglePlayGamesScript>().signOut();
			popupScript.closeModalPopup("GooglePlayDialog");
			break;
		case "GPGLeaderboard":
			soundFXScript.playSound("jump");
			socialObject.GetComponent<GooglePlayGamesScript>().showLeaderboard();
			break;
		case "GPGAchievements":
			soundFXScript.playSound("jump");
			socialObject.GetComponent<GooglePlayGamesScript>().showAchievements();
			break;
		case "GPGClose":
			soundFXScript.playSound("jump");
			popupScript.closeModalPopup("GooglePlayDialog");
			break;
		case "GPGSigninClose":
			soundFXScript.playSound("jump");
			popupScript.closeModalPopup("GooglePlaySigninDialog");
			break;
		
		
		case "GameCenterSignIn":
			if(GameManager.currentPopupState == GameManager.PopupState.Closed && GameManager.currentGameState == GameManager.GameState.Start) {
				soundFXScript.playSound("jump");
				socialObject.GetComponent<GameCenterScript>().signIn(true);
			}
			break;
		case "GameCenterSignOut":
			soundFXScript.playSound("jump");
			socialObject.GetComponent<GameCenterScript>().signOut();
			popupScript.closeModalPopup("GameCenterDialog");
			break;
		case "GameCenterLeaderboard":
			soundFXScript.playSound("jump");
			socialObject.GetComponent<GameCenterScript>().showLeaderboard();
			break;
		case "GameCenterAchievements":
			soundFXScript.playSound("jump");
			socialObject.GetComponent<GameCenterScript>().showAchievements();
			break;
		case "GameCenterClose":
			soundFXScript.playSound("jump");
			popupScript.closeModalPopup("GameCenterDialog");
			break;
		case "GameCenterSigninClose":
			soundFXScript.playSound("jump");
			popupScript.closeModalPopup("GameCenterSigninDialog");
			break;
		
		case "FacebookInit":
			if(GameManager.currentPopupState == GameManager.PopupState.Closed && GameManager.currentGameState == GameManager.GameState.Start) {
				// Marks the popup state open directly on GameManager before initialising, so other
				// popup-guarded buttons are ignored while init runs.
				GameManager.currentPopupState = GameManager.PopupState.Open;
				soundFXScript.playSound("jump");
				socialObject.GetComponent<FacebookScript>().init(false);
			}
			break;
		case "FacebookBrag":
			// FacebookBrag is blocked while a popup is open, but FacebookPost, used inside
			// dialogs, runs the same brag unconditionally.
			if(GameManager.currentPopupState == GameManager.PopupState.Open) {
				return;
			}
			soundFXScript.playSound("jump");
			socialObject.GetComponent<FacebookScript>().brag();
			break;
		case "FacebookPost":
			soundFXScript.playSound("jump");
			socialObject.GetComponent<FacebookScript>().brag();
			break;
		case "FacebookLeaderboard":
			soundFXScript.playSound("jump");
			// The dialog must be opened first because GameObject.Find cannot find it while it is
			// inactive.
			popupScript.openModalPopup("FacebookLeaderboardDialog");
			GameObject.Find("GUI/Dialogs/FacebookLeaderboardDialog").GetComponent<FacebookLeaderboardScript>().loadLeaderboard();
			break;
		case "FacebookInvite":
			soundFXScript.playSound("jump");
			socialObject.GetComponent<FacebookScript>().invite();
			break;
		case "FacebookClose":
			soundFXScript.playSound("jump");
			popupScript.closeModalPopup("FacebookDialog");
			break;
		case "FacebookLeaderboardClose":
			soundFXScript.playSound("jump");
			// Opening FacebookDialog replaces the leaderboard as the current modal, which hides it
			// without reporting the popups closed.
			popupScript.openModalPopup("FacebookDialog");
			break;
		case "FacebookLeaderboardInvite":
			soundFXScript.playSound("jump");
			socialObject.GetComponent<FacebookScript>().invite();
			break;
		case "FacebookSigninClose":
			soundFXScript.playSound("jump");
			popupScript.closeModalPopup("FacebookSigninDialog");
			break;
			
			
		case "SoundOnOff":
			soundFXScript.playSound("jump");
			
			// Flips the flag and stores it as 1 or 0 under "Sound" so it persists between runs,
			// then lets listeners apply it.
			if(GameManager.soundIsOn) {
				GameManager.soundIsOn = false;
			} else {
				GameManager.soundIsOn = true;
			}
			
			if(GameManager.soundIsOn) {
				PlayerPrefs.SetInt("Sound",1);
			} else {
				PlayerPrefs.SetInt("Sound",0);
			}
			PlayerPrefs.Save();
			
			EventDispatcher.SoundOnOff();
			break;
		case "RateIt":
			soundFXScript.playSound("jump");
			
			Application.OpenURL("market://details?id=com.example.beachgame");
			
			// PopupScript.setPopup offers the rating dialog only while "Rate" is below 2.
			// RateLater stores 1 so it can ask again, while 3 here and 2 for NoThanks stop it.
			// Moving on waits 2 seconds after the store opens.
			PlayerPrefs.SetInt("Rate",3);
			PlayerPrefs.Save();
			
			Invoke("nextLevel",2);
			break;
		case "RateLater":
			soundFXScript.playSound("jump");
			
			PlayerPrefs.SetInt("Rate",1);
			PlayerPrefs.Save();
			
			nextLevel();
			break;
		case "RateNoThanks":
			soundFXScript.playSound("jump");
			
			PlayerPrefs.SetInt("Rate",2);
			PlayerPrefs.Save();
			
			nextLevel();
			break;
			
		case "DoUpgrade":
			soundFXScript.playSound("jump");
			GameObject.Find("Scripts/IAP").GetComponent<IAPScript>().doPurchase();
			break;
		case "NoUpgrade":
			soundFXScript.playSound("jump");
			// At the Start screen the dialog was opened by ShowUpgradeDialog and just closes;
			// anywhere else it was the post-win popup, so play moves on.
			if(GameManager.currentGameState == GameManager.GameState.Start) {
				popupScript.closeModalPopup("UpgradeDialog");
			} else {
				nextLevel();
			}
			break;
		case "RestoreUpgrade":
			soundFXScript.playSound("jump");
			GameObject.Find("Scripts/IAP").GetComponent<IAPScript>().restorePurchase();
			break;
		case "UpgradeDoneClose":
			// Closes the success dialog after resetting helmets, and continues to the next level
			// unless already at Start.
			soundFXScript.playSound("pickup");
			GameManager.resetHelmets();
			popupScript.closeModalPopup("UpgradeDoneDialog");
			if(GameManager.currentGameState != GameManager.GameState.Start) {
				nextLevel();
			}
			break;
		case "UpgradeErrorClose":
			soundFXScript.playSound("jump");
			popupScript.closeModalPopup("UpgradeErrorDialog");
			if(GameManager.currentGameState != GameManager.GameState.Start) {
				nextLevel();
			}
			break;
		case "ShowUpgradeDialog":
			if(GameManager.currentPopupState == GameManager.PopupState.Closed && GameManager.currentGameState == GameManager.GameState.Start) {
				soundFXScript.playSound("jump");
				popupScript.openModalPopup("UpgradeDialog");
			}
			break;
		}
	}

	/// <summary>
	/// Target of the delayed Invoke in the StartGame case.
	/// </summary>
	void disableGUI() {
		GameObject.Find("GUI").GetComponent<GUIElementsScript>().changeState(false);
	}
	
	/// <summary>
	/// PopupScript.startNextLevel closes the current post-win popup by its type and switches to
	/// Start.
	/// </summary>
	void nextLevel() {
		popupScript.startNextLevel();	
	}
}
