/*
 * Loads a product list from a purchase endpoint, registers each product with Unity IAP and reports
 * back through one success and one failure callback. The constructor starts the JSON request, and
 * its success handler sets ProductList before it starts store initialization, so the store
 * callbacks can rely on it. When the store is ready, each entry is linked to its store Product
 * before success fires. A failed fetch, a failed initialization and a failed purchase all share
 * the failure callback.
 */
using System;
using CF.Json;
using CF.Purchase;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace JALNEDOR.Purchase2
{
	public class PurchaseProduct : IStoreListener
	{
		/// <summary>
		/// Held until the store reports back asynchronously; either may be null and is then
		/// skipped.
		/// </summary>
		private Action<PurchaseProduct> _success;
		private Action<PurchaseProduct> _failure;

		public PurchaseProduct(Action<PurchaseProduct> success, Action<PurchaseProduct> failure)
		{
			Initialize(success, failure);
		}

		public ProductDto[] ProductList { get; private set; }

		public IStoreController StoreController { get; private set; }

		public IExtensionProvider ExtensionProvider { get; private set; }

		private void Initialize(Action<PurchaseProduct> success, Action<PurchaseProduct> failure)
		{
			_success = success;
			_failure = failure;

			// The controller object is not kept; the result arrives only through the two handlers.
			new JsonController<ProductJson>(Url.Purchase("GetProductList"), GetProductListSuccess, GetProductListFailure);
		}

		private void GetProductListSuccess(ProductJson productJson)
		{
			StandardPurchasingModule purchasingModule = StandardPurchasingModule.Instance();
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(purchasingModule);

			ProductList = productJson.productList;

			for (int i = 0, length = ProductList.Length; i < length; i++)
			{
				// The numeric productType from the JSON is cast straight to Unity's ProductType
				// enum, so the server's numbering must match it.
				builder.AddProduct(ProductList[i].productId, (ProductType)ProductList[i].productType);
			}

			UnityPurchasing.Initialize(this, builder);
		}

		private void GetProductListFailure()
		{
			UnityEngine.Debug.LogError("PurchaseProduct.PurchaseProduct(Action<ProductDto[]> success, Action<string> failure)");

			if (_failure != null)
			{
				_failure(this);
			}
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			for (int i = 0, length = ProductList.Length; i < length; i++)
			{
				// Only the first matching entry is flagged. Returning Pending leaves the
				// transaction unconfirmed with the store.
				if (ProductList[i].productId == e.purchasedProduct.definition.storeSpecificId)
				{
					ProductList[i].isPurchased = true;
					break;
				}
			}

			return PurchaseProcessingResult.Pending;
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			StoreController = controller;
			ExtensionProvider = extensions;

			for (int i = 0, length = ProductList.Length; i < length; i++)
			{
				for (int j = 0, jLength = controller.products.all.Length; j < jLength; j++)
				{
					Product product = controller.products.all[j];

					// Store products without a definition or with another id are skipped; an entry
					// that matches none keeps its previous product.
					if (product == null || product.definition == null || product.definition.storeSpecificId != ProductList[i].productId)
					{
						continue;
					}

					ProductList[i].product = product;
					break;
				}
			}

			if (_success != null)
			{
				_success(this);
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			UnityEngine.Debug.LogError("ProductList.OnInitializeFailed(InitializationFailureReason:" + error.ToString() + ")");

			if (_failure != null)
			{
				_failure(this);
			}
		}

		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			// The receiver gets only this object and no failure reason.
			UnityEngine.Debug.LogError("ProductList.OnInitializeFailedOnPurchaseFailed(Product:" + i.definition.storeSpecificId + ", PurchaseFailureReason:" + p.ToString() + ")");

			if (_failure != null)
			{
				_failure(this);
			}
		}
	}
}
