using UnityEngine;

public class AnimationCullingScript : MonoBehaviour {

	/// <summary>
	/// Animation plays only while a renderer of this object is seen by a camera.
	/// </summary>
	private void OnBecameVisible() {
		gameObject.GetComponent<Animator>().StartPlayback();
	}

	private void OnBecameInvisible() {
		gameObject.GetComponent<Animator>().StopPlayback();
	}
}
