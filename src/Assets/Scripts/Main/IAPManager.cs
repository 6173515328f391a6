/*
 * Sells gem packs through Unity IAP. Start registers the seven consumable ids and initializes
 * purchasing with this object as the listener. OnInitialized keeps the store controller, which
 * BuyProductID needs in order to start a purchase. ProcessPurchase adds the gem count written in
 * the bought id to PlayerData.Jewel.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;

    // 이름 끝의 수가 보석 수
    private static readonly string[] productIds = { "nk2gems_200", "nk2gems_500", "nk2gems_1500", "nk2gems_3500", "nk2gems_8000", "nk2gems_24000", "nk2gems_50000" };

    private IStoreController storeController;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string productId in productIds)
            builder.AddProduct(productId, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        // The controller stays null until initialization succeeds. Before that, or after a
        // failure, a purchase request is only logged and never started.
        if (storeController == null)
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }
        storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;
        // The gem count is the text after the first underscore: "nk2gems_1500" adds 1500. An id
        // not in the list is only logged.
        if (Array.IndexOf(productIds, productId) >= 0)
            PlayerData.Jewel += int.Parse(productId.Substring(productId.IndexOf('_') + 1));
        else
            Debug.Log("ProcessPurchase: FAIL. Unrecognized product: " + productId);
        // Complete is returned for unrecognized ids as well, so the store treats every transaction
        // as finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed: " + product.definition.id + ", " + failureReason);
    }
}
