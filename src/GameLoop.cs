/*
 * Declares the event delegate types and a static dispatcher that relays game events to subscribed
 * scene objects, writing game and popup state changes into GameManager. It also holds the scene
 * bootstrap that starts a session: GameLoop.Start loads the sound preference and announces it,
 * recomputes the helmet count, then broadcasts the Start state that other scripts, such as the
 * level builder, react to.
 */
using UnityEngine;

public delegate void GameStateEventHandler(GameManager.GameState newGameState);
public delegate void PopupStateEventHandler(GameManager.PopupState newPopupState);
public delegate void HelmetsUpdatedEventHandler();
public delegate void ElectrocuteEventHandler();
public delegate void SocialSignInEventHandler(string platform, bool signedIn);
public delegate void SoundOnOffEventHandler();
public delegate void AdmobInterstitialEventHandler(GameManager.AdmobState newState);
public delegate void AdmobBannerEventHandler(GameManager.AdmobState newState);
public delegate void ModalWaitEventHandler(bool isOn);
public delegate void GameUnlockedEventHandler(bool isUnlocked);

/// <summary>
/// Events without a null check here throw if nothing is subscribed when raised; the scene always
/// subscribes to those.
/// </summary>
public static class EventDispatcher {
	public static event GameStateEventHandler GameStateChangedEvent;
	public static event PopupStateEventHandler PopupStateChangedEvent;
	public static event HelmetsUpdatedEventHandler HelmetsUpdatedEvent;
	public static event ElectrocuteEventHandler ElectrocuteEvent;
	public static event SocialSignInEventHandler SocialSignInEvent;
	public static event SoundOnOffEventHandler SoundOnOffEvent;
	public static event AdmobInterstitialEventHandler AdmobInterstitialEvent;
	public static event AdmobBannerEventHandler AdmobBannerEvent;
	public static event ModalWaitEventHandler ModalWaitEvent;
	public static event GameUnlockedEventHandler GameUnlockedEvent;

	/// <summary>
	/// Subscribers run before currentGameState is written, so inside a handler
	/// GameManager.currentGameState still holds the previous state and the new one arrives only as
	/// the argument.
	/// </summary>
	public static void GameStateChange(GameManager.GameState newGameState) {
		GameStateChangedEvent(newGameState);

		GameManager.currentGameState = newGameState;
	}

	public static void PopupStateChange(GameManager.PopupState newPopupState) {
		if(PopupStateChangedEvent != null && PopupStateChangedEvent.GetInvocationList().Length > 0) {
			PopupStateChangedEvent(newPopupState);
		}

		// The popup state is recorded even when nobody is subscribed.
		GameManager.currentPopupState = newPopupState;
	}

	public static void HelmetsUpdated() {
		HelmetsUpdatedEvent();
	}

	public static void Electrocute() {
		ElectrocuteEvent();
	}

	public static void SocialSignIn(string platform, bool signedIn) {
		if(SocialSignInEvent != null && SocialSignInEvent.GetInvocationList().Length > 0) {
			// Handlers get the platform name upper-cased, so "abc" arrives as "ABC"; platform must
			// not be null while anyone is subscribed.
			SocialSignInEvent(platform.ToUpper(), signedIn);
		}
	}

	public static void SoundOnOff() {
		SoundOnOffEvent();
	}

	public static void AdmobInterstitialStateChanged(GameManager.AdmobState newState) {
		if(AdmobInterstitialEvent != null && AdmobInterstitialEvent.GetInvocationList().Length > 0) {
			AdmobInterstitialEvent(newState);
		}
	}

	public static void AdmobBannerStateChanged(GameManager.AdmobState newState) {
		if(AdmobBannerEvent != null && AdmobBannerEvent.GetInvocationList().Length > 0) {
			AdmobBannerEvent(newState);
		}
	}

	public static void ModalWait(bool isOn) {
		ModalWaitEvent(isOn);
	}

	public static void GameUnlocked(bool isUnlocked) {
		// The flag is stored before listeners run; unlocking also sets helmetsBought to 1, while
		// passing false leaves helmetsBought as it was.
		GameManager.isGameUnlocked = isUnlocked;

		if(isUnlocked) {
			GameManager.helmetsBought = 1;
		}

		if(GameUnlockedEvent != null && GameUnlockedEvent.GetInvocationList().Length > 0) {
			GameUnlockedEvent(isUnlocked);
		}
	}
}

public class GameLoop : MonoBehaviour {

	public GameObject levelObject;

	void Awake() {
	}

	void Start () {
		// A missing Sound key counts as on (default 1), and the flag is set before SoundOnOff
		// fires so listeners read the loaded value.
		if(PlayerPrefs.GetInt("Sound", 1) == 1) {
			GameManager.soundIsOn = true;
		} else {
			GameManager.soundIsOn = false;
		}
		EventDispatcher.SoundOnOff();

		GameManager.resetHelmets();

		// Start is broadcast last, after sound and helmets are in place, so Start handlers already
		// see the fresh helmet count.
		EventDispatcher.GameStateChange(GameManager.GameState.Start);
	}
}
