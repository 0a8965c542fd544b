using UnityEngine;
using Billing;

/// <summary>
/// Buys or restores the upgrade through the store. A paid upgrade unlocks the game.
/// </summary>
public class IAPScript : MonoBehaviour {

	private string productId = "upgrade";

	void Awake() {
		// An upgrade bought before unlocks the game without a dialog.
		if(Store.IsOwned(productId)) {
			EventDispatcher.GameUnlocked(true);
		}
	}

	public void doPurchase() {
		EventDispatcher.ModalWait(true);
		Store.Purchase(productId, storeAnswered);
	}

	public void restorePurchase() {
		EventDispatcher.ModalWait(true);
		Store.Restore(productId, storeAnswered);
	}

	private void storeAnswered(bool isPaid) {
		EventDispatcher.ModalWait(false);

		PopupScript popupScript = GameObject.Find("GUI").GetComponent<PopupScript>();
		if(isPaid) {
			EventDispatcher.GameUnlocked(true);
			popupScript.openModalPopup("UpgradeDoneDialog");
		} else {
			popupScript.openModalPopup("UpgradeErrorDialog");
		}
	}
}
