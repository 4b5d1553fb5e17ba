using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Quest1.GUI;


/// <summary>
/// Sets up Unity IAP for one non-consumable no-ads product and saves its ownership in PlayerPrefs.
/// The store references are static, so they outlive this object and scene loads, and a second
/// instance skips setup once they are set.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener {

    /// <summary>
    /// This is the general product id the game uses. InitializePurchasing maps it to the
    /// store-specific ids.
    /// </summary>
    public const string kProductIDNonConsumable_noads  = "no_ads";

	// Apple App Store-specific product identifier for the non-consumable product.
	private static string kProductNameAppleNonConsumable_noads    = "unrealfootball.no_ads";

	// Google Play Store-specific product identifier for the non-consumable product.
	private static string kProductNameGooglePlayNonConsumable_noads    = "no_ads";

    /// <summary>
    /// When set, each processed purchase loads SelectCharacterScene.
    /// </summary>
    internal static bool IsCharacterScene;
	private static IStoreController m_StoreController;           // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider;  // The store-specific Purchasing subsystems.

	public static bool HasNewJumpPurchase = false;

	public event Action PurchaseProcesEnded;

	void Start () {
		if (m_StoreController == null) {
			Debug.Log("InitializePurchasing: Start");
			InitializePurchasing();
			Debug.Log("InitializePurchasing: PASS");
		}
	}
	
	//
	// --- IAP
	//
	public void InitializePurchasing() {
		// If we have already connected to Purchasing ...
		if (IsInitialized()) {
            // ... we are done here.
            return;
        }
     
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
     
        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kProductIDNonConsumable_noads, ProductType.NonConsumable, 
			               new IDs() {
				{kProductNameAppleNonConsumable_noads, AppleAppStore.Name},
				{kProductNameGooglePlayNonConsumable_noads, GooglePlay.Name},
			});

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.

        UnityPurchasing.Initialize(this, builder);
	}

	//
    // --- IStoreListener
    //

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // Store purchases go through the same path as grants made without a transaction. byVideo
        // is false here, so the purchase is logged to analytics.
        return ProcessPurchaseInternal(args.purchasedProduct.definition.id, false);
    }

    /// <summary>
    /// Can be called directly with byVideo true to grant a product with no store transaction. In
    /// that case no analytics event is sent.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchaseInternal ( string productId, bool byVideo ) {

        if (!byVideo) {
		    Analitics.Provider.LogEvent("События Purchase Manager", "ProcessPurchase", productId, 0);
        }

		// The id comparison is ordinal and case-sensitive. Any other id is still broadcast and
		// reported as Complete.
		if (String.Equals(productId, kProductIDNonConsumable_noads, StringComparison.Ordinal))
		{
			PlayerPrefs.SetInt("NoAds", 1);
			PlayerPrefs.Save();

			Debug.Log("Buy NoAds");
		}

		if ( HasNewJumpPurchase ) {
			Debug.Log("-----------------HasNewJumpPurchase");
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
		// and when that save is delayed.

		Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", productId));

        if (IsCharacterScene) {
            Application.LoadLevel("SelectCharacterScene");
        }

        // Listeners get the purchase event after the level load has been requested.
        CommonEvents.OnPurchase(productId);

		// The NoAds flag is already saved by this point, so marking the purchase complete does not
		// lose it if the app closes.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// A missing key reads as 0, so no-ads counts only when it is stored as exactly 1.
	/// </summary>
	public static bool IsNoAds() {
		var value = PlayerPrefs.HasKey("NoAds") ? PlayerPrefs.GetInt("NoAds") : 0;
		return value == 1;
	}

	public static bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Uses the store receipt, not PlayerPrefs. Returns false before initialization or for an id
    /// the store doesn't know.
    /// </summary>
    public static bool HasProduct(string productId) 
    {
        if (!IsInitialized()) {
            return false;
        }

        Debug.Log(String.Format("HasProduct: Product string for searching: '{0}'", productId));

        Product p = m_StoreController.products.WithID(productId);
        if (p != null) {
            Debug.Log(String.Format("HasProduct: Product was found: '{0}', hasReceipt = {1}", productId, p.hasReceipt));
        }

        return p != null && p.hasReceipt;
    }

	public void BuyNoAds() {
		Analitics.Provider.LogEvent("Игровые покупки", "Покупка отключения рекламы", string.Empty, 0);
		BuyProductID(kProductIDNonConsumable_noads);
	}

	/// <summary>
	/// Returns "?" before initialization or when the id is unknown. Returns an empty string once
	/// NoAds is stored as 1, whatever id is passed.
	/// </summary>
	public static string GetPriceNonConsumable_noads(string p)
	{
		if (!IsInitialized()) {
			return "?";
		}

		// Товар не доступен если ранее был куплен
		var value = PlayerPrefs.HasKey("NoAds") ? PlayerPrefs.GetInt("NoAds") : 0;
		if (value == 1) {
			return string.Empty;
		}

		Product product = m_StoreController.products.WithID(p);
		if (product != null) {
			return product.metadata.localizedPriceString;
		}
		
		return "?";
	}

	/// <summary>
	/// Logs exceptions instead of throwing them, so callers never see a failure from here. The
	/// purchase result arrives later in ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	private void BuyProductID(string productId)
    {
        Analitics.Provider.LogEvent("События Purchase Manager", "BuyProductID", productId, 0);
        // If Purchasing has been initialized ...
        try {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    Analitics.Provider.LogEvent("События Purchase Manager", "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", string.Empty, 0);
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
                Analitics.Provider.LogEvent("События Purchase Manager", "BuyProductID FAIL. Not initialized.", string.Empty, 0);
            }
        }

        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            Analitics.Provider.LogEvent("События Purchase Manager", "BuyProductID: FAIL. Exception during purchase. " + e, string.Empty, 0);
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases
                // are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

	//
	// --- IStoreListener
	//
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;

        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Subscribers such as PurchasePriceSetter are told only on success. Nothing is raised when
        // initialization fails.
        if (Initialized != null) {
            Initialized();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {

		Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

		// This event is raised only for failures. A successful purchase is announced through
		// CommonEvents.OnPurchase instead.
		if (PurchaseProcesEnded != null) {
			PurchaseProcesEnded();
		}

		Analitics.Provider.LogEvent("События Purchase Manager", "OnPurchaseFailed", string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason), 0);
	}

    public delegate void SuccessInitializedHandler();
    public event SuccessInitializedHandler Initialized;
}
