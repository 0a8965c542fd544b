/*
 * Turns a Fire1 press into a player jump, but only in the Play state; every other state ignores
 * the press.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

	private	PlayerScript playerScript;

	private void Awake() {
		// The player is looked up once by its Player tag, so it must be in the scene when this
		// Awake runs.
		playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
	}

	private void Update () {
		if(Input.GetButtonDown("Fire1")) {
			inputDetected();
		}
	}

	private void inputDetected() {
		if(GameManager.currentGameState == GameManager.GameState.Die || GameManager.currentGameState == GameManager.GameState.Dying || GameManager.currentGameState == GameManager.GameState.Win) {
			return;
		} else {
			switch(GameManager.currentGameState) {
				case GameManager.GameState.Play:
					playerScript.jump();
					break;
			}
		}
	}
}
