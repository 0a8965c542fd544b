/*
 * A helmet pickup: on player contact it adds one to helmetCount and broadcasts the change. It then
 * shrinks its parent by 0.8 each fixed step, down to about 0.11 of full size after ten steps,
 * until the original scale comes back three seconds later.
 */
using UnityEngine;

public class HelmetTriggerScript : MonoBehaviour {

	private bool isAnimating;
	private Vector3 orgScale;

	private SoundFXScript soundFXScript;

	private void Awake() {
		orgScale = transform.parent.transform.localScale;

		soundFXScript = GameObject.Find("Sound/FX").GetComponent<SoundFXScript>();
	}

	private void FixedUpdate() {
		if(isAnimating) {
			transform.parent.transform.localScale *= 0.8f;
		}
	}

	private void OnTriggerEnter2D(Collider2D collider) {
		// Ignoring contacts while shrinking keeps one pickup from being counted twice within those
		// three seconds.
		if(isAnimating) {
			return;
		}

		switch(collider.gameObject.tag) {
			case "Player":
				soundFXScript.playSound("pickup");
				isAnimating = true;

				GameManager.helmetCount ++;

				EventDispatcher.HelmetsUpdated();

				Invoke("restoreHelmet", 3);

				break;
		}
	}

	private void restoreHelmet() {
		isAnimating = false;

		transform.parent.transform.localScale = orgScale;
	}
}
