/*
 * Forwards a button click to the assigned PurchaseManager to restore purchases.
 */
using UnityEngine;

public class RestorePurchase : MonoBehaviour {

    public PurchaseManager IAP;

    public void Click()
    {
        IAP.RestorePurchases();
    }
}
