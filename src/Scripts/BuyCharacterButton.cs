/*
 * Finds the PurchaseManager on the root object "/UnityIAP" when it wakes. Click does nothing.
 */
using UnityEngine;


public class BuyCharacterButton : MonoBehaviour {
	public string Product;
	
	private PurchaseManager purchaseMan;

	void Awake () {
		GameObject obj = GameObject.Find("/UnityIAP");
		purchaseMan = obj.GetComponent<PurchaseManager>();
	}

	public void Click () {}
}
