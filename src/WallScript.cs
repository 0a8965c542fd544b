/*
 * A breakable wall with separate upper and lower sprites. breakWall disables the collider, shows
 * broken sprites and moves both halves to their broken heights. Three seconds later restoreWall
 * brings back the whole sprite, the collider and the heights, and a wall linked through
 * otherWallObject breaks its partner too.
 */
using UnityEngine;

public class WallScript : MonoBehaviour {

	public Sprite wallSprite;
	public Sprite wallBrokenUpperSprite;
	public Sprite wallBrokenLowerSprite;

	public SpriteRenderer spriteRendererUpper;
	public SpriteRenderer spriteRendererLower;

	private BoxCollider2D collider;

	public float yPosUpper;
	public float yPosUpperBroken;
	private Vector3 posUpper;

	public float yPosLower;
	public float yPosLowerBroken;
	private Vector3 posLower;

	public GameObject otherWallObject;

	public bool breakOnStart;

	private void Awake() {
		collider = gameObject.GetComponent<BoxCollider2D>();

		posLower = spriteRendererLower.gameObject.transform.localPosition;
		// The x and z of both halves are kept from here; only y changes later.
		posUpper = spriteRendererUpper.gameObject.transform.localPosition;
	}

	private void Start() {
		if(breakOnStart) {
			breakWall(false);
		}
	}

	public void breakWall(bool isOtherWall) {
		collider.enabled = false;

		if(otherWallObject == null) {
			spriteRendererUpper.sprite = wallBrokenUpperSprite;
			spriteRendererLower.sprite = wallBrokenLowerSprite;
		} else {
			// In a linked pair, the wall whose parent name ends in B keeps only the broken upper
			// half and the other keeps only the broken lower half.
			if(gameObject.transform.parent.gameObject.name.EndsWith("B")) {
				spriteRendererUpper.sprite = wallBrokenUpperSprite;
				spriteRendererLower.sprite = null;
			} else {
				spriteRendererUpper.sprite = null;
				spriteRendererLower.sprite = wallBrokenLowerSprite;
			}

			// The partner is called with true, so the chain stops after one hop.
			if(!isOtherWall) {
				otherWallObject.GetComponentInChildren<WallScript>().breakWall(true);
			}
		}

		posLower.y = yPosLowerBroken;
		spriteRendererLower.gameObject.transform.localPosition = posLower;
		posUpper.y = yPosUpperBroken;
		spriteRendererUpper.gameObject.transform.localPosition = posUpper;

		Invoke("restoreWall", 3);
	}

	private void restoreWall() {
		collider.enabled = true;

		spriteRendererUpper.sprite = wallSprite;
		spriteRendererLower.sprite = wallSprite;

		posLower.y = yPosLower;
		spriteRendererLower.gameObject.transform.localPosition = posLower;
		posUpper.y = yPosUpper;
		spriteRendererUpper.gameObject.transform.localPosition = posUpper;
	}
}
