/*
 * A no-ads purchase button that hides itself once the "NoAds" flag is 1. It checks the flag in
 * Awake and again after every purchase event, and Click starts the no-ads purchase.
 */
using UnityEngine;


public class BuyNoAdsButton : MonoBehaviour {
	private PurchaseManager purchaseMan;

	/// <summary>
	/// This only hides the button and never shows it again.
	/// </summary>
	private void UpdateState () {
		int value = PlayerPrefs.HasKey("NoAds") ? PlayerPrefs.GetInt("NoAds") : 0;
		if (value == 1) {
			gameObject.SetActive(false);
			return;
		}
	}

	void Awake () {
		UpdateState();

		GameObject obj = GameObject.Find("/UnityIAP");
		purchaseMan = obj.GetComponent<PurchaseManager>();
	}

	void Start () {
		Debug.Log("BuyNoAdsButton + PurchaseEvent");
		// The handler is removed in OnDestroy, so the static event keeps no reference to a
		// destroyed button.
		CommonEvents.PurchaseEvent += OnPurchase;
	}

	void OnDestroy () {
		Debug.Log("BuyNoAdsButton - PurchaseEvent");
		CommonEvents.PurchaseEvent -= OnPurchase;
	}

	private void OnPurchase ( string id ) {
		UpdateState();
	}

	public void Click () {
		if (purchaseMan != null) {
			purchaseMan.BuyNoAds();
		}
	}
}
