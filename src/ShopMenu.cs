/*
 * Runs the ship shop. Refresh builds one UIShipSkin tile per visible ShipSkin inside an infinite
 * scroll list. Each LateUpdate takes the tile nearest the scroll centre as the current skin and
 * redraws the counter, description, buttons and position bar through RefreshShipInfo. MainButton
 * and TryBoatSelected act on that current skin: they play it, try it, or acquire it with gems, a
 * store purchase or a social follow. Gem and social unlocks end in UnlockSkin, which records the
 * name in Var.boughtShips and saves shop data. Close destroys the tiles and recomputes the main
 * screen's shop badge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rennotra.Math;
using UnityEngine.Analytics;

public class ShopMenu : MenuScreen {

    /// <summary>
    /// Pairs a boat power type with its sprite; Name is filled in from the power type by
    /// OnValidate.
    /// </summary>
    [Serializable]
    public class PowerIcon
    {
        [HideInInspector]
        public string Name;
        public BoatPower.Type powerType;
        public Sprite icon;
    }

    public static bool hasNewShips = false;

    [Header("Shop")]
    public Text shipCountText;

    public Text distanceText;

    public CanvasGroup shipCanvasGroup;
    public Shader skinModelShader;

    public UIShipSkin skinTemplate;
    public InfiniScrollRect scrollRect;

    public RectTransform positionBar;
    public RectTransform positionDot;

    public Animator exclamationMark;

    public Text middleText;

    public Material unlockedMaterial;
    public Material lockedMaterial;
    public PowerIcon[] powerIcons;

    [Header("Buy button")]
    public Button button;

    public GameObject coinIconHolder;
    public Image coinIcon;

    public Sprite activeCoinSprite;
    public Sprite inactiveCoinSprite;

    public Sprite playBtn;
    public Sprite playPressedBtn;

    public Text priceText;

    public GameObject playButtonContent;
    public GameObject buyButtonContent;
    public GameObject tryButton;
    public GameObject playButton;

    [Header("Social button")]
    public GameObject socialButtonContent;
    public Text socialText;
    public Image socialIcon;
    public Sprite twitterBtn;
    public Sprite twitterPressedBtn;

    public Sprite facebookIcon;
    public Sprite twitterIcon;
    public Sprite instagramIcon;

    public Sprite facebookBtn;
    public Sprite facebookPressedBtn;
    public Sprite instagramBtn;    
    public Sprite instagramPressedBtn;

    /// <summary>
    /// Tiles made by Refresh, in list order; a tile's index here is its slot on the position bar.
    /// </summary>
    List<UIShipSkin> generatedSkins = new List<UIShipSkin>();

    /// <summary>
    /// Number of skins Refresh put in the list; secret skins that are not yet bought are left out
    /// of both the list and this count.
    /// </summary>
    private int shipCount = 0;
    internal ShipSkin currentSkin = null;

    private UIShipSkin currentUISkin = null;

    /// <summary>
    /// Point that LateUpdate eases positionDot toward; UpdatePositionBar sets it.
    /// </summary>
    private Vector2 distanceDotTarget;

    public ShipSkin trySkin = null;   

    /// <summary>
    /// Tile index from the previous UpdatePositionBar call, used to detect a wrap from one end of
    /// the list to the other.
    /// </summary>
    int previousPosition;

    /// <summary>
    /// Name of a skin to try once a run is over; TryBoatSelected reads it in the GameOver state and
    /// then clears it.
    /// </summary>
    public static string tryBoat;

	public override void Awake ()
	{
		base.Awake ();

        // The template stays inactive so only its clones show; CreateShopObject activates each
        // clone.
        skinTemplate.gameObject.SetActive(false);
	}

    public override void Open()
    {
        base.Open();
        Refresh();
    }

    /// <summary>
    /// The main button: plays an owned boat, buys one for gems or through the store, or unlocks a
    /// social boat by a follow.
    /// </summary>
    public void MainButton()
    {
        // The checks are ordered so an owned skin always plays, even if it is a social or store
        // skin. A gem skin the player cannot afford falls through every branch and nothing
        // happens.
        if (Var.boughtShips.Contains(currentSkin.name))
        {
            SelectBoatToPlay();
        }
        else if (currentSkin.challengeType == ChallengeType.Instagram || currentSkin.challengeType == ChallengeType.Facebook || currentSkin.challengeType == ChallengeType.Twitter)
        {
            // The skin is stored before UseSocial so the UnlockSkinSocial callback knows which
            // skin to unlock.
            The.guiControl.skinToUnlock = currentSkin;
            switch (currentSkin.challengeType)
            {
                case ChallengeType.Instagram:
                    The.guiControl.UseSocial(Var.instagramWebLink, Var.instagramAppLink, MobileUtility.CheckInstagram(), The.guiControl.UnlockSkinSocial);
                    break;
                case ChallengeType.Facebook:
                    The.guiControl.UseSocial(Var.facebookWebLink, Var.facebookAppLinkAndroid, MobileUtility.CheckFacebook(), The.guiControl.UnlockSkinSocial);
                    break;
                // Only Twitter reaches this branch, because the enclosing condition admits just
                // the three social types.
                default:
                    The.guiControl.UseSocial(Var.twitterWebLink, Var.twitterAppLink, MobileUtility.CheckTwitter(), The.guiControl.UnlockSkinSocial);
                    break;
            }
        }
        else if (currentSkin.buyForRealCurrency)
        {
            // This branch only starts the store purchase and does not unlock the skin here.
            The.purchaser.BuyBoat(currentSkin.androidPurchaseString, 0, 0, button.transform);
        }
        else if (Var.secondCurrency >= currentSkin.price)
        {
            // BuySkin deducts the price and unlocks the skin; the tile effect and info refresh
            // then show the new owned state.
            BuySkin(currentSkin, true);
            ShowUnlockEffect();
            RefreshShipInfo();
        }
    }

	void LateUpdate()
    {

        // Each frame, the element nearest the scroll centre becomes the current skin. Ship info is
        // rebuilt only when that element changes.
        if (scrollRect.closestElement != null && scrollRect.closestElement.gameObject)
        {
            UIShipSkin skin = scrollRect.closestElement.gameObject.GetComponent<UIShipSkin>();
            // Info is rebuilt only on the first pick or when a different tile reaches the centre.
            // This keeps RefreshShipInfo out of every frame.
            if (!currentSkin || skin != currentUISkin)
            {
                currentUISkin = skin;
                currentSkin = skin.skin;
                RefreshShipInfo();
            }
            // The dot glides a fraction of the way toward its target each frame instead of
            // jumping.
            positionDot.anchoredPosition = Vector2.Lerp(positionDot.anchoredPosition, distanceDotTarget, Time.deltaTime * 7f);
        }
    }

    public void UpdatePositionBar(UIShipSkin skin)
    {
        int skinPos = generatedSkins.IndexOf(skin);

        // The dot's centre spans from half its width to the bar width minus half its width. For
        // example, with a 400 bar, a 40 dot, 10 ships and index 3: 3 * 360 / 9 + 20 = 140.
        distanceDotTarget = new Vector2((((skinPos * (positionBar.sizeDelta.x - positionDot.sizeDelta.x)) / (shipCount - 1)) + (positionDot.sizeDelta.x / 2f)),
            positionDot.anchoredPosition.y);

        // When the list wraps from the last ship to the first, the dot snaps to the left end at
        // once rather than sliding across the whole bar.
        if (skinPos == 0 && previousPosition == shipCount - 1)
        {            
            positionDot.anchoredPosition = new Vector2(positionDot.sizeDelta.x / 2f, positionDot.anchoredPosition.y);
        }


        // This is the mirror case: a wrap from the first ship to the last snaps the dot to the
        // right end.
        if (skinPos + 1 == shipCount && previousPosition == 0)
        {            
            positionDot.anchoredPosition = new Vector2((positionBar.sizeDelta.x - positionDot.sizeDelta.x / 2f), positionDot.anchoredPosition.y);
        }

        previousPosition = skinPos;
    }
	
	public override void Close(bool useAnimation = true)
    {
        base.Close(useAnimation);
        ClearSkins();
        Var.SaveShopData();
        The.guiControl.UnhideProgressBar();

        // The main screen badge turns on when any skin, secret ones included, is unbought and
        // priced at or below the gem balance. For example, 300 gems and an unbought skin priced
        // 250 turn it on.
        bool available = false;
        foreach (ShipSkin skin in The.gameLogic.shipSkins)
        {
            if (!Var.boughtShips.Contains(skin.name) && Var.secondCurrency >= skin.price)
            {
                available = true;
                break;
            }
        }

        The.guiControl.mainScreen.shopExclamationMark.SetActive(available);
    }
    public void BuySkinAfterSocial(ShipSkin skin)
    { 
        // This is the social unlock path. It plays the unlock effect on the centred tile, so it
        // relies on currentUISkin being the skin just unlocked.
        Audio.PlayClip(The.sound.socialUnlock, 1);
        UnlockSkin(skin);       
        currentUISkin.Unlock();
        RefreshShipInfo();
    }	
    public void SelectBoatToPlay(){               
        SwitchSkin(currentSkin);
        MenuScreen.Open(The.guiControl.mainScreen);
        Vibration.Impact();

        // An owned skin becomes the saved selection. A skin that is not owned is only set as the
        // temporary ship, which leaves the saved choice untouched.
        if (Var.boughtShips.Contains(currentSkin.name))
            Var.selectedShipName = currentSkin.name;
        else
            Var.tempSelectedShip = currentSkin.name;

        Var.SaveData();        
    }

    public void TryBoatSelected()
    {
        // In the Ready state the current skin is tried at once. In the GameOver state the skin
        // named by tryBoat is tried and the game is reset.
        if (The.gameLogic.gameState == GameState.Ready)
        {
            trySkin = currentSkin;
            Var.tempSelectedShip = currentSkin.name;            

            if (currentUISkin)
            {
                currentUISkin.Unlock();
            }
            // The tryShip flag stays on the ShipSkin after trySkin is cleared, and RefreshShipInfo
            // reads it to show the play button.
            trySkin.tryShip = true;
            trySkin = null;

            RefreshShipInfo();

            The.guiControl.shopMenu.SelectBoatToPlay();

            if (The.guiControl.storeMenu.open)
            {
                MenuScreen.Open(The.guiControl.mainScreen);
                The.guiControl.EnableInteractivity();
            }

        }
        else if (The.gameLogic.gameState == GameState.GameOver)
        {
            if (tryBoat != null )
            {
                // Looks the skin up by name; the first match wins.
                foreach (ShipSkin skin in The.gameLogic.shipSkins)
                {
                    if (skin.name == tryBoat)
                    {
                        trySkin = skin;
                        break;
                    }
                }

                Var.tempSelectedShip = tryBoat;

                trySkin.tryShip = true;

                // The game-over screen has already added the run's score to the total, so it is
                // only zeroed here.
                Var.score = 0;

                tryBoat = null;

                The.guiControl.ShowBlocker("Connecting..");
                The.guiControl.ResetGame();
            }
        }
    }

    public void ShowUnlockEffect()
    {
        if (!currentUISkin)
            return;

        currentUISkin.Unlock();
    }

    public void BuySkin(ShipSkin targetSkin, bool boughtForGems)
    {
        // Pass boughtForGems false for a skin paid for some other way. Then no gems are deducted,
        // and only sound, haptics and the unlock happen.
        Audio.PlayClip(The.sound.perfectSound);

        if (boughtForGems)
        {
            Var.secondCurrency -= targetSkin.price;
            The.guiControl.RefreshCurrency();
        }

        Vibration.Notification(IosTapticFeedback.NotificationFeedback.Success);
        The.guiControl.Refresh();

        UnlockSkin(targetSkin);
    }

    public void UnlockSkin(ShipSkin targetSkin)
    {
        // The guard makes unlocking idempotent: a name is never added twice, and the analytics
        // event fires only on the first unlock. Shop data is saved even when nothing changed.
        if (targetSkin != null && !Var.boughtShips.Contains(targetSkin.name))
        {
            Var.boughtShips.Add(targetSkin.name);

                AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, targetSkin.shipTitle, 1, targetSkin.name);            
            
        }        
        Var.SaveShopData();

        // Tiles are refreshed only while the menu is open; Close clears generatedSkins anyway.
        if (open)
        {
            foreach (UIShipSkin skin in generatedSkins)
            {
                skin.Refresh();
            }
        }

        The.guiControl.UpdateOfflineCoinsPerH();
    }

    public UIShipSkin CreateShopObject(Transform parent, ShipSkin ship, CanvasGroup CGroup = null)
    {
        UIShipSkin newShipObject = Instantiate<UIShipSkin>(skinTemplate, parent);

        // Resetting the local transform places each clone at its parent's origin, whatever the
        // template's own placement.
        newShipObject.transform.localPosition = Vector3.zero;
        newShipObject.transform.localRotation = Quaternion.identity;
        newShipObject.transform.localScale = Vector3.one;
        newShipObject.gameObject.SetActive(true);

        if (CGroup != null)
        {
            newShipObject.parentCanvas = CGroup;
        }

        // The GameObject is named after the ShipSkin; Refresh finds the element to jump to by
        // comparing these names.
        newShipObject.gameObject.name = ship.name;
        newShipObject.Setup(ship);

        return newShipObject;
    }

    public void Refresh()
    {
        ClearSkins();
        shipCount = 0;

        // The list jumps to the player's current skin unless the loop below finds a better target.
        string skinName = The.playerControl.currentSkin.gameObject.name;

        foreach (ShipSkin skin in The.gameLogic.shipSkins)
        {
            if (skin.isSecret && !Var.boughtShips.Contains(skin.name))
                continue;

            shipCount++;

            // Only the first unowned skin that costs gems, is affordable and is not social
            // replaces the target, because skinName no longer matches the player's skin after
            // that. For example, with 300 gems and unowned skins priced 500 then 200, the list
            // opens on the 200 skin.
            if (!Var.boughtShips.Contains(skin.name) && Var.secondCurrency >= skin.price 
                && skin.buyForRealCurrency == false && skinName == The.playerControl.currentSkin.gameObject.name 
                && skin.challengeType != ChallengeType.Instagram 
                && skin.challengeType != ChallengeType.Twitter 
                && skin.challengeType != ChallengeType.Facebook)
            {
                skinName = skin.name;
            }
            generatedSkins.Add(CreateShopObject(scrollRect.transform, skin, shipCanvasGroup));
        }
        scrollRect.BuildList();
        scrollRect.scrollSpeed = 0;
        for (int i = 0; i < 4; i++)
        {
            scrollRect.AdjustElements(false);
        }

        // The list jumps to the first element whose name matches; if none matches, no jump is
        // made.
        foreach(InfiniScrollRect.ListElement element in scrollRect.listElements)
        {
            if(element.gameObject.name == skinName)
            {
                scrollRect.JumpToElement(element);
                break;
            }
        }

        RefreshShipInfo();

        foreach(UIShipSkin skin in generatedSkins)
        {
            skin.Refresh();
        }
    }

    public void RefreshShipInfo()
    {
        // The counter reads like "3/10". Bought secret skins count on both sides, because once
        // bought they are listed.
        shipCountText.text = Var.boughtShips.Count + "/" + shipCount;

        // With no current skin, only the counter is updated.
        if (!currentSkin)
            return;

        The.shopMenu.UpdatePositionBar(currentUISkin);
        description.gameObject.SetActive(false);
        if (Var.boughtShips.Contains(currentSkin.name))
        {
            description.text = "Ship unlocked!";
        }
        else
        {
            description.text = Challenges.GetDescription(currentSkin.challengeType, currentSkin.challengeValue);
        }
        
        // Every content block and the try and play buttons are switched off first, so each branch
        // below turns on only what it needs.
        playButtonContent.SetActive(false);
        buyButtonContent.SetActive(false);
        socialButtonContent.SetActive(false);

        button.gameObject.SetActive(true);
        middleText.gameObject.SetActive(false);

        tryButton.SetActive(false);
        playButton.SetActive(false);

        bool showBounceAnimOnShopMenu = false;

        if (Var.boughtShips.Contains(currentSkin.name))
        {
            playButtonContent.SetActive(true);


            var state = button.spriteState;
            state.pressedSprite = playPressedBtn;
            button.spriteState = state;
            button.GetComponent<Image>().sprite = playBtn;

            button.interactable = true;
        }
        else
        {
            bool isSocial = (currentSkin.challengeType == ChallengeType.Instagram || currentSkin.challengeType == ChallengeType.Twitter || currentSkin.challengeType == ChallengeType.Facebook);


            button.GetComponent<Image>().sprite = GetBtnSprite(currentSkin.challengeType);
            var state = button.spriteState;
            state.pressedSprite = GetPressedBtnSprite(currentSkin.challengeType);
            button.spriteState = state;

            Debug.Log("name: " + currentSkin.name + " player: " + The.playerControl.currentSkin.name);

            // The try button appears only for a skin with powers that is neither the player's
            // current skin nor the temporary ship.
            tryButton.SetActive(currentSkin.HasPowers() && currentSkin.name != The.playerControl.currentSkin.name && currentSkin.name != Var.tempSelectedShip);
      
            if(tryButton.activeSelf)
            {
                // Trying depends on an interstitial ad, so the button can be pressed only when
                // Heyzap reports one available.
                tryButton.GetComponent<Button>().interactable = Heyzap.HZInterstitialAd.IsAvailable();
            }
            // A skin already marked by TryBoatSelected shows the play button.
            playButton.SetActive(currentSkin.HasPowers() && currentSkin.tryShip);
                       

            if (isSocial)
            {
                socialButtonContent.SetActive(true);
                socialText.text = GetBtnText(currentSkin.challengeType);
                socialIcon.sprite = GetIcon(currentSkin.challengeType);

                // A social unlock needs the network, so the button is disabled when the device is
                // unreachable.
                button.interactable = (Application.internetReachability != NetworkReachability.NotReachable);
                
            }
            else
            {
                buyButtonContent.SetActive(true);
                // For coin skins, GetBtnText also writes priceText itself.
                priceText.text = GetBtnText(currentSkin.challengeType);

                coinIconHolder.SetActive(!currentSkin.buyForRealCurrency);

                if (currentSkin.buyForRealCurrency)
                {
                    string price = null;      
                    price = The.purchaser.GetPrice(currentSkin.androidPurchaseString);
                        
                    // An empty or missing store price shows "BUY" instead.
                    if(price == null || price.Trim() == string.Empty)
                    {
                        price = "BUY";
                    }

                    priceText.text = price;
                }
                else
                {
                    // Only an affordable gem skin raises the exclamation mark; social and store
                    // skins never do.
                    if (Var.secondCurrency >= currentSkin.price)
                    {
                        showBounceAnimOnShopMenu = true;
                    }
                }

                // A store skin is always purchasable. A gem skin is purchasable only when
                // affordable; for example, 150 gems against a price of 200 gives the inactive coin
                // and a disabled button.
                if (Var.secondCurrency >= currentSkin.price || currentSkin.buyForRealCurrency)
                {
                    coinIcon.sprite = activeCoinSprite;
                    button.interactable = true;
                }
                else
                {
                    coinIcon.sprite = inactiveCoinSprite;
                    button.interactable = false;
                }
            }
        }

        if (showBounceAnimOnShopMenu)
        {
            exclamationMark.gameObject.SetActive(true);
        } else
        {
            exclamationMark.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This and the next two lookups map each social type to its art; every other type falls back
    /// to the coin or play sprites.
    /// </summary>
    Sprite GetIcon(ChallengeType type)
    {
        switch(type)
        {
            case ChallengeType.Instagram:
                return instagramIcon;
            case ChallengeType.Facebook:
                return facebookIcon;
            case ChallengeType.Twitter:
                return twitterIcon;
            default:
                return activeCoinSprite;
        }
    }

    Sprite GetBtnSprite(ChallengeType type)
    {
        switch (type)
        {
            case ChallengeType.Instagram:
                return instagramBtn;
            case ChallengeType.Facebook:
                return facebookBtn;
            case ChallengeType.Twitter:
                return twitterBtn;
            default:
                return playBtn;
        }
    }

    string GetBtnText(ChallengeType type)
    {
        switch (type)
        {
            case ChallengeType.Instagram:
                return "FOLLOW";
            case ChallengeType.Facebook:
                return "LIKE";
            case ChallengeType.Twitter:
                return "FOLLOW";
            default:
                // The default branch formats currentSkin.price, whatever type was passed, and
                // writes priceText as a side effect.
                string stringPrice = Rennotra.Math.Math.GetNumberWithSuffix(currentSkin.price, 1, false, Var.suffixSize);
                priceText.text = stringPrice;
                return stringPrice;
        }
    }

    Sprite GetPressedBtnSprite(ChallengeType type)
    {
        switch (type)
        {
            case ChallengeType.Instagram:
                return instagramPressedBtn;
            case ChallengeType.Facebook:
                return facebookPressedBtn;
            case ChallengeType.Twitter:
                return twitterPressedBtn;
            default:
                return playPressedBtn;
        }
    }

    void SwitchSkin(ShipSkin newSkin)
    {
        The.playerControl.SetSkin(newSkin);

        // A LuckyFind boat rolls the mystery box run for this run. With a chance of 25, the run is
        // flagged whenever a random draw from 0 to 100 is at most 25, so about one run in four.
        if (newSkin.HasSpecificPower(BoatPower.Type.LuckyFind))
        {
            Var.mysteryBoxRun = (Var.mysteryBoxPowerChance >= UnityEngine.Random.value * 100f);
            Debug.LogError("Mystery box run: " + Var.mysteryBoxRun);
        }

        // The player is set to height 2 before the Appear trigger plays.
        Vector3 pos = The.playerControl.transform.position;
        pos.y = 2;
        The.playerControl.transform.position = pos;
        The.playerControl.currentSkin.animator.SetTrigger("Appear");
    }

    void OnValidate()
    {
        if (!Application.isPlaying)
        {
            // OnValidate runs in the editor; outside play mode it copies each power type's enum
            // name into Name.
            foreach(PowerIcon icon in powerIcons)
            {
                icon.Name = icon.powerType.ToString();
            }
        }
    }

    public void ClearSkins()
    {
        // Nothing to destroy, so the scroll list is also left untouched.
        if (generatedSkins == null || generatedSkins.Count == 0)
            return;

        foreach (UIShipSkin skin in generatedSkins)
        {
            Destroy(skin.gameObject);
        }

        generatedSkins.Clear();
        // Empties the scroll list's element records after the tile objects are destroyed.
        scrollRect.RemoveAllElements();
    }
}
