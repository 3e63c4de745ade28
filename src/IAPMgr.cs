/*
 * Registers four consumable products with Unity IAP and, as the store listener, turns each
 * completed purchase into in-game points. The constructor starts initialization, and OnInitialized
 * keeps the store controller. ProcessPurchase grants the points, saves, notifies and logs the
 * purchase through Firebase.
 */
using UnityEngine.Purchasing;
using System;

public class IAPMgr : IStoreListener {

	// these are the values we added in generic store editor

	public const string PD1 = "pd1";
	public const string PD2 = "pd2";
	public const string PD3 = "pd3";
	public const string PD4 = "pd4";

	/// <summary>
	/// Stays null until initialization succeeds.
	/// </summary>
	public IStoreController controller;

	public IAPMgr() {
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);

		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		builder.AddProduct(PD1, ProductType.Consumable);
		builder.AddProduct(PD2, ProductType.Consumable);
		builder.AddProduct(PD3, ProductType.Consumable);
		builder.AddProduct(PD4, ProductType.Consumable);

		UnityPurchasing.Initialize(this, builder);
	}
		

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		this.controller = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		UnityEngine.Debug.Log("IAP INITIALIZATION FAILED");
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
		return;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {	
		string productID = e.purchasedProduct.definition.id;
		int point = 0;
		if (string.Equals(productID, IAPMgr.PD1, StringComparison.Ordinal)) {
			point = 120;
		} else if (string.Equals(productID, IAPMgr.PD2, StringComparison.Ordinal)) {
			point = 960;
		} else if (string.Equals(productID, IAPMgr.PD3, StringComparison.Ordinal)) {
			point = 3600;
		} else if (string.Equals(productID, IAPMgr.PD4, StringComparison.Ordinal)) {
			point = 9800;
		} else {
			NortificationMgr.Instance.Nortify("Not found item");
		}

		// Every grant is halved, so PD2 gives 960 / 2 = 480 points. An unknown id keeps 0 and
		// still runs the steps below.
		point /= 2; 

		// Post Process
		GameMgr.Instance.AddPoint(point);
		// Points are saved and backed up before the purchase is reported Complete, after which
		// Unity IAP treats the transaction as finished.
		SaveMgr.Instance.SavePoint();
		SaveMgr.Instance.SaveBackup();
		NortificationMgr.Instance.Nortify("Get: " + point + " point");

		// Purchase Information
		var pi = new PurchaseInfo();
		pi.receipt = e.purchasedProduct.receipt;
		// val records the halved amount actually granted, and user is left unset here.
		pi.val = point;

		// send log
		FirebaseMgr.Instance.SendPurchase(pi);
		SettingMgr.Instance.ShowPoint();
		// Transaction has finished
		return PurchaseProcessingResult.Complete;
	}
}
