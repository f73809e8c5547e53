/*
 * Runs a single Unity IAP purchase of one product and has a server check its receipt before the
 * store transaction is completed. The constructor registers the product and starts initialization.
 * OnInitialized then either starts a new purchase or, if ProcessPurchase already handed over a
 * transaction, sends that receipt on. ProcessPurchase always returns Pending, so the transaction
 * stays open until a Purchased or Tester status from the server leads to ConfirmPendingPurchase.
 * Each failure path calls the failure callback instead.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using CF.Json;
using CF.Purchase;
using CFPurchaseValidation;
using System;

namespace JALNEDOR.Purchase2
{
	public class PurchaseExecutor : IStoreListener {

		public string GenerateId { get; private set; }
		public string ProductId { get; private set; }
		//------------------------------------------------------------------------
		public PurchaseEventArgs PurchaseEventArgs { get; private set; }
		public PurchaseJson PurchaseJson { get; private set; }
		//------------------------------------------------------------------------
		public IStoreController StoreController;
		private Action<PurchaseExecutor> _success;
		private Action<PurchaseExecutor> _failure;
		/// <summary>
		/// Initialization starts as soon as the object is built. Either callback may be null, and
		/// every invocation checks for that first.
		/// </summary>
		public PurchaseExecutor (string generateId, string productId, ProductType productType, Action<PurchaseExecutor> success, Action<PurchaseExecutor> failure) {
			this.GenerateId = generateId;
			this.ProductId = productId;
			this._success = success;
			this._failure = failure;
			StandardPurchasingModule PurchasingModule = StandardPurchasingModule.Instance ();
			ConfigurationBuilder Builder = ConfigurationBuilder.Instance (PurchasingModule);
			Builder.AddProduct (ProductId, productType);
			UnityPurchasing.Initialize (this, Builder);
		}

		/// <summary>
		/// This can arrive before OnInitialized, for example when an unfinished transaction is
		/// replayed. In that case StoreController is still null, so only the event is stored and
		/// OnInitialized sends it later.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
			this.PurchaseEventArgs = e;
			if (null != this.StoreController) {
				Purchase (PurchaseEventArgs.purchasedProduct);
			}
			return PurchaseProcessingResult.Pending;
		}
		//------------------------------------------------------------------------
		public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
			StoreController = controller;
			// With no stored event this is a fresh purchase. Otherwise the pending transaction is
			// verified rather than buying again.
			if (null == PurchaseEventArgs) {
				StoreController.InitiatePurchase (ProductId);
			} else {
				Purchase (PurchaseEventArgs.purchasedProduct);
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error) {
			Debug.LogError("PurchaseExecutor.OnInitializeFailed.InitializationFailureReason : " + error.ToString());
			if (null != _failure) _failure.Invoke (this);
		}

		public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
			Debug.LogError("PurchaseExecutor.OnPurchaseFailed(Product:" + i.definition.storeSpecificId + ", PurchaseFailureReason:" + p.ToString () + ")");
			if (null != _failure) _failure.Invoke (this);
		}
		//------------------------------------------------------------------------
		private void Purchase(Product product){
			// The request sends the receipt together with the ids and device details. The result
			// comes back later through one of the two handlers below.
			new JsonController<PurchaseJson> (
				Url.Purchase("Purchase"),
				OnPurchaseServerSeccess, 
				OnPurchaseServerFailed, 
				new object[]{ 
					"generateId", this.GenerateId,
					"productId", this.ProductId,
					"language", Application.systemLanguage.ToString(),
					"receipt", product.receipt,
					"appVer", Application.version,
					"model", SystemInfo.deviceModel
				}
			);
		}
		//------------------------------------------------------------------------
		private void OnPurchaseServerSeccess(PurchaseJson purchaseJson){
			this.PurchaseJson = purchaseJson;
			// A status number that PurchaseStatus does not define keeps this Failed default and
			// therefore takes the failure branch.
			PurchaseStatus status = PurchaseStatus.Failed;
			if (Enum.IsDefined (typeof(PurchaseStatus), purchaseJson.status)) {
				status = (PurchaseStatus)Enum.ToObject (typeof(PurchaseStatus), purchaseJson.status);
				Debug.Log ("OnPurchaseServerSeccess.StoreController.ConfirmPendingPurchase : " + status);
			} else {
				Debug.Log ("OnPurchaseServerSeccess.StoreController.ConfirmPendingPurchase : " + purchaseJson.status);
			}
			switch (status) {
			case PurchaseStatus.Purchased:
			case PurchaseStatus.Tester:
				if(null != _success) _success.Invoke(this);
				break;
			default://Failed or OutOfUtilityCode
				if(null != _failure) _failure.Invoke(this);
				return; //異常時はConfirmPendingPurchaseさせない。
			}
			// This is reached only after the Purchased or Tester case, which closes the
			// transaction that ProcessPurchase left pending.
			StoreController.ConfirmPendingPurchase (PurchaseEventArgs.purchasedProduct);
		}
		private void OnPurchaseServerFailed(){
			Debug.LogError ("PurchaseExecutor.OnPurchaseServerFailed");
			if (null != _failure) _failure.Invoke (this);
		}
		//------------------------------------------------------------------------
	}

}
