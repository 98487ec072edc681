using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Donation store: starts Unity IAP with the three consumable donations, asks the store for the one
/// that StoreManager picks, and reports the outcome through EventPurchaser.StateConsumible.
/// </summary>
public class IAP_Purchase : MonoBehaviour, IStoreListener
{
    public static IAP_Purchase instance;

    private IStoreController StoreController;

    public string OneDollar = "donation_one_dollar";
    public string FiveDollars = "donation_five_dollars";
    public string TenDollars = "donation_ten_dollars";

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(OneDollar, ProductType.Consumable);
        builder.AddProduct(FiveDollars, ProductType.Consumable);
        builder.AddProduct(TenDollars, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OneDollarDonation()
    {
        BuyProductID(OneDollar);
    }

    public void FiveDollarsDonation()
    {
        BuyProductID(FiveDollars);
    }

    public void TenDollarsDonation()
    {
        BuyProductID(TenDollars);
    }

    void BuyProductID(string productId)
    {
        // Until the store has started, a donation counts as failed.
        if (StoreController != null)
        {
            StoreController.InitiatePurchase(StoreController.products.WithID(productId));
        }
        else
        {
            EventPurchaser.StateConsumible(false);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        StoreController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        EventPurchaser.StateConsumible(true);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        EventPurchaser.StateConsumible(false);
    }
}
