/*
 * Turns the Animator on only while a camera can see this object's renderer.
 */
using UnityEngine;

public class AnimationCullingScript : MonoBehaviour {

	private void OnBecameVisible() {
		gameObject.GetComponent<Animator>().enabled = true;
	}

	private void OnBecameInvisible() {
		gameObject.GetComponent<Animator>().enabled = false;
	}
}
