using System;
using CF.Json;
using JALNEDOR.Purchase2;
using UnityEngine.Purchasing;

namespace CF.Purchase
{
	/// <summary>
	/// One product of the server's list, joined to the store's product once the store initializes.
	/// </summary>
	[Serializable]
	public class ProductDto
	{
		public string productId;
		public int productType;
		public int volume;
		public int price;
		public string priceEn;
		public string description;
		public string descriptionEn;
		public string spriteName;
		public bool isPurchased;
		[NonSerialized]
		public Product product;
	}

	[Serializable]
	public class ProductJson : JsonBase
	{
		public ProductDto[] productList;
	}

	/// <summary>
	/// The server's check of one purchase; status is a CFPurchaseValidation.PurchaseStatus.
	/// </summary>
	[Serializable]
	public class PurchaseJson : JsonBase
	{
		public int status;
		public string productId;
	}

	public interface IPurchaseListener
	{
		void OnInitializeSeccess(ProductJson json);
		void OnInitializeFailed(string error);
		void OnPurchaseSeccess(PurchaseJson purchaseJson);
		void OnPurchaseFailed(string error);
		void OnRegisterPurchaseDeferred(Product product);
		void OnRestoreTransactionsSuccess(bool result);
		void OnRestoreTransactionsFailed(string error);
	}

	/// <summary>
	/// Loads the product list into the store (PurchaseProduct) and runs one purchase at a time that
	/// the server checks (PurchaseExecutor), reporting both to the listener.
	/// </summary>
	public static class PurchaseManager
	{
		private static IPurchaseListener _listener;
		private static string _generateId;
		private static PurchaseProduct _purchaseProduct;

		public static void Initialize(IPurchaseListener listener, string generateId)
		{
			_listener = listener;
			_generateId = generateId;
			new PurchaseProduct(OnInitializeSuccess, OnInitializeFailure);
		}

		private static void OnInitializeSuccess(PurchaseProduct purchaseProduct)
		{
			_purchaseProduct = purchaseProduct;
			_listener.OnInitializeSeccess(new ProductJson { productList = purchaseProduct.ProductList });
		}

		private static void OnInitializeFailure(PurchaseProduct purchaseProduct)
		{
			_listener.OnInitializeFailed("PurchaseManager.Initialize");
		}

		/// <summary>
		/// index is the product's 1-based position in the list; out of range does nothing.
		/// </summary>
		public static void Purchase(int index)
		{
			if (_purchaseProduct == null || index < 1 || index > _purchaseProduct.ProductList.Length)
			{
				return;
			}

			ProductDto product = _purchaseProduct.ProductList[index - 1];
			new PurchaseExecutor(_generateId, product.productId, (ProductType)product.productType,
				(PurchaseExecutor executor) => _listener.OnPurchaseSeccess(executor.PurchaseJson),
				(PurchaseExecutor executor) => _listener.OnPurchaseFailed("PurchaseManager.Purchase " + executor.ProductId));
		}
	}
}

namespace CFPurchaseValidation
{
	public enum PurchaseStatus
	{
		Failed,
		Purchased,
		Tester,
		OutOfUtilityCode,
	}
}
