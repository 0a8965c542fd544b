/*
 * Keeps one social button in step with sign-in events for the platform named in socialPlatform and
 * with the game state. A sign-in/out button swaps its label between sign-in and sign-out text.
 * Leaderboard and achievement buttons turn grey when signed out and red when signed in. The button
 * stays at its Awake position only in the Win and Start states and is moved away in every other
 * state.
 */
using UnityEngine;

public class SocialButtonScript : MonoBehaviour {
	
	public string socialPlatform;
	public SocialButtonTypeEnum buttonType;
	
	public GUIText text;
	public GUITexture icon;
	
	/// <summary>
	/// Captured in Awake so gameStateChanged can put the button back after moving it away.
	/// </summary>
	private Vector3 startPosition;
	
	public enum SocialButtonTypeEnum
	{
		SignInOut,
		Leaderboard,
		Achievements
	}
	
	void Awake()
	{
		startPosition = transform.localPosition;
		EventDispatcher.SocialSignInEvent += new SocialSignInEventHandler(signInChanged);
		EventDispatcher.GameStateChangedEvent += new GameStateEventHandler(gameStateChanged);
	}
	
	void OnDestroy()
	{
		EventDispatcher.SocialSignInEvent -= new SocialSignInEventHandler(signInChanged);
		EventDispatcher.GameStateChangedEvent -= new GameStateEventHandler(gameStateChanged);
	}
	
	private void signInChanged(string platform, bool signedIn)
	{
		// Events for other platforms are ignored, so buttons for several platforms can listen to
		// the same event.
		if(platform != socialPlatform)
			return;
		
		if(signedIn == false)
		{
			if(buttonType == SocialButtonTypeEnum.SignInOut)
			{
				text.text = GameManager.GetText("SignIn");
			}
			if(buttonType == SocialButtonTypeEnum.Leaderboard || buttonType == SocialButtonTypeEnum.Achievements)
			{
				text.color = new Color(105f/255f,105f/255f,105f/255f);
				icon.color = new Color(72f/255f,72f/255f,72f/255f);
			}
		}
		else
		{
			if(buttonType == SocialButtonTypeEnum.Leaderboard || buttonType == SocialButtonTypeEnum.Achievements)
			{
				text.color = new Color(204f/255f,0,0);
				icon.color = new Color(204f/255f,0,0);
			}
			else
			{
				text.text = GameManager.GetText("SignOut");   
			}
		}
	}
	
	private void gameStateChanged(GameManager.GameState newGameState)
	{
		if(newGameState == GameManager.GameState.Win || newGameState == GameManager.GameState.Start)
		{
	   		transform.localPosition = startPosition;
		}
		else
		{
			transform.localPosition = new Vector3(-10,-10,-10);
		}
	}
	
	public void startSignin()
	{   
		text.text = GameManager.GetText("SigningIn");
	}
	
}
