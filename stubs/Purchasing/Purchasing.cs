// Stand-in for Unity's store (UnityEngine.Purchasing), a billing service: it initializes with the
// products it is given and answers every purchase unpaid (OnPurchaseFailed), unless a test's own call
// has set Paying, when it issues a receipt and hands the purchase to ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product[] all { get; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
		public Product purchasedProduct { get; }
	}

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
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>False: every purchase is answered unpaid. Only a test's own call sets it.</summary>
		public static bool Paying;
		/// <summary>The receipts issued for paid purchases; the game server's stand-in accepts only these.</summary>
		public static readonly HashSet<string> IssuedReceipts = new HashSet<string>();

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			Controller controller = new Controller(listener, builder.products.Select(d => new Product(d)).ToArray());
			// OnInitialized is called before Initialize returns, unlike Unity, which calls the
			// listener back later, once the store has answered.
			listener.OnInitialized(controller, controller);
		}

		sealed class Controller : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;
			public Controller(IStoreListener listener, Product[] products) { this.listener = listener; this.products = new ProductCollection(products); }
			public ProductCollection products { get; }

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				if (product == null) { listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable); return; }
				if (!Paying) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				product.receipt = "receipt-" + Guid.NewGuid().ToString("N");
				lock (IssuedReceipts) IssuedReceipts.Add(product.receipt);
				// The purchase reaches ProcessPurchase inside InitiatePurchase, and the result it
				// returns is ignored, so Pending changes nothing here; in Unity the purchase
				// arrives later, and a Pending purchase stays open until ConfirmPendingPurchase.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			/// <summary>
			/// This does nothing in this stub, unlike Unity, where it completes a purchase that
			/// ProcessPurchase left Pending.
			/// </summary>
			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	/// <summary>Lets the project's `using UnityEngine.Purchasing.Extension;` lines resolve.</summary>
	internal static class Namespace { }
}
