/*
 * Connects the game to Google Play Games by signing the player in and out, reporting a won level
 * as a leaderboard score, and unlocking achievements. Sign-in results reach popups and social
 * buttons through EventDispatcher.SocialSignIn. Start signs in silently when an earlier success
 * left the doGooglePlayAutoSignin preference at 1, and signOut resets that preference to 0. On a
 * Win with an authenticated user, the current level is reported, and achievements are checked only
 * after that report succeeds. The isAuthenticating flag, shared by signIn and its callback, keeps
 * a single authentication in flight at a time.
 */
using UnityEngine;
using GooglePlayGames;

public class GooglePlayGamesScript : MonoBehaviour {
	
	/// <summary>
	/// Set just before Authenticate starts and cleared at the end of its callback on both success
	/// and failure; while it is set, later signIn calls stop after the popup step.
	/// </summary>
	private bool isAuthenticating = false;
	
	public PopupScript popupScript;
	
	public GameObject signinButton;
	
	void Awake()
	{
		EventDispatcher.GameStateChangedEvent += new GameStateEventHandler(gameStateChanged);
	}
	
	void OnDestroy()
	{
		EventDispatcher.GameStateChangedEvent -= new GameStateEventHandler(gameStateChanged);
	}
	
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetInt("doGooglePlayAutoSignin",0) == 1)
		{
			signIn(false);
		}
	}
	
	private void gameStateChanged(GameManager.GameState newGameState)
	{
		if(newGameState == GameManager.GameState.Win)
		{
			if(PlayGamesPlatform.Instance.localUser.authenticated == true)
			{
				levelWon(GameManager.currentLevel);
			}
		}
	}
	
	#region External methods
	public void signIn(bool isGUI)
	{
		Debug.Log("Signing in");
		// Only a user-initiated call opens the sign-in dialog, and only on the start screen with
		// no popup open; the silent sign-in from Start passes false and shows nothing.
		if(isGUI == true && GameManager.currentPopupState == GameManager.PopupState.Closed && GameManager.currentGameState == GameManager.GameState.Start)
		{
			popupScript.openModalPopup("GooglePlaySigninDialog");
		}
		if(isAuthenticating == true)
		{
			return;
		}
		if(PlayGamesPlatform.Instance.IsAuthenticated() == false)
		{
			Debug.Log("GPG Authenticate.");
			isAuthenticating = true;
			signinButton.GetComponent<SocialButtonScript>().startSignin();
			PlayGamesPlatform.Instance.localUser.Authenticate( (bool success) =>
			{
				//handle success or failure
				if(success)
				{	
					Debug.Log("Authenticated");
					
					PlayerPrefs.SetInt("doGooglePlayAutoSignin",1);
					PlayerPrefs.Save();
					EventDispatcher.SocialSignIn("GOOGLEPLAY",true);
					
					// The dialog is swapped only if the player is still on the sign-in dialog at
					// the start screen when authentication finishes, so a closed or replaced popup
					// is left alone.
					if(popupScript.currentModalPopup == "GooglePlaySigninDialog" && GameManager.currentGameState == GameManager.GameState.Start)
					{
						popupScript.openModalPopup("GooglePlayDialog");
					}
				}
				else
				{
					if(isGUI == true)
					{
						popupScript.closeModalPopup("GooglePlaySigninDialog");
					}
					
					Debug.Log("Not authenticated");
					EventDispatcher.SocialSignIn("GOOGLEPLAY",false);
				}
				isAuthenticating = false;
			});
		}
		else
		{
			// Already signed in, so authentication is skipped and the signed-in dialog replaces
			// the sign-in dialog directly.
			if(popupScript.currentModalPopup == "GooglePlaySigninDialog" && GameManager.currentGameState == GameManager.GameState.Start)
			{
				popupScript.openModalPopup("GooglePlayDialog");
			}
		}
	}

	public void signOut()
	{
		PlayerPrefs.SetInt("doGooglePlayAutoSignin",0);
		PlayerPrefs.Save();
		
		PlayGamesPlatform.Instance.SignOut();
		EventDispatcher.SocialSignIn("GOOGLEPLAY",false);
		
		popupScript.closeModalPopup("GooglePlayDialog");
	}
	
	public void showLeaderboard()
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}

	public void showAchievements()
	{
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
	#endregion
	
	// Private methods
	#region Private methods
	private void levelWon(int score)
	{
		// The level number itself is sent as the score.
		PlayGamesPlatform.Instance.ReportScore(score,"YOUR_LEADERBOARD_ID", (bool success) =>
		{
			if (!success)
			{
				Debug.Log("Score report to Google Play failed.");
			}
			else
			{
				Debug.Log("Score report to Google Play succeeded.");
				checkAchievements();
			}
			PlayerPrefs.Save();
		});
	}

	private void checkAchievements()
	{
		// The thresholds add up rather than exclude one another: at level 30 both the first (over
		// 14) and the second (over 24) achievements are reported, each at 100 percent progress.
		if(GameManager.currentLevel > 14)
		{
			reportAchievement("YOUR_ACHIEVEMENT_ID_1");
		} 
		if(GameManager.currentLevel > 24)
		{
			reportAchievement("YOUR_ACHIEVEMENT_ID_2");
		}
		if(GameManager.currentLevel > 49)
		{
			reportAchievement("YOUR_ACHIEVEMENT_ID_3");
		}
		if(GameManager.currentLevel > 99)
		{
			reportAchievement("YOUR_ACHIEVEMENT_ID_4");
		}
		if(GameManager.currentLevel > 499)
		{
			reportAchievement("YOUR_ACHIEVEMENT_ID_5");
		}
	}

	private void reportAchievement(string id)
	{
		PlayGamesPlatform.Instance.ReportProgress(id,100,(bool success) => {
		});
	}
	
	#endregion
}
