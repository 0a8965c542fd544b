/*
 * Switches between a main track and a victory track as sound is toggled and as the game state
 * changes. Outside the splash state, turning sound on starts the main theme if it is silent, and
 * turning sound off stops both tracks. A Win pauses the main theme and plays the victory theme;
 * the next state other than Win stops the victory theme and plays the main theme again.
 */
using UnityEngine;

public class MusicScript : MonoBehaviour {
	
	public AudioSource mainTheme;
	public AudioSource victoryTheme;
	
	private enum Themes {Main, Victory}
	/// <summary>
	/// Becomes Victory only when a Win arrives while sound is on, which later tells
	/// gameStateChanged to stop the victory track.
	/// </summary>
	private Themes currentTheme;
	
	void Awake()
	{
		EventDispatcher.SoundOnOffEvent += new SoundOnOffEventHandler(stateChanged);
		EventDispatcher.GameStateChangedEvent += new GameStateEventHandler(gameStateChanged);
	}
	
	void OnDestroy()
	{
		EventDispatcher.SoundOnOffEvent -= new SoundOnOffEventHandler(stateChanged);
		EventDispatcher.GameStateChangedEvent -= new GameStateEventHandler(gameStateChanged);
	}
	
	private void stateChanged()
	{
		if(GameManager.currentGameState != GameManager.GameState.Splash)
		{
			if(GameManager.soundIsOn == true)
			{
				if(mainTheme.isPlaying == false)
				{
					mainTheme.Play();
				}
			}
			else
			{
				mainTheme.Stop();
				victoryTheme.Stop();
			}
		}
	}
	
	void gameStateChanged(GameManager.GameState newGameState)
	{
		if(GameManager.soundIsOn == true)
		{
			if(newGameState == GameManager.GameState.Win)
			{
				currentTheme = Themes.Victory;
				mainTheme.Pause();
				victoryTheme.Play();
			}
			else
			{
				if(currentTheme == Themes.Victory)
				{
					victoryTheme.Stop();
					mainTheme.Play();
					currentTheme = Themes.Main;
				}
				else if(mainTheme.isPlaying == false)
				{
					mainTheme.Play();
				}
			}
		}
	}
}
