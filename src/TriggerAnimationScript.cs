/*
 * Starts moving its parent by moveSpeed every fixed step once the player touches an object named
 * Star, and stops it when the Start state is broadcast.
 */
using UnityEngine;

public class TriggerAnimationScript : MonoBehaviour {
	private bool isMoving;

	public Vector2 moveSpeed;
	private Vector3 moveVector;

	private Vector3 initPosition;

	private void Awake() {
		// Copied once here, so later changes to moveSpeed have no effect.
		moveVector = new Vector3(moveSpeed.x, moveSpeed.y, 0);

		EventDispatcher.GameStateChangedEvent += new GameStateEventHandler(gameStateChanged);

		initPosition = transform.localPosition;
	}

	private void OnDestroy() {
		EventDispatcher.GameStateChangedEvent -= new GameStateEventHandler(gameStateChanged);
	}

	private void FixedUpdate() {
		if(isMoving) {
			transform.parent.transform.Translate(moveVector);
		}
	}

	private void OnTriggerEnter2D(Collider2D collider) {
		switch(collider.gameObject.tag) {
			case "Player":
				switch(gameObject.name) {
					case "Star":
						isMoving = true;
						break;
				}
				break;
		}
	}

	private void gameStateChanged(GameManager.GameState newGameState) {
		// Restores this object's own local position and clears the parent rigidbody's velocity and
		// spin, so the next run starts at rest.
		if(newGameState == GameManager.GameState.Start) {
			isMoving = false;
			transform.localPosition = initPosition;
			transform.parent.gameObject.rigidbody2D.velocity = Vector2.zero;
			transform.parent.gameObject.rigidbody2D.angularVelocity = 0;
		}
	}
}
