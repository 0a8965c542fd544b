/*
 * Drives the goal's Animator: state 0 at load and whenever play starts, and state 1 once the
 * player reaches the goal, which also switches the GUI and broadcasts Win.
 */
using UnityEngine;

public class GoalScript : MonoBehaviour {

	private Animator animator;
	private int animState = Animator.StringToHash("AnimationState");

	// Init
	private void Awake() {
		animator = gameObject.GetComponent<Animator>();
		animator.SetInteger(animState, 0);

		EventDispatcher.GameStateChangedEvent += new GameStateEventHandler(gameStateChanged);
	}

	private void OnDestroy() {
		EventDispatcher.GameStateChangedEvent -= new GameStateEventHandler(gameStateChanged);
	}

	private void gameStateChanged(GameManager.GameState newGameState) {
		if(newGameState == GameManager.GameState.Play) {
			animator.SetInteger(animState, 0);
		}
	}

	private void OnTriggerEnter2D(Collider2D collider) {
		switch(collider.gameObject.tag) {
			case "Player":
				GameObject.Find("GUI").GetComponent<GUIElementsScript>().changeState(true);
				// The GUI change runs before Win is raised, and currentGameState becomes Win only
				// after every Win handler has run.
				EventDispatcher.GameStateChange(GameManager.GameState.Win);

				discoballOn();
				System.GC.Collect();
				break;
		}
	}

	private void discoballOn() {
		animator.SetInteger(animState, 1);
	}
}
