// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid; only a test's own call lets one purchase succeed.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; } = "";
		public string localizedTitle { get; } = "";
		public string localizedDescription { get; } = "";
		public string isoCurrencyCode { get; } = "";
		public decimal localizedPrice { get; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return receipt != null; } }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product[] all { get; }
		public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new Product(new ProductDefinition(id, id, type)));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		internal static bool succeedNextPurchaseForTest;
		internal static readonly List<string> purchasesAsked = new List<string>();

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, new ProductCollection(builder.products.ToArray()));
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener _listener;
			public Store(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }
			public ProductCollection products { get; }
			public void ConfirmPendingPurchase(Product product) { }

			public void InitiatePurchase(string productId)
			{
				purchasesAsked.Add(productId);
				Product product = products.WithID(productId);
				if (product == null) { _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable); return; }
				if (!succeedNextPurchaseForTest) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				succeedNextPurchaseForTest = false;
				product.transactionID = Guid.NewGuid().ToString("N");
				string json = JsonSerializer.Serialize(new Dictionary<string, string> { { "orderId", product.transactionID }, { "productId", productId } });
				string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", "" } });
				product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "fake" }, { "TransactionID", product.transactionID }, { "Payload", payload } });
				_listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}
