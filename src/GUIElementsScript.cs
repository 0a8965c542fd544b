/*
 * Shows or hides all assigned GUI groups together, skipping unassigned ones. The tutorial stays
 * visible regardless while the current level is below 4.
 */
using UnityEngine;

public class GUIElementsScript : MonoBehaviour {
	
	public GameObject goStart;
	public GameObject goTutorial;
	public GameObject goSocial;
	public GameObject goUpgrade;
	public GameObject goDialogs;
	
	public void changeState(bool enableGUI) {
		
		if(goStart != null) {
			goStart.SetActive(enableGUI);
		}
		if(goSocial != null) {
			goSocial.SetActive(enableGUI);
		}
		if(goDialogs != null) {
			goDialogs.SetActive(enableGUI);
		}
		if(goUpgrade != null) {
			goUpgrade.SetActive(enableGUI);
		}
		
		if(goTutorial != null) {
			if(GameManager.currentLevel < 4) {
				goTutorial.SetActive(true);
			} else {
				goTutorial.SetActive(enableGUI);
			}
		}
	}
	
}
