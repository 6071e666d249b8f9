using Heyzap;
using UnityEngine;
using UnityEngine.SceneManagement;
using Math = Rennotra.Math.Math;

/// <summary>
/// The run's flow: start, game over with its results and offers, the rewards, and the reset into
/// the next run; and the handlers of the buttons that need code.
/// </summary>
public partial class GuiControl
{
	/// <summary>
	/// A touch on the menu starts the run: every boat starts moving and the in-game screen opens.
	/// </summary>
	public void StartGame()
	{
		The.gameLogic.gameState = GameState.Gameplay;
		foreach (Pawn pawn in The.gameLogic.pawns.ToArray())
		{
			pawn.StartMoving();
		}
		MenuScreen.CloseAll(false, true);
		MenuScreen.Open(inGameScreen, true);
		HideCurrency();
		UnhideProgressBar();
		racePositionText.gameObject.SetActive(Var.tutorialCompleted);
		UpdatePositionText();
	}

	/// <summary>
	/// Ends the run. After the delay comes the revive offer (once a run, on a crash), else the lucky
	/// find when a box was collected, else the game-over screen.
	/// </summary>
	public void GameOver(GameOverType type, float delay = 0f)
	{
		The.gameLogic.gameState = GameState.GameOver;
		The.gameLogic.gameOverType = type;
		LeanTween.delayedCall(delay, delegate
		{
			if (type == GameOverType.Crash && !reviveShown && Var.tutorialCompleted && HZIncentivizedAd.IsAvailable())
			{
				ShowRevive();
			}
			else if (Var.mysteryBoxCollected && !luckyFindShown)
			{
				luckyFindShown = true;
				MenuScreen.Open(luckyFindScreen, true);
				EnableInteractivity();
			}
			else
			{
				ShowGameOver(type, true);
			}
		});
	}

	private void ShowRevive()
	{
		reviveShown = true;
		MenuScreen.Open("RevivePopup", true);
		EnableInteractivity();
		reviveBar.fillAmount = 1f;
		// The offer runs out with the bar; then the game-over screen follows.
		reviveID = LeanTween.value(gameObject, delegate (float val)
		{
			reviveBar.fillAmount = val;
		}, 1f, 0f, 4f).setUseEstimatedTime(true).setOnComplete(CancelRevive).id;
	}

	public void ReviveButton()
	{
		LeanTween.cancel(reviveID);
		Ads.ShowRewarded(delegate
		{
			MenuScreen.Close("RevivePopup", false, true);
			Var.interstitialCount -= Var.interstitialRewardedReduction;
			The.gameLogic.gameState = GameState.Gameplay;
			The.gameLogic.gameOverType = GameOverType.None;
			The.playerControl.ResetPlayer(The.playerControl.transform.position.z);
		});
	}

	/// <summary>
	/// The game-over screen: the run's totals, stats and bests once a run, the offers, and the coin
	/// count.
	/// </summary>
	public void ShowGameOver(GameOverType type, bool animate)
	{
		PlayerControl player = The.playerControl;
		bool finished = type == GameOverType.WinRace || type == GameOverType.LoseRace;
		if (!scoreAdded)
		{
			scoreAdded = true;
			AddRunToTotals(type, finished);
		}
		// A run that moved a mission shows the missions first, once, so their bars rise and pay;
		// closing them comes back here through CloseChallengeCompletePopup.
		if (!challangesShow && MissionsMoved())
		{
			challangesShow = true;
			MenuScreen.CloseAll(false, true);
			MenuScreen.Open(missionScreen, true);
			EnableInteractivity();
			return;
		}
		MenuScreen.CloseAll(false, true);
		MenuScreen.Open(gameOverMenu, animate);
		EnableInteractivity();
		UnhideCurrency();

		GameOverTitle.text = type == GameOverType.WinRace ? "YOU WON!" : finished ? "FINISHED" : "CRASHED";
		gameOverFirstPlaceHolder.SetActive(type == GameOverType.WinRace);
		gameOverPlaceHolder.SetActive(type == GameOverType.LoseRace);
		gameOverCrashedHolder.SetActive(!finished);
		string place = player.racePosition + Math.GetLastIntegerSuffix(player.racePosition);
		GameOverFirstPlaceDesc.text = place + " place";
		GameOverSimplePlaceDesc.text = place + " place";
		gameOverCrashDesc.text = The.gameLogic.initialCrashType == Pawn.SpecificCrashType.Sinking ? "Sunk" : "Crashed";
		GameOverDistance.text = (player.distance * 10) + "m";
		SetTotalScoreText(0);
		GameOverDoubleText.text = "+" + Math.GetNumberWithSuffix(GetDoubleScoreAmount(), 2, false, Var.suffixSize);
		GameOverDoubleButton.interactable = !usedDouble && Var.score >= 1 && HZIncentivizedAd.IsAvailable();
		GameOverPointsButton.interactable = true;
		GameOverDoubleShine.SetActive(GameOverDoubleButton.interactable);
		RefreshCurrency();
		ChooseOffers();
		StartCoroutine(GameOverCoinCountSequence(type));
		Var.SaveData();
	}

	private bool MissionsMoved()
	{
		foreach (MissionObjectUI mission in missionScreen.missions)
		{
			if (!mission.complete && System.Math.Min(mission.challangeCompleteValue, Challenges.GetProgress(mission.challenge)) > mission.challangeCurrentValue)
			{
				return true;
			}
		}
		return false;
	}

	private void AddRunToTotals(GameOverType type, bool finished)
	{
		PlayerControl player = The.playerControl;
		if (finished)
		{
			Var.score += The.gameLogic.placeBonuses[Mathf.Clamp(player.racePosition - 1, 0, The.gameLogic.placeBonuses.Length - 1)];
			Var.timesFinished++;
			Var.timesFinishedTotal++;
			Var.bestRacePosition = Mathf.Min(Var.bestRacePosition, player.racePosition);
		}
		if (type == GameOverType.WinRace)
		{
			Var.timesWon++;
			Var.timesWonTotal++;
		}
		if (type == GameOverType.LoseRace)
		{
			Var.lostRaceCount++;
		}
		Var.lastRaceWasLost = type != GameOverType.WinRace;
		Var.gameCount++;
		Var.coinsEarned += (int)Var.score;
		Var.coinsEarnedTotal += (int)Var.score;
		Var.totalScore += Var.score;
		Var.bestDistance = System.Math.Max(Var.bestDistance, player.distance * 10);
		Var.bestTravelDistance = System.Math.Max(Var.bestTravelDistance, player.transform.position.z);
		Var.bestFlipsInRun = Mathf.Max(Var.bestFlipsInRun, player.totalFlipCount);
		Var.bestEndOfRunScore = System.Math.Max(Var.bestEndOfRunScore, Var.score);
		GameLogic.OnAddScoreToLeaderborad((long)Var.bestEndOfRunScore);
		PaceInterstitial(player, finished);

		if (!Var.tutorialCompleted)
		{
			Var.tutorialCompleted = true;
			gameOverTutorialHolder.SetActive(true);
		}
		else if (type == GameOverType.WinRace)
		{
			Var.startingLevel++;
			Var.timesUpgradedInLevel = 0;
			LevelUpEffects();
		}

		// The next menu offers the boat this run tried, or the ducky after sinking again and again.
		ShipSkin tried = The.gameLogic.GetSkinByName(Var.tempSelectedShip);
		if (tried && !Var.boughtShips.Contains(tried.name))
		{
			Var.triedShipName = tried.name;
			Var.needsSpecialBoatPopup = true;
		}
		else if (Var.sinkInARow >= Var.sinksNeededForDucky && !Var.boughtShips.Contains(specialBoatPopup.duckySkin.name))
		{
			Var.triedShipName = specialBoatPopup.duckySkin.name;
			Var.needsSpecialBoatPopup = true;
		}
		Var.tempSelectedShip = null;
		if (type == GameOverType.WinRace && Var.startingLevel >= Var.rateUsLevel && !Var.rateUsPopUpShown)
		{
			Var.needsRateUsPopup = true;
		}
	}

	/// <summary>
	/// Each run adds to the interstitial count by how far it got; at the frequency an interstitial
	/// shows and the count starts again.
	/// </summary>
	private void PaceInterstitial(PlayerControl player, bool finished)
	{
		if (!Var.tutorialCompleted)
		{
			return;
		}
		float progress = Mathf.Clamp01((float)((player.transform.position.z - Var.levelDistanceStart) / Var.levelCompleteDistance));
		int gain;
		if (finished)
		{
			gain = Var.interstitialGain100 + Var.interstitialBigRaceBonus;
		}
		else if (progress < 0.05f)
		{
			gain = Var.interstitialSmallGain;
		}
		else if (progress < 0.2f)
		{
			gain = Var.interstitialGain0to20;
		}
		else if (progress < 0.4f)
		{
			gain = Var.intersitialGain20to40;
		}
		else if (progress < 0.6f)
		{
			gain = Var.interstitialGain40to60;
		}
		else if (progress < 0.8f)
		{
			gain = Var.interstitialGain60to80;
		}
		else
		{
			gain = Var.interstitialGain80to100;
		}
		Var.interstitialCount += gain;
		if (Var.interstitialCount >= Var.interstitialFrequency && Var.adsEnabled && !Cheats.noAds)
		{
			Var.interstitialCount = 0;
			interstitialShown = true;
			Ads.ShowInterstitial();
		}
	}

	/// <summary>
	/// The offers, each by its own AdRule chance: the ducky after enough sinks, else trying a boat
	/// with powers or buying one for gems; gems for an ad; gems for a follow; removing ads.
	/// </summary>
	private void ChooseOffers()
	{
		gameOverDuckyButton.SetActive(false);
		gameOverTryBoatButton.SetActive(false);
		gameOverBuyBoatButton.SetActive(false);
		gameOverGemsForAdsButton.SetActive(false);
		gameOverGemsForFollowButton.SetActive(false);
		freeUpgradeButton.SetActive(false);
		gameOverRemoveAdsButton.gameObject.SetActive(false);
		if (!Var.tutorialCompleted || gameOverTutorialHolder.activeSelf)
		{
			return;
		}
		ShipSkin tryBoat = GetTryBoat();
		gameOverSkinToBuy = GetAffordableBoat();
		if (Var.sinkInARow >= Var.sinksNeededForDucky && !Var.boughtShips.Contains(specialBoatPopup.duckySkin.name))
		{
			gameOverDuckyButton.SetActive(true);
		}
		else if (tryBoat != null && Random.value < Var.AdRule_tryBoatPercentage && HZInterstitialAd.IsAvailable())
		{
			SetupTryBoatButton(tryBoat);
		}
		else if (gameOverSkinToBuy != null && Random.value < Var.AdRule_boatsForGemsPercentage)
		{
			SetupBuyBoatButton(gameOverSkinToBuy);
		}
		if (Var.gemsForAdsToday < Var.gemsForAdsDayMax && Random.value < Var.AdRule_adForGemsPercentage && HZIncentivizedAd.IsAvailable())
		{
			gameOverGemsForAdsButton.SetActive(true);
			gameOverGemsForAdText.text = "+" + Var.gemsForAd + " Gems";
		}
		else if ((Var.TelbetorFollowAvailable() || Var.RennotraFollowAvailable()) && Random.value < Var.AdRule_gemsForSocialPercentage)
		{
			SetupGemsForSocialButton();
		}
		if (Var.adsEnabled && Random.value < Var.AdRule_removeAdsPercentage)
		{
			gameOverRemoveAdsButton.gameObject.SetActive(true);
			gameOverRemoveAdsButton.interactable = true;
			GameOverRemoveAdsShine.SetActive(true);
		}
		freeUpgradeButton.SetActive(Var.gameCount >= Var.gamesToFreeUpgrade && !Var.upgradeForAdUsed && HZIncentivizedAd.IsAvailable());
		RandomChooseSocialButton();
	}

	/// <summary>
	/// Collects the run's coins doubled after a rewarded ad.
	/// </summary>
	public void DoubleCoinsButton()
	{
		if (usedDouble || coinsCollected)
		{
			return;
		}
		Ads.ShowRewarded(delegate
		{
			usedDouble = true;
			Var.interstitialCount -= Var.interstitialRewardedReduction;
			double doubled = GetDoubleScoreAmount();
			Var.totalScore += doubled - Var.score;
			Var.score = doubled;
			CollectPoints(true);
		});
	}

	public void GemsForAdButton()
	{
		Ads.ShowRewarded(delegate
		{
			gameOverGemsForAdsButton.SetActive(false);
			Var.gemsForAdsToday++;
			Var.interstitialCount -= Var.interstitialRewardedReduction;
			StartCoroutine(CoinFlyEffect(gameOverGemsForAdsGem.position, secondaryCurrencyText.transform, false, 20, CurrencyType.Secondary));
			AddGems(Var.gemsForAd);
		});
	}

	/// <summary>
	/// One upgrade level for free after a rewarded ad: the first upgrade the coins don't cover.
	/// </summary>
	public void FreeUpgradeButton()
	{
		Ads.ShowRewarded(delegate
		{
			freeUpgradeButton.SetActive(false);
			Var.upgradeForAdUsed = true;
			Var.interstitialCount -= Var.interstitialRewardedReduction;
			foreach (UpgradeButton upgrade in mainScreen.upgradeButtons)
			{
				if (Var.totalScore < Var.GetUpgradePrice(upgrade.GetLevel()))
				{
					upgrade.AddUpgrade(true);
					break;
				}
			}
			Var.SaveData();
		});
	}

	/// <summary>
	/// Buys the offered boat: for gems at once, or through the store when it is sold for money.
	/// </summary>
	public void BuyBoatButton()
	{
		if (gameOverSkinToBuy == null)
		{
			return;
		}
		if (gameOverSkinToBuy.buyForRealCurrency)
		{
			The.purchaser.BuyBoat(gameOverSkinToBuy.androidPurchaseString);
			return;
		}
		if (Var.secondCurrency < gameOverSkinToBuy.price)
		{
			return;
		}
		shopMenu.BuySkin(gameOverSkinToBuy, true);
		Var.selectedShipName = gameOverSkinToBuy.name;
		gameOverBuyBoatButton.SetActive(false);
		Var.SaveData();
	}

	/// <summary>
	/// Opens the special boat popup with the ducky.
	/// </summary>
	public void DuckyButton()
	{
		specialBoatPopup.shipSkin.skin = specialBoatPopup.duckySkin;
		MenuScreen.Open(specialBoatPopup, true);
		EnableInteractivity();
	}

	/// <summary>
	/// Buys the special popup's boat: through the store when it is sold for money, else for gems.
	/// </summary>
	public void SpecialBoatBuyButton()
	{
		ShipSkin skin = specialBoatPopup.shipSkin.skin;
		if (skin.buyForRealCurrency)
		{
			The.purchaser.BuyBoat(skin.androidPurchaseString, 0, 0, specialBoatPopup.transform);
			return;
		}
		if (Var.secondCurrency < skin.price)
		{
			return;
		}
		shopMenu.BuySkin(skin, true);
		specialBoatPopup.CompletePurchase();
	}

	/// <summary>
	/// An upgrade button on the menu: free after a rewarded ad while it shows the free offer, else
	/// bought for its price in coins.
	/// </summary>
	public void BuyUpgrade(UpgradeButton upgrade)
	{
		if (upgrade.freeAdGraphics.activeSelf)
		{
			Ads.ShowRewarded(delegate
			{
				Var.upgradeForAdUsed = true;
				upgrade.AddUpgrade(true);
				Var.SaveData();
			});
			return;
		}
		double price = Var.GetUpgradePrice(upgrade.GetLevel());
		if (Var.totalScore < price)
		{
			return;
		}
		Var.totalScore -= price;
		upgrade.AddUpgrade(false);
		Var.SaveData();
	}

	public void OfflineDoubleButton()
	{
		Ads.ShowRewarded(The.offlineBonus.AddDoublePoints);
	}

	public void LuckyFindDoubleButton()
	{
		Ads.ShowRewarded(luckyFindScreen.CollectDoubleConfirmed);
	}

	/// <summary>
	/// Into the next run: the session goes on, progress is saved and the scene loads again.
	/// </summary>
	public void ResetGame()
	{
		Var.firstRunInSession = false;
		Var.score = 0;
		Var.mysteryBoxRun = false;
		Var.SaveData();
		Var.SaveShopData();
		SceneManager.LoadScene("Game");
	}

	/// <summary>
	/// Redraws the currencies, the level, the upgrade buttons on screen and the best distance mark.
	/// </summary>
	public void Refresh()
	{
		RefreshCurrency();
		RefreshLevel();
		foreach (UpgradeButton upgrade in FindObjectsOfType<UpgradeButton>())
		{
			upgrade.Refresh();
		}
		RefreshBestDistance();
	}

	public void FacebookButton()
	{
		UseSocial(Var.facebookWebLink, Var.facebookAppLinkAndroid, MobileUtility.CheckFacebook(), delegate (bool appOpened)
		{
			EnableInteractivity();
		});
	}

	public void InstagramButton()
	{
		UseSocial(Var.instagramWebLink, Var.instagramAppLink, MobileUtility.CheckInstagram(), delegate (bool appOpened)
		{
			EnableInteractivity();
		});
	}
}
