using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Talks to the store for the three support tiers and hands each purchase's answer on to the IAP panel.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public const string ExtremeLoveId = "extreme_love";
    public const string GreatLoveId = "great_love";
    public const string GenerousLoveId = "generous_love";

    public IAPPanel IAPPanel;

    private StoreController _storeController;

    private void Start()
    {
        UnityPurchasing.Initialize(this, ExtremeLoveId, GreatLoveId, GenerousLoveId);
    }

    public bool IsInitialized()
    {
        return _storeController != null;
    }

    public bool PurchasedExtremeLove()
    {
        return _storeController.WithID(ExtremeLoveId).hasReceipt;
    }

    public bool PurchasedGreatLove()
    {
        return _storeController.WithID(GreatLoveId).hasReceipt;
    }

    public bool PurchasedGenerousLove()
    {
        return _storeController.WithID(GenerousLoveId).hasReceipt;
    }

    public string ExtremeLovePrice()
    {
        return _storeController.WithID(ExtremeLoveId).localizedPriceString;
    }

    public string GreatLovePrice()
    {
        return _storeController.WithID(GreatLoveId).localizedPriceString;
    }

    public string GenerousLovePrice()
    {
        return _storeController.WithID(GenerousLoveId).localizedPriceString;
    }

    public void BuyExtremeLove()
    {
        _storeController.InitiatePurchase(ExtremeLoveId);
    }

    public void BuyGreatLove()
    {
        _storeController.InitiatePurchase(GreatLoveId);
    }

    public void BuyGenerousLove()
    {
        _storeController.InitiatePurchase(GenerousLoveId);
    }

    public void OnInitialized(StoreController controller)
    {
        _storeController = controller;
    }

    public void OnPurchaseSucceeded(Product product)
    {
        if (product.id == ExtremeLoveId)
            IAPPanel.FinishPurchaseExtremeLove();
        else if (product.id == GreatLoveId)
            IAPPanel.FinishPurchaseGreatLove();
        else
            IAPPanel.FinishPurchaseGenerousLove();
    }

    public void OnPurchaseFailed(Product product)
    {
        IAPPanel.PurchaseFailed();
    }
}
