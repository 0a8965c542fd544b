/*
 * Builds a nine-piece button frame from four corners, four edges and a centre fill. resize lays
 * the pieces out around the object's origin from size and borderWidth and tints them all with
 * color. ExecuteInEditMode lets the layout update outside play. In play mode the values are first
 * scaled from an 800-pixel-tall reference to the screen height. An optional buttonTexture is
 * stretched to the full size and given this object's name, which GUIButtonScript uses to choose
 * its action.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIResizableButtonScript : MonoBehaviour {
	
	public GUITexture topRight;
	public GUITexture topLeft;
	public GUITexture top;
	public GUITexture left;
	public GUITexture right;
	public GUITexture fill;
	public GUITexture bottomRight;
	public GUITexture bottomLeft;
	public GUITexture bottom;
	
	public GameObject buttonTexture;
	
	public Vector2 size = new Vector2(100, 30);
	public float borderWidth = 1f;
	
	public Color color = new Color(0.5f,0.5f,0.5f,1);
	
	/// <summary>
	/// When true, Awake does no layout and resize has to be called explicitly.
	/// </summary>
	public bool dontResizeOnAwake = false;
	
	void Awake() {
		if(!dontResizeOnAwake) {
			resize();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void resize() {

		// Corners and edges are 16 × borderWidth pixels thick.
		float cornerBoundarySize = 16f;
		
		if(Application.isPlaying) {
			// This overwrites size and borderWidth, so each further call while playing scales them
			// again. On a 1600-pixel screen, 200×80 with border 1 becomes 400×160 with border 2
			// and 32-pixel corners.
			size.x = (size.x / 800f) * Screen.height;
			size.y = (size.y / 800f) * Screen.height;
			borderWidth = (borderWidth / 800f) * Screen.height;
			
			// The floor keeps pieces at least 6.4 pixels thick on small screens.
			if(borderWidth < .4f) {
				borderWidth = .4f;
			}
		}
		
		if(buttonTexture != null) {
			Rect buttonPosition = buttonTexture.guiTexture.pixelInset;
			buttonPosition.width = size.x;
			buttonPosition.height = size.y;
			buttonPosition.x = -(buttonPosition.width/2);
			buttonPosition.y = -(buttonPosition.height/2);
			
			buttonTexture.guiTexture.pixelInset = buttonPosition;
			
			buttonTexture.name = gameObject.name;
		}
		
		Rect centerPosition = fill.pixelInset;
		
		// The fill is centred and shrinks by one border thickness on each side. In the example
		// above it is 336×96 at (-168, -48), so the top-left corner sits at (-200, 48).
		centerPosition.width = size.x - (cornerBoundarySize * borderWidth * 2);
		centerPosition.height = size.y - (cornerBoundarySize * borderWidth * 2);
		centerPosition.x = -(centerPosition.width/2);
		centerPosition.y = -(centerPosition.height/2);
		fill.pixelInset = centerPosition;
		
		// tempPosition is reused for every piece, and each piece sets all four fields, so no value
		// carries over from the previous one.
		Rect tempPosition = topLeft.pixelInset;
		
		tempPosition.width = cornerBoundarySize * borderWidth;
		tempPosition.height = cornerBoundarySize * borderWidth;
		tempPosition.x = (centerPosition.x - tempPosition.width);
		tempPosition.y = (centerPosition.y + centerPosition.height);
		topLeft.pixelInset = tempPosition;
		
		tempPosition.width = centerPosition.width;
		tempPosition.height = cornerBoundarySize * borderWidth;
		tempPosition.x = centerPosition.x;
		tempPosition.y = centerPosition.y + centerPosition.height;
		top.pixelInset = tempPosition;
	
		tempPosition.width = cornerBoundarySize * borderWidth;
		tempPosition.height = cornerBoundarySize * borderWidth;
		tempPosition.x = centerPosition.x + centerPosition.width;
		tempPosition.y = centerPosition.y + centerPosition.height;
		topRight.pixelInset = tempPosition;
	
		tempPosition.width = cornerBoundarySize * borderWidth;
		tempPosition.height = centerPosition.height;
		tempPosition.x = (centerPosition.x - tempPosition.width);
		// Side edges are centred vertically; because their height equals the fill's, this matches
		// centerPosition.y.
		tempPosition.y = -(tempPosition.height/2);
		left.pixelInset = tempPosition;
	
		tempPosition.width = cornerBoundarySize * borderWidth;
		tempPosition.height = centerPosition.height;
		tempPosition.x = centerPosition.x + centerPosition.width;
		tempPosition.y = -(tempPosition.height/2);
		right.pixelInset = tempPosition;
	
		tempPosition.width = cornerBoundarySize * borderWidth;
		tempPosition.height = cornerBoundarySize * borderWidth;
		tempPosition.x = (centerPosition.x - tempPosition.width);
		tempPosition.y = (centerPosition.y - tempPosition.height);
		bottomLeft.pixelInset = tempPosition;
		
		tempPosition.width = centerPosition.width;
		tempPosition.height = cornerBoundarySize * borderWidth;
		tempPosition.x = centerPosition.x;
		tempPosition.y = (centerPosition.y - tempPosition.height);
		bottom.pixelInset = tempPosition;
		
		tempPosition.width = cornerBoundarySize * borderWidth;
		tempPosition.height = cornerBoundarySize * borderWidth;
		tempPosition.x = centerPosition.x + centerPosition.width;
		tempPosition.y = (centerPosition.y - tempPosition.height);
		bottomRight.pixelInset = tempPosition;

		topRight.color = color;
		top.color = color;
		topLeft.color = color;
		left.color = color;
		fill.color = color;
		right.color = color;
		bottomLeft.color = color;
		bottom.color = color;
		bottomRight.color = color;
	}
}
