// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that is not rebuilt. It answers unpaid:
// the configured products have no receipt and a purchase fails with a reason, unless a test's own call
// (UnityPurchasing.AcceptNextPurchase) lets the next one go through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public interface IPurchasingModule {}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance () { return new StandardPurchasingModule(); }
	}

	// store-specific identifiers of a product, keyed by store name
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

		public void Add (string id, string store) { ids[store] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator () { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator(); }

		internal string For (string store, string fallback) { string id; return ids.TryGetValue(store, out id) ? id : fallback; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance (IPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct (string id, ProductType type, IDs storeIDs)
		{
			// This stub always uses the Google Play id, or the product id when there is none,
			// whatever the platform. Unity IAP uses the id for the store it is running on.
			products.Add(new Product(new ProductDefinition(id, storeIDs.For(GooglePlay.Name, id), type)));
			return this;
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition (string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		internal Product (ProductDefinition definition)
		{
			this.definition = definition;
			// Every product gets this fixed price text and can be bought. Unity IAP fills these
			// from the store.
			metadata = new ProductMetadata { localizedPriceString = "$0.99" };
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool hasReceipt { get; internal set; }
		public bool availableToPurchase { get; private set; }
	}

	public class ProductCollection
	{
		private readonly List<Product> products;

		internal ProductCollection (List<Product> products) { this.products = products; }

		public Product WithID (string id) { return products.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs (Product product) { purchasedProduct = product; }

		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IStoreExtension {}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions (Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T> () where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		private static bool acceptNext;

		// stand-in only: a test's own call that lets the next purchase be paid
		public static void AcceptNextPurchase () { acceptNext = true; }

		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, builder.products);
			// Here OnInitialized is called at once, inside Initialize. In Unity IAP it arrives
			// later, from the store.
			listener.OnInitialized(store, store);
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener listener;

			public Store (IStoreListener listener, List<Product> products)
			{
				this.listener = listener;
				this.products = new ProductCollection(products);
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase (Product product)
			{
				if (!acceptNext)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				acceptNext = false;
				product.hasReceipt = true;
				// The result ProcessPurchase returns is ignored here. Unity IAP keeps a Pending
				// purchase open until it is confirmed.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T> () where T : IStoreExtension { return (T)(object)this; }

			// nothing was bought here before, so there is nothing to restore
			public void RestoreTransactions (Action<bool> callback) { callback(true); }
		}
	}
}
