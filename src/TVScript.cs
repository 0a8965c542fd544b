/*
 * Sets the TV's Animator to state 1 when the electrocute event fires and back to state 0 whenever
 * the Play state begins; OnDestroy removes both subscriptions.
 */
using UnityEngine;

public class TVScript : MonoBehaviour {

	private Animator animator;
	private int tvAnimState = Animator.StringToHash("TVAnimationState");

	// Init
	private void Awake() {
		animator = gameObject.GetComponent<Animator>();

		EventDispatcher.GameStateChangedEvent += new GameStateEventHandler(gameStateChanged);
		EventDispatcher.ElectrocuteEvent += new ElectrocuteEventHandler(electrocute);
	}

	private void OnDestroy() {
		EventDispatcher.GameStateChangedEvent -= new GameStateEventHandler(gameStateChanged);
		EventDispatcher.ElectrocuteEvent -= new ElectrocuteEventHandler(electrocute);
	}

	private void electrocute() {
		animator.SetInteger(tvAnimState, 1);
	}

	private void gameStateChanged(GameManager.GameState newGameState) {
		if(newGameState == GameManager.GameState.Play) {
			animator.SetInteger(tvAnimState, 0);
		}
	}
}
