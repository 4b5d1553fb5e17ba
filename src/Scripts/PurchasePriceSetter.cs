/*
 * Shows the price of Product in this object's Text. It starts with the loading text and refreshes
 * when the store finishes initializing, when the object is enabled and when the product changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quest1.GUI;


public class PurchasePriceSetter : MonoBehaviour {
	public string Product;

	void Awake () {
        var obj = GameObject.Find("/UnityIAP");
        var manager = obj.GetComponent<PurchaseManager>();
        // This covers the case where the store is not ready yet, since SetPrice will run again
        // once initialization succeeds.
        manager.Initialized += SetPrice;

        GetComponent<Text>().text = LabelLocalization.GetPriceLoadingText();
	}

	void OnEnable () {
		SetPrice ();
	}

	public void SetProduct ( string product ) {
		Product = product;
		SetPrice();
	}

	/// <summary>
	/// A product with a receipt shows "---". For "no_ads", the label becomes the store price, "?"
	/// when the store is not ready or the product is not found, or empty when no-ads is already
	/// bought. Other products keep the loading text.
	/// </summary>
	private void SetPrice () {
        string label = LabelLocalization.GetPriceLoadingText();

        try {
            if (PurchaseManager.HasProduct(Product)) {
                Debug.Log(string.Format("Purchasing get price: Already has '{0}'", Product));
                label = "---";
                // The finally block still runs on this return, so "---" is written to the label.
                return;
            }

            Debug.Log(string.Format("Purchasing get price: Try to get price '{0}'", Product));

            switch (Product) {
                case "no_ads":
                    label = PurchaseManager.GetPriceNonConsumable_noads(Product);
                    break;
                default:
                    break;
            }
        } catch (Exception e) {
            Debug.Log(string.Format("Purchasing get price: Exception. '{0}'", e.Message));
        } finally {
            Debug.Log(string.Format("Purchasing get price: Set price '{0}': {1}", Product, label));
            GetComponent<Text>().text = label;
        }
	}
}
