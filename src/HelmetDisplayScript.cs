/*
 * Displays the helmet count. When the count is zero the display moves off to the left; otherwise
 * it shows the number. The icon, parked off-screen in Awake, appears one second after the game
 * enters Start. Both handlers are removed in OnDestroy.
 */
using UnityEngine;

public class HelmetDisplayScript : MonoBehaviour {

	public GUIText helmetCountText;
	public GameObject helmetIcon;
	
	void Awake() {
		helmetIcon.transform.localPosition = new Vector3(-10f,-10f,0);
		EventDispatcher.HelmetsUpdatedEvent += helmetsUpdated;
		EventDispatcher.GameStateChangedEvent += gameStateChanged;
		
	}

	void OnDestroy() {
		EventDispatcher.HelmetsUpdatedEvent -= helmetsUpdated;
		EventDispatcher.GameStateChangedEvent -= gameStateChanged;
	}
	
	private void gameStateChanged(GameManager.GameState newGameState) {
		if(newGameState == GameManager.GameState.Start) {
			Invoke("showIcon",1);
		}
	}

	private void helmetsUpdated() {
		if(GameManager.helmetCount == 0) {
			transform.localPosition = new Vector3(-10f, 0, 0);
		} else {
			helmetCountText.text = GameManager.helmetCount.ToString();
			transform.localPosition = Vector3.zero;
		}
	}

	private void showIcon() {
		helmetIcon.transform.localPosition = Vector3.zero;
	}
}
