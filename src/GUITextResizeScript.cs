/*
 * In Awake, replaces the text with GameManager.GetText(TextID) when an ID is set, then scales the
 * font size, truncated to an int, and the pixel offset by Screen.height / 800.
 */
using UnityEngine;

public class GUITextResizeScript : MonoBehaviour {

	public string TextID = string.Empty;
	
	void Awake () {
        if(TextID != string.Empty) {
            guiText.text = GameManager.GetText(TextID);
        }
		
		guiText.fontSize = (int)((guiText.fontSize / 800f) * Screen.height);

		Vector2 pixelOffset = guiText.pixelOffset;
		pixelOffset.x = (pixelOffset.x / 800f) * Screen.height;
		pixelOffset.y = (pixelOffset.y / 800f) * Screen.height;
		guiText.pixelOffset = pixelOffset;
	}
}
