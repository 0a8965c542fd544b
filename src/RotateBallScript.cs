/*
 * Spins the object about its z axis at velocity degrees per second, only while some camera sees
 * it.
 */
using UnityEngine;

public class RotateBallScript : MonoBehaviour {
	public float velocity;
	private bool isVisible;

	private void FixedUpdate() {
		if(isVisible) {
			transform.Rotate(new Vector3(0, 0, 1), velocity*Time.deltaTime);
		}
	}

	private void OnBecameVisible() {
		isVisible = true;
	}

	private void OnBecameInvisible() {
		isVisible = false;
	}
}
