/*
 * Connects the game to Unity IAP for a non-consumable product and reports purchase outcomes
 * through the IapResult event. Init starts store initialization while no controller is stored, and
 * OnInitialized saves the static controller and extension provider; until both are set,
 * BuyProductID and RestorePurchases only log. A purchase request goes to the store, and
 * ProcessPurchase or OnPurchaseFailed later raises IapResult with true or false and then clears
 * the event.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
public class Purchaser : IStoreListener
{
    /// <summary>
    /// product_1 is the one id added to the catalog in InitializePurchasing; ProcessPurchase also
    /// recognizes product_2.
    /// </summary>
    private const string product_1 = "pinballnoad911";
    private const string product_2 = "pinballdingyue2018";

    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    /// <summary>
    /// Static, so every Purchaser instance shares one store connection and sees it in
    /// IsInitialized.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Held in memory only: set when a product_2 purchase is processed and false again on each
    /// launch.
    /// </summary>
    private bool isSubActive;


    private static string priceString = string.Empty;
    private string price = string.Empty;

    private static Action<bool> yn;

    public event Action<bool> IapResult;

    public void Init()
    {
        if (m_StoreController == null)
        {
            Debug.Log("UnityIAP jdoe init purchaseing");
            InitializePurchasing();
        }
        checkReceipt();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized()) { return; }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Uses the same product id for both Google Play and the Apple App Store.
        builder.AddProduct(product_1, ProductType.NonConsumable, new IDs { { product_1, GooglePlay.Name }, { product_1, AppleAppStore.Name } });
        // Asynchronous: the result arrives in OnInitialized or OnInitializeFailed, so a buy right
        // after Init takes the not-initialized branch and raises no IapResult.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyConsumable()
    {
        BuyProductID(kProductIDConsumable);
    }


    public void BuyNonConsumable()
    {
        BuyProductID(kProductIDNonConsumable);
    }

    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }


    public void BuyProductID(string productId)
    {
        Debug.Log("UnityIAP jdoe BuyProductID:" + productId);
        if (IsInitialized())
        {
            Debug.Log("UnityIAP jdoe BuyProductID:" + productId);
            Product product = m_StoreController.products.WithID(productId);

            // An unknown or unavailable product raises IapResult(false) at once and clears its
            // subscribers.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("UnityIAP Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("UnityIAP BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                if (IapResult != null)
                {
                    IapResult(false);
                    IapResult = null;
                }
            }
        }
        else
        {
            Debug.Log("UnityIAP BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore runs only on Apple platforms; elsewhere it only logs.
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


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public static string getPriceString()
    {
        // The trimmed value is written back; while the cached price is empty the fixed $4.99 text
        // is returned.
        priceString = priceString.Trim();
        if (!string.IsNullOrEmpty(priceString))
        {
            return priceString;
        }
        return "$4.99";
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Every branch returns Complete, so Unity IAP treats each delivered purchase as finished and
    /// does not keep it pending.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, product_1, StringComparison.Ordinal))
        {
            if (IapResult != null)
            {
                IapResult(true);
                IapResult = null;
            }
            Debug.Log("购买去广告");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_2, StringComparison.Ordinal))
        {
            if (IapResult != null)
            {
                IapResult(true);
                IapResult = null;
            }

            isSubActive = true;
            Debug.Log("购买订阅");
        }
        else
        {
            if (IapResult != null)
            {
                IapResult(false);
                IapResult = null;
            }
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Raises false for any failure reason, then clears the subscribers like the other result
    /// paths.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        if (IapResult != null)
        {
            IapResult(false);
            IapResult = null;
        }
    }

    public void checkReceipt()
    {
    }

    public bool isVip()
    {
        Debug.LogError("vip ------ 3 " + isSubActive);
        return isSubActive;
    }
}
