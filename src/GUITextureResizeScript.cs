/*
 * Rescales this object's GUI texture inset once in Start. Both scales width against a 480-wide
 * reference and height against an 800-tall one, then recentres. Width scales both sides by
 * Screen.width / 400 without moving the inset, then shifts the vertical position of this object,
 * or its parent, relative to 0.5 by corrFactor. Height scales all four inset values by
 * Screen.height / 800.
 */
using UnityEngine;

public class GUITextureResizeScript : MonoBehaviour {

	public enum resizeModes{Both,Width,Height};	
	public resizeModes resizeMode = resizeModes.Both;
    
	public enum correctPositionModes {Reduce, Expand, None};
	public correctPositionModes correctPositionMode = correctPositionModes.Reduce;

	public bool correctParentPosition = false;
	
	// Use this for initialization
	void Start () {

		Rect posRect = guiTexture.pixelInset;

		switch(resizeMode) {
			case resizeModes.Both:
				posRect.width = (posRect.width / 480f) * Screen.width;
				posRect.height = (posRect.height / 800f) * Screen.height;
				posRect.x = -(posRect.width/2);
				posRect.y = -(posRect.height/2);
				break;
			case resizeModes.Width:
				posRect.width = (posRect.width / 400f) * Screen.width;
				posRect.height = (posRect.height / 400f) * Screen.width;
				
				float corrFactor = 0;
				
				switch(correctPositionMode) {
					case correctPositionModes.None:
						corrFactor = 1;
						break;
					case correctPositionModes.Reduce:
						// On a 480×1000 screen the reference height is 800, so corrFactor = 1 -
						// 200/1000 = 0.8 and a y of 0.9 becomes 0.4 × 0.8 + 0.5 = 0.82.
						corrFactor = 1 - ((Screen.height - (Screen.width / 480f) * 800f) / Screen.height);
						break;
					case correctPositionModes.Expand:
						corrFactor = 1 + ((Screen.height - (Screen.width / 480f) * 800f) / Screen.height);
						corrFactor = 1;
						break;
				}
			
				if(correctParentPosition) {
					// Requires the object to have a parent.
					Vector3 vector = gameObject.transform.parent.localPosition;
					vector.y -= .5f;
					vector.y *= corrFactor;
					vector.y += .5f;
					gameObject.transform.parent.localPosition = vector;
				} else {
					Vector3 vector = gameObject.transform.localPosition;
					vector.y -= .5f;
					vector.y *= corrFactor;
					vector.y += .5f;
					gameObject.transform.localPosition = vector;
				}
				break;
			case resizeModes.Height:
				posRect.height = (posRect.height / 800f) * Screen.height;
				posRect.width = (posRect.width / 800f) * Screen.height;
				posRect.x = (posRect.x / 800f) * Screen.height;
				posRect.y = (posRect.y / 800f) * Screen.height;
				break;
		}
		
		guiTexture.pixelInset = posRect;
	
	}
}
