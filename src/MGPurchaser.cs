/*
 * Registers every shop row of type INAPP as a consumable product with Unity IAP and answers the
 * store's callbacks. generate must run first, and BuyProduct does nothing until OnInitialized has
 * stored the controller. A processed purchase goes to the lobby shop popup and is reported
 * Complete at once, so the store treats it as finished; failures are only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// 인앱 결제 매니저 : 부팅 때 만들어 둔다 (PlayerPrefEx.init 뒤)
/// </summary>
public class MGPurchaser : IStoreListener
{
	public static MGPurchaser instance = new MGPurchaser();

	/// <summary>
	/// Null until initialization succeeds, and stays null if it fails.
	/// </summary>
	IStoreController _storeController;

	public void generate()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < DBLoader.shopDts.Count; i++)
		{
			if (DBLoader.shopDts[i].Type == "INAPP")
				builder.AddProduct(DBLoader.shopDts[i].Name, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyProduct(string productId)
	{
		if (_storeController == null)
		{
			Debug.Log("BuyProduct FAIL. Not initialized.");
			return;
		}
		_storeController.InitiatePurchase(productId);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed : " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		GameSceneClass._gLobbyUiRoot._shopPopupObj.OnPurchaseSuccess(e);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed : {0}, {1}", product.definition.id, failureReason));
	}
}
