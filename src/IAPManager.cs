/*
 * Wraps Unity Purchasing for two non-consumable products, one unlocking vehicles and one removing
 * ads. Start begins initialization. The store then calls OnInitialized, which fills the static
 * fields that IsInitialized checks; BuyProductID and RestorePurchases do nothing but log until
 * that has happened. Completed purchases reach ProcessPurchase, which records each product as a
 * PlayerPrefs flag. Because the fields are static, an instance created later in another scene sees
 * the existing controller and does not initialize again.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so every instance shares one store connection; it stays null until OnInitialized
    /// runs, and also stays null if initialization fails.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    public static string PRODUCT_UNLOCK_VEHICLES = "unblockallvehicles";  // General handling code for product ID
    public static string PRODUCT_NO_ADS = "removeads";  // General handling code for product ID

    void Start()
    {
        // Skips initialization when an earlier instance already holds a controller.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        // Only these two ids are registered; any other id passed to BuyProductID gets null back
        // from WithID and is logged as a failure.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(PRODUCT_UNLOCK_VEHICLES, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_NO_ADS, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// True only after OnInitialized has stored both objects.
    /// </summary>
    bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyUnlockVehicles()
    {
        BuyProductID(PRODUCT_UNLOCK_VEHICLES);
    }

    public void BuyNoAds()
    {
        BuyProductID(PRODUCT_NO_ADS);
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // A product the store did not return is refused here instead of being purchased.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not from
                // this call.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only attempted on iPhone and macOS players, through the Apple extension;
        // restored transactions come back through ProcessPurchase like new purchases.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Storing these makes IsInitialized true, which enables buying and restoring.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_UNLOCK_VEHICLES, StringComparison.Ordinal))
        {
            Debug.Log("You Just Brought 1000 Coins");
            // Readers of UnlockVehicles see 2 after this purchase; Save writes the flag to disk at
            // once rather than waiting for the application to exit.
            PlayerPrefs.SetInt("UnlockVehicles", 2);
            PlayerPrefs.Save();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NO_ADS, StringComparison.Ordinal))
        {
            Debug.Log("You Just Purchased NO ADS");
            PlayerPrefs.SetInt("NoAds", 1);
            PlayerPrefs.Save();
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
