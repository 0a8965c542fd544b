/*
 * Makes the player dash when it enters this trigger during the Play state; other states ignore it.
 */
using UnityEngine;

public class WallTriggerScript : MonoBehaviour {

	private PlayerScript playerScript;

	private void Awake() {
		playerScript = GameObject.Find("Game/Player").GetComponent<PlayerScript>();
	}

	private void OnTriggerEnter2D(Collider2D collider) {
		switch(collider.gameObject.tag) {
			case "Player":
				if(GameManager.currentGameState == GameManager.GameState.Play) {
					playerScript.dash();
				}
				break;
		}
	}
}
