/*
 * Fills a store card from its offer data and carries out its purchase. Refresh sets the card's
 * sprites, reward texts, piles and boat model, and shows the single button that matches
 * buttonType. Buy acts on that same buttonType: a store purchase, free timed gems, gems after a
 * rewarded ad, or a boat bought with gems. The gem paths refresh the store menu afterwards.
 */
using UnityEngine;
using Math = Rennotra.Math.Math;

/// <summary>
/// The card's contents from its offer, and its buy button for each kind of offer.
/// </summary>
public partial class StoreCard
{
	/// <summary>
	/// Redraws the card: background and border of its colour, the rewards and piles, the boat of a
	/// skin offer, and the button of its button type with the price.
	/// </summary>
	public void Refresh()
	{
		// With no matching colour the old sprites stay; with several matches the last one wins.
		foreach (StoreScreen.CardBackground background in The.guiControl.storeMenu.cardBackgrounds)
		{
			if (background.color == colorType)
			{
				backgroundImage.sprite = background.backgroundSprite;
				borderImage.sprite = background.borderSprite;
			}
		}
		popularGraphics.SetActive(isPopular && design != Design.Wide);
		bigPopularGraphics.SetActive(isPopular && design == Design.Wide);
		removeAdsGraphics.SetActive(data.removeAds);

		gemsRewardHolder.SetActive(data.gems > 0);
		// One decimal place is used once a suffix applies: 1500 reads +1.5K, while 950 reads +950,
		// because numbers below 1000 drop their decimals.
		gemsRewardText.text = "+" + Math.GetNumberWithSuffix(data.gems, 1);
		coinsRewardHolder.SetActive(data.coins > 0);
		coinsRewardText.text = "+" + Math.GetNumberWithSuffix(data.coins, 1);
		rewardSeperator.SetActive(data.gems > 0 && data.coins > 0);
		rewardBoatSeperator.SetActive(data.skin != null && (data.gems > 0 || data.coins > 0));
		for (int i = 0; i < coinPiles.Length; i++)
		{
			// Only the pile at index level, clamped into the array, is shown, and only for a
			// coins-only offer. For example, level 5 with three piles shows pile 2.
			coinPiles[i].SetActive(data.coins > 0 && data.gems == 0 && i == Mathf.Clamp(level, 0, coinPiles.Length - 1));
		}
		for (int i = 0; i < gemPiles.Length; i++)
		{
			gemPiles[i].SetActive(data.gems > 0 && data.coins == 0 && i == Mathf.Clamp(level, 0, gemPiles.Length - 1));
		}
		gemsAndCoinsPile.SetActive(data.gems > 0 && data.coins > 0);

		boatNameText.text = data.skin != null ? data.skin.shipTitle : data.removeAds ? "No Ads" : string.Empty;
		// The boat is spawned once, while spawnedBoat is empty, and later refreshes reuse it. Its
		// mesh renderers, inactive ones included, are added to rends.
		if (data.skin != null && spawnedBoat == null)
		{
			spawnedBoat = Instantiate(data.skin, boatHolder).transform;
			spawnedBoat.localPosition = data.skin.uiOffset;
			spawnedBoat.localRotation = Quaternion.identity;
			spawnedBoat.localScale = Vector3.one * data.skin.uiScale;
			rends.AddRange(spawnedBoat.GetComponentsInChildren<MeshRenderer>(true));
			if (data.skin.powers.Count > 0)
			{
				powerDescription.SetPower(data.skin.powers[0]);
			}
		}
		boatGraphics.gameObject.SetActive(data.skin != null);
		powerDescription.gameObject.SetActive(data.skin != null && data.skin.HasPowers());

		normalBuyButton.gameObject.SetActive(buttonType == ButtonType.Normal);
		freeButton.gameObject.SetActive(buttonType == ButtonType.Free);
		watchAdButton.gameObject.SetActive(buttonType == ButtonType.WatchAd);
		buyWithGemsButton.gameObject.SetActive(buttonType == ButtonType.BuyWithGems);
		tryNowButton.gameObject.SetActive(false);
		gemIconImage.gameObject.SetActive(buttonType == ButtonType.BuyWithGems);
		priceText.text = GetPriceText();
		gemsPriceText.text = GetPriceText();
		if (buttonType == ButtonType.BuyWithGems && data.skin != null)
		{
			// The gem button stays visible but can be pressed only when the player has enough
			// second currency.
			buyWithGemsButton.interactable = Var.secondCurrency >= data.skin.price;
		}
		timerHolder.SetActive(false);
		timerCoroutine = null;
		exclamationCircle.SetActive(buttonType == ButtonType.Free || buttonType == ButtonType.WatchAd);
	}

	/// <summary>
	/// The buy button: a store purchase for money (gem packs, remove ads, a boat), the free gems once
	/// their wait is over, gems after a rewarded ad, or a boat for gems.
	/// </summary>
	public void Buy()
	{
		switch (buttonType)
		{
			case ButtonType.Normal:
				if (data.removeAds)
				{
					The.purchaser.BuyRemoveAds(data.coins, data.gems, transform);
				}
				else if (data.skin != null)
				{
					The.purchaser.BuyBoat(data.skin.androidPurchaseString, data.coins, data.gems, transform);
				}
				else
				{
					The.purchaser.BuyConsumable(data.purchaseIdAndroid, data.coins, data.gems, transform);
				}
				break;
			case ButtonType.Free:
				// Gems come only once TimedGemsWaitTimeHours() is greater than the offer's wait;
				// otherwise the press does nothing. SetGemTime runs before the gems are given.
				if (data.timedOffer && The.guiControl.storeMenu.TimedGemsWaitTimeHours() > data.offerWaitTimeHours)
				{
					The.guiControl.storeMenu.SetGemTime();
					GiveGems(data.gems);
				}
				break;
			case ButtonType.WatchAd:
				// The daily limit is checked before the ad is shown. The count and the gems change
				// only inside the callback.
				if (Var.gemsForAdsToday < Var.gemsForAdsDayMax)
				{
					Ads.ShowRewarded(delegate
					{
						Var.gemsForAdsToday++;
						GiveGems(data.gems);
					});
				}
				break;
			case ButtonType.BuyWithGems:
				// The price is checked again here, as well as in the button state that Refresh
				// sets.
				if (data.skin != null && Var.secondCurrency >= data.skin.price)
				{
					The.shopMenu.BuySkin(data.skin, true);
					The.guiControl.storeMenu.Refresh();
				}
				break;
		}
	}

	private void GiveGems(int gems)
	{
		The.guiControl.StartCoroutine(The.guiControl.CoinFlyEffect(transform.position, The.guiControl.secondaryCurrencyText.transform, false, 20, CurrencyType.Secondary));
		GuiControl.AddGems(gems);
		The.guiControl.storeMenu.Refresh();
	}
}
