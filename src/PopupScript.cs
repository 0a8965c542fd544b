/*
 * Manages the modal dialogs under GUI/Dialogs and the popup that follows a won level. Awake
 * registers and hides each dialog and parks the wait background and beach ball off-screen. On Win,
 * setPopup advances the level and picks currentType. The NextWin button then calls showPopup, and
 * startNextLevel undoes that popup and returns to Start. The open and close methods keep a single
 * current modal and report the popup state through EventDispatcher.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupScript : MonoBehaviour {
	
	public enum WinPopupTypeEnum{None,Ad,RateIt,Upgrade};
	public WinPopupTypeEnum currentType;

	public string currentModalPopup = string.Empty;
	
	/// <summary>
	/// Keyed by child name. Dictionary.Add throws on a duplicate name, and looking up a name that
	/// was never registered throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string,GameObject> dialogs = new Dictionary<string, GameObject>();
	
	public AdmobScript admobScript;
	
	public GameObject LevelWonDialog;
	public GameObject RateItDialog;
	public GameObject UpgradeDialog;
	
	public GameObject BeachBall;
	
	public GameObject Background;
	
	private Vector3 backgroundPosition;
	private Vector3 beachballPosition;
	
	private int debugCurrentDialog = -1;
	
	private bool wasRatingDialogShown = false;
	private bool wasUpgradeDialogShown = false;
	/// <summary>
	/// Starts at 0, so the first ad becomes possible 300 seconds after startup.
	/// </summary>
	private float lastAd;
	
	private bool facebookDisabled = false;
	
	void Awake() {
		EventDispatcher.GameStateChangedEvent += gameStateChanged;
		EventDispatcher.AdmobInterstitialEvent += interstitialAdStateChanged;
		EventDispatcher.ModalWaitEvent += modalWaitChanged;
		
		backgroundPosition = Background.transform.localPosition;
		beachballPosition = BeachBall.transform.localPosition;
		
		// Parking objects at -1000 hides them without deactivating them.
		Background.transform.localPosition = new Vector3(-1000f,-1000f,0);
		BeachBall.transform.localPosition = new Vector3(-1000f, -1000f, 0);
		
		GameObject dialogsObject = GameObject.Find("GUI/Dialogs");
		int length = dialogsObject.transform.childCount;
		for(int i=0;i < length;i++) {
			GameObject dialog = dialogsObject.transform.GetChild(i).gameObject;
			if(dialog.name.Contains("Dialog")) {
				dialogs.Add(dialog.name,dialog);
				dialog.transform.localPosition = Vector3.zero;
				dialog.SetActive(false);
			}
		}
		
	}
	
	void OnDestroy() {
		EventDispatcher.GameStateChangedEvent -= gameStateChanged;
		EventDispatcher.AdmobInterstitialEvent -= interstitialAdStateChanged;
		EventDispatcher.ModalWaitEvent -= modalWaitChanged;
	}
	
	void gameStateChanged(GameManager.GameState newGameState) {
		if(newGameState == GameManager.GameState.Win) {
			dialogs["LevelWonDialog"].SetActive(true);
			
			// After a Facebook failure the brag button is hidden once. The flag matters because
			// GameObject.Find cannot find it again once it is inactive.
			if(GameManager.facebookFailed && !facebookDisabled) {
				facebookDisabled = true;
				GameObject.Find("GUI/Dialogs/LevelWonDialog/FacebookBrag").SetActive(false);
			}
			
			setPopup();
		}
	}
	
	void modalWaitChanged(bool isOn) {
		if(isOn) {
			Background.transform.localPosition = backgroundPosition;
			BeachBall.transform.localPosition = beachballPosition;
		} else {
			Background.transform.localPosition = new Vector3(-1000f,-1000f,0);
			BeachBall.transform.localPosition = new Vector3(-1000f, -1000f, 0);
		}
	}
	
	public void setPopup() {
		// The next level is built as soon as the level is won, before the player leaves the win
		// dialog.
		GameManager.currentLevel++;

		LevelScript levelScript = GameObject.Find("Game/Level").GetComponent<LevelScript>();
		levelScript.createLevel(GameManager.currentLevel);
		
		bool showRatingDialog = false;
		// Rating is offered while "Rate" is unset or 1 (RateLater), and at most once per session,
		// because wasRatingDialogShown is not saved.
		if(PlayerPrefs.GetInt("Rate",0) < 2) {
			if(!wasRatingDialogShown) {
				showRatingDialog = true;
			} else {
				showRatingDialog = false;
			}
		} else {
			showRatingDialog = false;
		}
		
		bool showUpgradeDialog = false;
		if(PlayerPrefs.GetInt("Upgrade",0) < 2 && !wasUpgradeDialogShown) {
			showUpgradeDialog = true;
		}

		// Priority is: nothing below level 11, then rating, then upgrade on levels divisible by 5
		// for a locked game, nothing if unlocked, otherwise an ad if 300 s have passed and the
		// level is not 11. For example, a locked game on level 15 after rating was shown gets
		// Upgrade, and level 16 gets an ad.
		if(GameManager.currentLevel < 11) {
			currentType = WinPopupTypeEnum.None;		
		} else {
			if(showRatingDialog) {
				wasRatingDialogShown = true;
				currentType = WinPopupTypeEnum.RateIt;
			} 
			else if(showUpgradeDialog && GameManager.currentLevel % 5 == 0) {
				if(GameManager.isGameUnlocked) {
					currentType = WinPopupTypeEnum.None;
				} else {
					wasUpgradeDialogShown = true;
					currentType = WinPopupTypeEnum.Upgrade;
				}
			}
			else if(GameManager.isGameUnlocked) {
				currentType = WinPopupTypeEnum.None;
			}
			else {
				if(Time.realtimeSinceStartup - lastAd > 300 && GameManager.currentLevel != 11) {
					currentType = WinPopupTypeEnum.Ad;	
					lastAd = Time.realtimeSinceStartup;
				} else {
					currentType = WinPopupTypeEnum.None;
				}
			}
		}
	}
	
	public void showPopup() {
		dialogs["LevelWonDialog"].SetActive(false);
		
		// Shows the wait background; the beach ball appears only for an ad.
		Background.transform.localPosition = backgroundPosition;
		BeachBall.transform.localPosition = new Vector3(-1000f, -1000f, 0);
		
		switch(currentType) {
			case WinPopupTypeEnum.None:
				startNextLevel();
				break;
			case WinPopupTypeEnum.Ad:
				BeachBall.transform.localPosition = beachballPosition;
				// If the interstitial is not shown, play continues at once; otherwise the Closed
				// event in interstitialAdStateChanged calls startNextLevel.
				if(!admobScript.showInterstitial()) {
					startNextLevel();
				}
				break;
			case WinPopupTypeEnum.RateIt:
				openModalPopup("RateItDialog");
				break;
			case WinPopupTypeEnum.Upgrade:
				openModalPopup("UpgradeDialog");
				break;
		}
	}
	
	/// <summary>
	/// Undoes whatever showPopup displayed for currentType, then switches to Start, which
	/// HelmetDisplayScript reacts to by revealing its icon.
	/// </summary>
	public void startNextLevel() {
		
		Background.transform.localPosition = new Vector3(-1000f,-1000f,0);
		
		switch(currentType) {
			case WinPopupTypeEnum.None:
				break;
			case WinPopupTypeEnum.Ad:
				BeachBall.transform.localPosition = new Vector3(-1000f, -1000f, 0);
				break;
			case WinPopupTypeEnum.RateIt:
				closeModalPopup("RateItDialog");
				break;
			case WinPopupTypeEnum.Upgrade:
				closeModalPopup("UpgradeDialog");
				break;
		}
		
		EventDispatcher.GameStateChange(GameManager.GameState.Start);
	}
    
    void interstitialAdStateChanged(GameManager.AdmobState newState) {
        
        switch(newState) {
            case GameManager.AdmobState.Closed:
                startNextLevel();
                break;
        }
    }
	
	public void openModalPopup(string popupName) {

		// Modals cannot open during play.
		if(GameManager.currentGameState == GameManager.GameState.Play) {
			return;
		}
		
		// Replacing one modal with another hides the old one and sends no event; Open is reported
		// only when no modal was current.
		if(currentModalPopup != string.Empty) {
			dialogs[currentModalPopup].SetActive(false);
		} else {
			EventDispatcher.PopupStateChange(GameManager.PopupState.Open);
		}
		
		currentModalPopup = popupName;
		dialogs[popupName].SetActive(true);
		
		if(GameManager.currentGameState == GameManager.GameState.Start) {
			// The tap-to-start prompt is parked while a modal covers the Start screen and restored
			// by closeModalPopup.
			GameObject.Find("GUI/Tutorial/TapToStart").transform.localPosition = new Vector3(-1000,-1000,0);
		}

        
	}
	
	public void closeModalPopup(string popupName) {

		// Clears the current modal and always reports Closed, whichever name is passed.
		currentModalPopup = string.Empty;
		
		EventDispatcher.PopupStateChange(GameManager.PopupState.Closed);

		dialogs[popupName].SetActive(false);

		if(GameManager.currentGameState == GameManager.GameState.Start) {
			GameObject.Find("GUI/Tutorial/TapToStart").transform.localPosition = Vector3.zero;
		}
		
	}
	
}
