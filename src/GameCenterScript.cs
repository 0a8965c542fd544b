/*
 * Signs the player in through Unity's Social API, announcing results under the "GAMECENTER" tag,
 * and manages the matching dialogs. signIn uses isAuthenticating to prevent overlapping requests.
 * On success it saves a PlayerPrefs flag, which Start reads to sign in silently on the next
 * launch. Leaderboard and achievement views are handed straight to Social.
 */
using UnityEngine;

public class GameCenterScript : MonoBehaviour {
	private bool isAuthenticating;
	public PopupScript popupScript;
	public GameObject signinButton;
	
	void Awake() {
    EventDispatcher.GameStateChangedEvent 	+= gameStateChanged;
	}
	
	private void OnDestroy() {
    EventDispatcher.GameStateChangedEvent 	-= gameStateChanged;
	}

	void Start () {
    if (PlayerPrefs.GetInt("doGameCenterAutoSignin", 0) == 1) {
			signIn(false);
		}
	}

  private void gameStateChanged(GameManager.GameState newGameState) {
    if (newGameState == GameManager.GameState.Win) {
      bool doReport = false;
      
      if (doReport) {
    		levelWon(GameManager.currentLevel);
      }
		}
  }

	/// <summary>
	/// isGUI marks a call from the menu; only then, with no popup open on the Start screen, does
	/// the sign-in dialog open, and only then does a failure close it.
	/// </summary>
	public void signIn(bool isGUI) {
  	Debug.Log("Gamecenter: Signing in");

  	if (isGUI &&
  	    GameManager.currentPopupState == GameManager.PopupState.Closed &&
  	    GameManager.currentGameState == GameManager.GameState.Start) {
		popupScript.openModalPopup("GameCenterSigninDialog");
	}

	if (isAuthenticating) {
	  return;
	}

	if (!Social.localUser.authenticated) {
		Debug.Log("GameCenter Authenticate.");

		isAuthenticating	= true;
		signinButton.GetComponent<SocialButtonScript>().startSignin();
		
	  // The callback runs later and clears isAuthenticating on both outcomes, so a new attempt can
	  // start only after it has run.
	  Social.localUser.Authenticate((bool success) => {
		if (success) {
	  					Debug.Log("Authenticated");
	  					PlayerPrefs.SetInt("doGameCenterAutoSignin", 1);
	  					PlayerPrefs.Save();
	  					EventDispatcher.SocialSignIn("GAMECENTER", true);

	  					// The signed-in dialog replaces the sign-in dialog only if that dialog is
	  					// still current and the game is still at Start.
	  					if (popupScript.currentModalPopup == "GameCenterSigninDialog" &&
	  				  GameManager.currentGameState == GameManager.GameState.Start) {
		            popupScript.openModalPopup("GameCenterDialog");
							}
		}
		else {
			if (isGUI) {
				popupScript.closeModalPopup("GameCenterSigninDialog");
			}

	  					Debug.Log("Not authenticated");
						EventDispatcher.SocialSignIn("GAMECENTER", false);
		}

		isAuthenticating								= false;
		});
	}
	else {
		// When already authenticated, no request or event is sent; only the dialog switch happens.
		if (popupScript.currentModalPopup == "GameCenterSigninDialog" &&
		    GameManager.currentGameState == GameManager.GameState.Start) {
       		popupScript.openModalPopup("GameCenterDialog");
    	}
	}
}

	/// <summary>
	/// Only turns off auto sign-in, reports the sign-out and closes the dialog. Social is not called.
	/// </summary>
	public void signOut() {
  	PlayerPrefs.SetInt("doGameCenterAutoSignin", 0);
  	PlayerPrefs.Save();
  	EventDispatcher.SocialSignIn("GAMECENTER", false);

    popupScript.closeModalPopup("GameCenterDialog");
	}
	
	public void showLeaderboard() {
		Social.ShowLeaderboardUI();
	}
	
	public void showAchievements() {
		Social.ShowAchievementsUI();
	}

	private void levelWon(int score) {
	}
	
	private void checkAchievements() {		
		// Every threshold passed is reported, not just the highest; for example, level 60 reports
		// level15, level25 and level50.
		if (GameManager.currentLevel > 14) {
	  	reportAchievement("level15");
		}
		if (GameManager.currentLevel > 24) {
	  	reportAchievement("level25");
		}
		if (GameManager.currentLevel > 49) {
	  	reportAchievement("level50");
		}
		if (GameManager.currentLevel > 99) {
	  	reportAchievement("level100");
		}
		if (GameManager.currentLevel > 499) {
	  	reportAchievement("level500");
		}
	}
	
	void reportAchievement(string id) {
		// A progress of 100.0 marks the achievement complete; the result is ignored.
		Social.ReportProgress(id, 100.0, success => {
		});
}
} // end: class GameCenterScript
