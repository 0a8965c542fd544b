/*
 * Keeps one Facebook menu button in step with sign-in and game state. Awake records the button's
 * resting position and subscribes to two EventDispatcher events, and OnDestroy removes both
 * subscriptions again. Sign-in events for other platforms are ignored. For Facebook, the sign-in
 * button swaps its label, while leaderboard and achievement buttons are recolored. The button sits
 * at its resting position only in the Start and Win states and is moved to (-10, -10, -10) in
 * every other state.
 */
using UnityEngine;

public class FacebookButtonScript : MonoBehaviour {
	public FacebookButtonTypeEnum buttonType;

	public GUIText text;
	public GUITexture icon;
	
	private Vector3 startPosition;

	public enum FacebookButtonTypeEnum {SignInOut, Leaderboard,Achievements};
	
	void Awake () {
		startPosition					= transform.localPosition;
		
		EventDispatcher.SocialSignInEvent 			+= signInChanged;
		EventDispatcher.GameStateChangedEvent 	+= gameStateChanged;
	}
	
	void OnDestroy() {
		EventDispatcher.SocialSignInEvent 			-= signInChanged;
		EventDispatcher.GameStateChangedEvent 	-= gameStateChanged;
	}

	/// <summary>
	/// The platform string must match the tag the sender passes, such as FacebookScript's
	/// "FACEBOOK"; any other value leaves the button unchanged.
	/// </summary>
	private void signInChanged(string platform, bool signedIn) {
		if (platform != "FACEBOOK") {
			return;
		}

		if (signedIn == false) {
			if (buttonType == FacebookButtonTypeEnum.SignInOut) {
				text.text									= GameManager.GetText ("SignIn");
			}

			// When signed out, leaderboard and achievement buttons get equal-channel gray text and
			// icon colors; when signed in, both turn red (0.8, 0, 0).
			if (buttonType == FacebookButtonTypeEnum.Leaderboard || buttonType == FacebookButtonTypeEnum.Achievements) {
				text.color								= new Color(0.4117647f, 0.4117647f, 0.4117647f);
				icon.color								= new Color(0.28235295f, 0.28235295f, 0.28235295f);
			}
		}
		else {
			if (buttonType == FacebookButtonTypeEnum.Leaderboard || buttonType == FacebookButtonTypeEnum.Achievements) {
				text.color								= new Color(0.8f, 0, 0);
				icon.color								= new Color(0.8f, 0, 0);
			}
			else {
				text.text									= GameManager.GetText ("SignOut");
			}
		}
	}

	private void gameStateChanged(GameManager.GameState newGameState) {
    if (newGameState == GameManager.GameState.Win ||
    	newGameState == GameManager.GameState.Start) {
	    	transform.localPosition 				= startPosition;
		}
		else {
	    	transform.localPosition 				= new Vector3(-10, -10, -10);
		}
	}

	/// <summary>
	/// For the sign-in button, the next Facebook sign-in event replaces this label with SignIn or
	/// SignOut.
	/// </summary>
	public void startSignin() {
		text.text									= GameManager.GetText ("SigningIn");
	}
} // end: class FacebookButtonScript
