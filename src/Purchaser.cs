/*
 * Wraps Unity IAP for the game. InitializePurchasing registers the remove-ads product, every boat
 * skin sold for real money and each regular store offer, then Unity calls back OnInitialized,
 * which caches the controller and extension provider that every purchase path checks. The public
 * Buy methods show the blocker, store the pending bonus coins, gems and the transform the currency
 * animation starts from, and hand off to BuyProductID. ProcessPurchase matches the product id
 * against the registered ids, grants the item, reports analytics and pays out the stored bonuses.
 * Failures end in ShowError or in closing the loading screen.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.MiniJSON;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;


public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Id of the remove-ads product. InitializePurchasing overwrites it with androidConsumable
    /// before registering it, and ProcessPurchase compares against it ordinally.
    /// </summary>
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "gardenix.flippyrace.noads";
    public static string kProductIDSubscription = "subscription";

    public static string androidConsumable = "gardenix.flippyrace.noads";
    public static string iOSNonConsumable = "gardenix.flippyrace.noads";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    /// <summary>
    /// Every Buy method sets this to false; while it is true, ProcessPurchase skips the success
    /// popup.
    /// </summary>
    private bool restoring;

    // Cached Unity Purchasing method. Required to initialize the store.
    private static IStoreController m_StoreController;

    // Cached Unity Purchasing method.  Required to initialize the store.
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Purchase ids of boats sold for real money, filled at initialization. BuyBoat refuses ids not
    /// in this list, and ProcessPurchase routes matching ids to the boat unlock.
    /// </summary>
    private static List<string> boatStrings;
    /// <summary>
    /// Ids of the store menu's regular offers; purchases matching them get their own Tenjin
    /// transaction report.
    /// </summary>
    private static List<string> consumables;
    /// <summary>
    /// Bonus currency for the purchase in flight. The Buy methods set it, and ProcessPurchase
    /// zeroes it once paid out, so a purchase started without bonuses leaves it at 0.
    /// </summary>
    private static int bonusCoins;
    private static int bonusGems;
    /// <summary>
    /// Where the coin-fly effect starts. When it is null, ProcessPurchase only refreshes the
    /// currency text.
    /// </summary>
    private Transform currencyOrigin;


    private void Awake()
    {
        // Registers this instance in the global lookup so other scripts can reach it.
        The.purchaser = this;
    }


    private void Start()
    {
        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        // The cached controller is static, so a later instance finds it set and skips registering
        // products again.
        if (IsInitialized())
        {
            return;
        }

        // Rebuilt on each real initialization, so ids from an earlier setup don't linger.
        boatStrings = new List<string>();
        consumables = new List<string>();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        string googleConfig = androidConsumable;
        kProductIDNonConsumable = googleConfig;
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

        // Relies on The.gameLogic and the store menu being assigned by the time Start runs.
        foreach (ShipSkin boat in The.gameLogic.shipSkins)
        {
            if (boat.buyForRealCurrency)
            {
                builder.AddProduct(boat.androidPurchaseString, ProductType.Consumable);
                boatStrings.Add(boat.androidPurchaseString);
            }
        }

        foreach (OfferData offer in The.guiControl.storeMenu.regularOffers)
        {
            builder.AddProduct(offer.purchaseIdAndroid, ProductType.Consumable);
            consumables.Add(offer.purchaseIdAndroid);
        }

        // This call is asynchronous: OnInitialized or OnInitializeFailed runs later, and until
        // then GetPrice and BuyProductID treat the store as unavailable.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyConsumable()
    {
        BuyProductID(kProductIDNonConsumable);
    }


    public void BuyRemoveAds(int bonusCoins = 0, int bonusGems = 0, Transform gemSource = null)
    {
        // Ads already disabled means remove-ads was granted earlier.
        if (!Var.adsEnabled)
        {
            ShowError("Already purchased");
            return;
        }

        if (!The.guiControl.CheckInternetConnection())
        {
            ShowError();
            return;
        }

        The.guiControl.ShowBlocker("Contacting Store..");
        restoring = false;
        currencyOrigin = gemSource;

        if (!IsInitialized())
        {
            ShowError();
        }

        // Kept in statics for ProcessPurchase, which runs later from the store callback.
        Purchaser.bonusCoins = bonusCoins;
        Purchaser.bonusGems = bonusGems;
        BuyProductID(kProductIDNonConsumable);
    }

    public void BuyBoat(string boatID, int bonusCoins = 0, int bonusGems = 0, Transform gemSource = null)
    {
        if (!The.guiControl.CheckInternetConnection())
        {
            ShowError();
            return;
        }

        // An id that was not registered as a boat returns silently, without a blocker or an error.
        if (!boatStrings.Contains(boatID))
        {
            return;
        }

        The.guiControl.ShowBlocker("Contacting Store..");
        restoring = false;
        currencyOrigin = gemSource;

        if (!IsInitialized())
        {
            ShowError();
        }

        Purchaser.bonusCoins = bonusCoins;
        Purchaser.bonusGems = bonusGems;
        BuyProductID(boatID);
    }

    public void BuyConsumable(string consumableID, int bonusCoins = 0, int bonusGems = 0, Transform gemSource = null)
    {
        if (!The.guiControl.CheckInternetConnection())
        {
            ShowError();
            return;
        }

        The.guiControl.ShowBlocker("Contacting Store..");
        restoring = false;
        currencyOrigin = gemSource;

        if (!IsInitialized())
        {
            ShowError();
        }

        Purchaser.bonusCoins = bonusCoins;
        Purchaser.bonusGems = bonusGems;
        BuyProductID(consumableID);
    }

    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }


    /// <summary>
    /// Any exception is swallowed, e.g. when the GUI controller or popup is missing, so store
    /// callbacks can call this freely.
    /// </summary>
    public void ShowError(string errorMessage = "Could not connect")
    {
        try
        {
            The.guiControl.errorText.text = errorMessage;
            MenuScreen.Open("ErrorPopup");
            The.guiControl.EnableInteractivity();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns the store's localized price text, or null before initialization or when the lookup
    /// throws; callers must handle null.
    /// </summary>
    public string GetPrice(string productID)
    {
        if (!IsInitialized())
        {
            return null;
        }

        try
        {
            var product = m_StoreController.products.WithID(productID);
            string price = product.metadata.localizedPriceString;
            return price;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    ///     A part of the purchasing process, this starts the attempt to purchase a given item
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // WithID gives null for ids never added to the builder, which lands in the error
            // branch.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
                The.guiControl.ShowBlocker("Contacting Store..");
            }
            else
            {
                ShowError("Purchase not completed");
                Debug.Log(
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            ShowError();
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        try
        {
            // Closing is guarded because the loading screen may not exist or be open.
            MenuScreen.Close("IntegrationLoading");
        }
        catch
        {
        }

        Debug.Log("OnInitialized: PASS");
        // Caching both values is what makes IsInitialized true.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                break;
            case InitializationFailureReason.NoProductsAvailable:
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                break;
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        try
        {
            MenuScreen.Close("IntegrationLoading");
        }
        catch
        {
        }

        // Remove-ads branch: turns ads off, reports the sale, hides the banner, saves, and updates
        // the options and game-over UI.
        if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Checked before adsEnabled is cleared below, so the popup appears only on the first
            // grant, not when the same purchase is delivered again.
            if (!restoring && Var.adsEnabled)
            {
                NativePopups.ShowMessagePopup("Ads removed", "Transaction successful");
            }

            Var.adsEnabled = false;

            if (The.guiControl.storeMenu.open)
            {
                The.guiControl.storeMenu.Refresh();
            }

            Tenjin.getInstance(Ads.TenjinApiKey).Transaction(kProductIDNonConsumable,
                args.purchasedProduct.metadata.isoCurrencyCode, 1,
                (double)args.purchasedProduct.metadata.localizedPrice, null, null, null);

            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "IAP", "Remove ads");
            AnalyticsEvent.IAPTransaction("removeAds", (float) args.purchasedProduct.metadata.localizedPrice,
                   kProductIDNonConsumable);

            // The SDK and UI steps are wrapped so an exception there does not stop the bonus
            // payout and the Complete result below.
            try
            {
                Heyzap.HZBannerAd.Destroy();
                Var.SaveData();

                if (Var.tutorialCompleted)
                {
                    The.guiControl.GameOverRemoveAdsPurchased.SetActive(true);

                    if (The.optionsMenu != null)
                    {
                        // adsEnabled is false by now, so the button becomes non-interactable and
                        // the inactive marker is shown.
                        The.optionsMenu.removeAdsButton.interactable = Var.adsEnabled;
                        The.optionsMenu.removeAdsInactive.SetActive(!Var.adsEnabled);
                    }
                }
            }
            catch
            {
            }
        }
        else if (string.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (boatStrings.Contains(args.purchasedProduct.definition.id))
        {
            // Unlocks the first skin whose purchase string matches the bought id.
            foreach (ShipSkin skin in The.gameLogic.shipSkins)
            {
                if (skin.androidPurchaseString.Equals(args.purchasedProduct.definition.id))
                {
                    UnlockBoughtBoat(skin, (float) args.purchasedProduct.metadata.localizedPrice,
                        args.purchasedProduct.definition.id);
                    break;
                }
            }

            Tenjin.getInstance(Ads.TenjinApiKey).Transaction(args.purchasedProduct.definition.id,
                args.purchasedProduct.metadata.isoCurrencyCode, 1,
                (double)args.purchasedProduct.metadata.localizedPrice, null, null, null);
            // Lets the special boat popup finish its own flow when it is the active screen.
            if (MenuScreen.activeScreen == MenuScreen.GetByName("SpecialBoatPopup"))
            {
                The.guiControl.specialBoatPopup.CompletePurchase();
            }

            if (The.guiControl.storeMenu.open)
            {
                The.guiControl.storeMenu.Close();
                MenuScreen.Open(The.guiControl.mainScreen);
            }
        }

        // Bonus gems are added to the balance at once. After 0.8 s the label animates from the old
        // total to the new one over 1.2 s, e.g. 100 with a bonus of 20 counts from 100 to 120.
        if (bonusGems != 0)
        {
            var bonusAmount = bonusGems;
            Var.secondCurrency += bonusAmount;

            if (currencyOrigin)
            {
                StartCoroutine(The.guiControl.CoinFlyEffect(currencyOrigin.position,
                    The.guiControl.secondaryCurrencyText.transform, false, 20, CurrencyType.Secondary));

                LeanTween.delayedCall(0.8f,
                    () => LeanTween.value(gameObject,
                            val =>
                            {
                                The.guiControl.secondaryCurrencyText.text = Rennotra.Math.Math.GetNumberWithSuffix(val,
                                    2,
                                    false,
                                    Var.suffixSize);
                            },
                            Var.secondCurrency - bonusAmount, Var.secondCurrency, 1.2f).setEaseOutQuad()
                    );
            }
            else
            {
                The.guiControl.RefreshCurrency();
            }

            if (The.guiControl.storeMenu.open)
            {
                The.guiControl.storeMenu.Refresh();
            }

            // Cleared so a later purchase without bonuses doesn't pay them again.
            bonusGems = 0;
        }

        // Same flow as the gems for coins; the tween bounds use the score cast to int.
        if (bonusCoins != 0)
        {
            var bonusAmount = bonusCoins;
            Var.score += bonusAmount;

            if (currencyOrigin)
            {
                StartCoroutine(
                    The.guiControl.CoinFlyEffect(currencyOrigin.position, The.guiControl.primaryCurrencyText.transform,
                        false));

                LeanTween.delayedCall(0.8f,
                    () => LeanTween.value(gameObject,
                            val =>
                            {
                                The.guiControl.primaryCurrencyText.text = Rennotra.Math.Math.GetNumberWithSuffix(val, 2,
                                    false,
                                    Var.suffixSize);
                            },
                            (int) Var.score - bonusAmount, (int) Var.score, 1.2f).setEaseOutQuad()
                    );
            }
            else
            {
                The.guiControl.RefreshCurrency();
            }

            bonusCoins = 0;
        }

        // Runs in addition to the branches above, for any id registered as a regular offer.
        if (consumables.Contains(args.purchasedProduct.definition.id))
        {
            Tenjin.getInstance(Ads.TenjinApiKey).Transaction(args.purchasedProduct.definition.id,
                args.purchasedProduct.metadata.isoCurrencyCode, 1,
                (double) args.purchasedProduct.metadata.localizedPrice, null, null, null);
        }

        // Complete tells Unity IAP the purchase is finished, so it is not delivered to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Hands the skin to the shop menu, plays its unlock effect, equips it on the player, logs the
    /// transaction and saves.
    /// </summary>
    public void UnlockBoughtBoat(ShipSkin skin, float price, string id)
    {
        The.shopMenu.BuySkin(skin, false);
        The.shopMenu.ShowUnlockEffect();
        The.shopMenu.RefreshShipInfo();
        The.playerControl.SetSkin(skin);
        AnalyticsEvent.IAPTransaction("boughtDucky", price, id);
        Var.SaveData();
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        // Duplicate, user-cancelled and unknown failures only close the loading screen; any other
        // reason shows an error popup.
        if (failureReason != PurchaseFailureReason.DuplicateTransaction && failureReason != PurchaseFailureReason.UserCancelled &&
            failureReason != PurchaseFailureReason.Unknown)
        {
            ShowError("Purchase not completed");
        }
        else
        {
            MenuScreen.Close("IntegrationLoading");
        }
    }

    private void OnTransactionsRestored(bool result)
    {
        // Only a successful restore shows feedback: a restoring blocker, then after 1.5 s of
        // unscaled time a popup saying purchases were restored.
        if (result)
        {
            MenuScreen.Close("IntegrationLoading");

            The.guiControl.ShowBlocker("Restoring purchases");
            LeanTween.delayedCall(1.5f, () => { ShowError("Purchases restored"); }).setUseEstimatedTime(true);
        }
    }

    public void CloseErrorPopup()
    {
        // Closes both screens so that no store overlay stays behind the dismissed error.
        MenuScreen.Close("IntegrationLoading");
        MenuScreen.Close("ErrorPopup");
    }
}
