// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid; only a test's own call lets one purchase succeed.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { }

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
		public string id { get; }
		public string storeSpecificId { get; }
	}

	public class ProductMetadata
	{
		public string isoCurrencyCode { get; } = "";
		public decimal localizedPrice { get; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public string receipt { get; internal set; }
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
		void InitiatePurchase(string productId);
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
			products.Add(new Product(new ProductDefinition(id, id)));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		internal static bool succeedNextPurchaseForTest;
		internal static readonly List<string> purchasesAsked = new List<string>();

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, builder.products.ToArray());
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener _listener;
			readonly Product[] _products;
			public Store(IStoreListener listener, Product[] products) { _listener = listener; _products = products; }

			public void InitiatePurchase(string productId)
			{
				purchasesAsked.Add(productId);
				Product product = Array.Find(_products, p => p.definition.id == productId);
				if (product == null) { _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId)), PurchaseFailureReason.ProductUnavailable); return; }
				if (!succeedNextPurchaseForTest) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				succeedNextPurchaseForTest = false;
				string transactionID = Guid.NewGuid().ToString("N");
				string json = JsonSerializer.Serialize(new Dictionary<string, string> { { "orderId", transactionID }, { "productId", productId } });
				string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", "" } });
				product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "fake" }, { "TransactionID", transactionID }, { "Payload", payload } });
				_listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}
