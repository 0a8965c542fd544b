/*
 * Drives Facebook sign-in, score posting, bragging and invites through the SDK's FB calls. init
 * starts a sign-in, initializing the SDK first if needed. OnInitComplete then either calls
 * FB.Login, whose LoginCallback reports the outcome and re-enters OnInitComplete on success, or
 * acts on the logged-in state. The doBrag, autoSignin and signingIn flags carry intent across
 * these asynchronous callbacks. A saved PlayerPrefs flag makes Start sign in silently, and every
 * Win state posts the current level as a score.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class FacebookScript : MonoBehaviour {
	private bool doBrag;
	public PopupScript popupScript;
	public GameObject signinButton;
	private bool autoSignin;
	private bool signingIn;
	
	void Awake() {
		popupScript							= GameObject.Find ("GUI").GetComponent<PopupScript>();
		EventDispatcher.GameStateChangedEvent 	+= gameStateChanged;
	}
	
	private void OnDestroy() {
    EventDispatcher.GameStateChangedEvent -= gameStateChanged;
	}

	void Start () {
    // The key is set to 1 only after a successful login in LoginCallback and to 0 after a failed
    // one, so a launch signs in silently only if the last attempt worked.
    if (PlayerPrefs.GetInt("doFacebookAutoSignin", 0) == 1) {
    	autoSignin	= true;
			init (true);
		}
	}

  private void gameStateChanged(GameManager.GameState newGameState) {
    if (newGameState == GameManager.GameState.Win) {
    	postScore(GameManager.currentLevel);
		}
  }

	public void init (bool auto) {
		autoSignin					= auto;

		// Dialogs are shown only for a manual sign-in that is not part of a brag; after an earlier
		// failure the dialog shows the failure text and the method returns before any new sign-in.
		if (!autoSignin && !doBrag) {
			popupScript.openModalPopup("FacebookSigninDialog");
			
			if (GameManager.facebookFailed == true) {
					GameObject.Find("GUI/Dialogs/FacebookSigninDialog/Text/line1").guiText.text	= GameManager.GetText ("SigninFailed");
					GameObject.Find("GUI/Dialogs/FacebookSigninDialog/Text/line2").guiText.text	= string.Empty;
					return;
			}
		}
		
		// Stops a second init while an SDK init or login is pending; either LoginCallback or the
		// logged-in branch of OnInitComplete clears it.
		if (signingIn) {
			return;
		}

		signingIn						= true;

		if (!FB.IsInitialized) {
		// Initialize the Facebook SDK
		FB.Init(OnInitComplete, null);
		} else {
			OnInitComplete();
		}
	}

	private void OnInitComplete()    {
		if (!FB.IsLoggedIn) {
			Debug.Log("Facebook: Do Login");
			signinButton.GetComponent<FacebookButtonScript>().startSignin();
			
			// The permissions are one comma-separated string; LoginCallback receives the result.
			FB.Login("public_profile,publish_actions,user_friends", LoginCallback);
		}
		else {
			Debug.Log("Facebook: Already logged in");
			signingIn						= false;
			
			// A brag that triggered the sign-in posts the current level, and doBrag is cleared
			// before brag runs so later sign-ins don't post to the feed again.
			if (doBrag) {
				postScore(GameManager.currentLevel);
				doBrag							= false;
				
				brag ();
			}
			else {
				if (!autoSignin) {
					if (popupScript.currentModalPopup == "FacebookSigninDialog" &&
					    GameManager.currentGameState == GameManager.GameState.Start) {
						popupScript.openModalPopup("FacebookDialog");
					}

					// After a manual sign-in the posted score is one less than the current level;
					// for example, at level 5 this posts 4.
					postScore(GameManager.currentLevel-1);
				}
			}
			
			autoSignin					= false;
		}
	}

	void LoginCallback(FBResult result) {
		Debug.Log("FB LoginCallback\nFB Error: " + result.Error + "\nFB Text: " + result.Text);

		// On success, auto sign-in is persisted, the sign-in is announced, and OnInitComplete runs
		// again, this time taking its logged-in branch.
		if (result.Error == null && FB.IsLoggedIn == true) {
    	GameManager.doFacebookAutoSignin 	= true;
    	
	    PlayerPrefs.SetInt("doFacebookAutoSignin", 1);
	    PlayerPrefs.Save();
			EventDispatcher.SocialSignIn("FACEBOOK", true);

			OnInitComplete();
		}
		else {
    	// facebookFailed makes the next manual init show the failure text instead of attempting a
    	// sign-in.
    	GameManager.facebookFailed 				= true;
			EventDispatcher.ModalWait(false);
    	GameManager.doFacebookAutoSignin 	= false;
    	
	    PlayerPrefs.SetInt("doFacebookAutoSignin", 0);
	    PlayerPrefs.Save();
			EventDispatcher.SocialSignIn("FACEBOOK", false);
			
			if (!autoSignin) {
				popupScript.closeModalPopup("FacebookSigninDialog");
			}
		}

		// These flags are cleared after either outcome; in the success case OnInitComplete has
		// already acted on them.
		doBrag						= false;
		autoSignin				= false;
		signingIn					= false;
	}
	
	/// <summary>
	/// When logged out, the brag is deferred: doBrag is set and a non-auto init runs, which skips
	/// the dialog and posts once login completes.
	/// </summary>
	public void brag() {
		if (!FB.IsLoggedIn) {
			doBrag							= true;
			init (false);
			return;
    }
    
		// The story text includes the current level.
		FB.Feed(string.Empty, "http://www.filomena-game.example/filomena", "Filomena", "I've reached level " + GameManager.currentLevel.ToString() + "! Can you do better?", "Play Filomena for free on your phone or tablet.", "http://www.filomena-game.example/i/FBFeedFilomena.jpg", string.Empty, string.Empty, string.Empty, string.Empty, null, BragCallback);
  }
	
	void BragCallback(FBResult result) {
	}

  public void invite() {
	string title					= "Filomena";
	var message						= "Play with me for free on your phone or tablet!";
        FB.AppRequest(
            message,
				null,
				null,
				null,
				null,
            "",
            title,
            appRequestCallback
        );
  }

	void appRequestCallback(FBResult result) {
    if (result != null) {
      var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
      // obj only serves as the out target for TryGetValue.
      object obj = 0;
      
      // The response is read as a JSON object; other text is logged with the error. A
      // "cancelled" key means the invite was dismissed, "request" that it was sent.
      if (responseObject == null) {
        Debug.Log("FB appRequestCallback Result:" + result.Text);
        Debug.Log("FB appRequestCallback Error:" + result.Error);
      } else if (responseObject.TryGetValue ("cancelled", out obj)) {
        Debug.Log("FB Invite cancelled");
      } else if (responseObject.TryGetValue ("request", out obj)) {
        Debug.Log("FB Invite \tsent");
      }
    } else {
	  	Debug.Log("FB appRequestCallback Result: null");
		}
  }

	/// <summary>
	/// Does nothing when logged out; otherwise the level is sent as the "score" field of a POST to
	/// the user's /scores path, and only the response text is logged.
	/// </summary>
	public void postScore(int level) {
		if (!FB.IsLoggedIn) {
			return;
		}
		
    // Post a new score
    var query 				= new Dictionary<string, string>();
    query["score"] 		= level.ToString();

    FB.API("/" + FB.UserId + "/scores", Facebook.HttpMethod.POST, delegate(FBResult r) {
      Debug.Log("Result: " + r.Text);
		}, query);
  }
	
	/// <summary>
	/// Reports exactly one ID, chosen by the first bound the level is below. For example, level 7
	/// fails &lt; 6 and &lt; 7 and reports ACHIEVEMENT_ID_3; levels 10 and up report none.
	/// </summary>
	private void checkAchievements() {		
		if (GameManager.currentLevel < 6) {
	  	reportAchievement("ACHIEVEMENT_ID_1");
		}
		else if (GameManager.currentLevel < 7) {
	  	reportAchievement("ACHIEVEMENT_ID_2");
		}
		else if (GameManager.currentLevel < 8) {
	  	reportAchievement("ACHIEVEMENT_ID_3");
		}
		else if (GameManager.currentLevel < 9) {
	  	reportAchievement("ACHIEVEMENT_ID_4");
		}
		else if (GameManager.currentLevel < 10) {
	  	reportAchievement("ACHIEVEMENT_ID_5");
		}
	}
	
	void reportAchievement(string id) {
	}
} // end: class FacebookScript
