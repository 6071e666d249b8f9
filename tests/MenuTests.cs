/*
 * Menu flows are driven by tapping named buttons and running timed commands, and each test checks
 * the resulting currencies, levels, owned boats and which screen is open. ShopAt and RateUsAtMenu
 * bring the game to a given screen before a test starts. MenuRuleTests calls menu, store and
 * purchase methods directly and checks their results without going through taps.
 */
using System.Linq;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>Opens the shop from the menu and browses to the named boat.</summary>
	Driver ShopAt(string boat)
	{
		Driver game = LaunchToMenu();
		game.Tap("ShopButton");
		game.Run("wait 0.5");
		BrowseTo(game, boat);
		return game;
	}

	/// <summary>Browses the shop with the held touch until the named boat is in the middle.</summary>
	static void BrowseTo(Driver game, string boat)
	{
		// The browse stops as soon as the wanted boat is centred, or after ten swipes; the assert
		// below turns a boat that is never reached into a clear failure.
		for (int i = 0; i < 10 && The.shopMenu.currentSkin.name != boat; i++)
		{
			game.Run("hold");
			game.Run("wait 0.1");
			// Each pass is one full swipe: press, drag 400 to the left, release, then wait for the
			// scroll to settle.
			game.Run("drag -400");
			game.Run("wait 0.1");
			game.Run("release");
			game.Run("wait 0.5");
		}
		Assert.Equal(boat, The.shopMenu.currentSkin.name);
	}

	[Fact]
	public void UpgradesAreBoughtWithCoins()
	{
		Var.totalScore = 250;
		Driver game = LaunchToMenu();

		// With 250 coins the upgrade costs 200, leaving 50, and earningLevel goes from 1 to 2.
		Assert.True(game.Tap("UpgradeEarnings"));
		Assert.Equal(2, Var.earningLevel);
		Assert.Equal(50, Var.totalScore);
		// With only 50 coins left this tap returns false and boostLevel stays at 1.
		Assert.False(game.Tap("UpgradeFlipBoost"));
		Assert.Equal(1, Var.boostLevel);
	}

	[Fact]
	public void TheFreeUpgradeComesAfterAnAd()
	{
		// Setting gameCount equal to gamesToFreeUpgrade puts the free upgrade on offer.
		Var.gameCount = Var.gamesToFreeUpgrade;
		Driver game = LaunchToMenu();
		game.Run("wait 0.5");
		// The ad count is read after the menu has settled, so the comparison below counts only the
		// ad shown for this tap.
		int ads = HZIncentivizedAd.shown;

		Assert.True(game.Tap("UpgradeEarnings"));
		game.Run("wait 0.5");

		Assert.Equal(ads + 1, HZIncentivizedAd.shown);
		Assert.Equal(2, Var.earningLevel);
		// totalScore staying at 0 shows the upgrade cost no coins.
		Assert.Equal(0, Var.totalScore);
		Assert.True(Var.upgradeForAdUsed);
	}

	[Fact]
	public void ABoatBoughtWithGemsStaysOwnedAtTheNextLaunch()
	{
		Var.secondCurrency = 200;
		Driver game = ShopAt("Speedboat");

		// The first tap buys the boat: 200 gems minus 150 leaves 50.
		Assert.True(game.Tap("BuyButton"));
		Assert.Equal(50, Var.secondCurrency);
		// A second tap on an owned boat selects it and closes the shop.
		Assert.True(game.Tap("BuyButton"));
		Assert.Equal("Speedboat", Var.selectedShipName);
		Assert.False(The.shopMenu.open);

		game = Launch();
		game.Run("wait 3");
		Assert.Contains("Speedboat", Var.boughtShips);
		Assert.Equal("Speedboat", The.playerControl.currentSkin.name);
	}

	[Fact]
	public void AfterTheShopIsReopenedBuyingTheSameBoatUnlocksItsTile()
	{
		Var.secondCurrency = 200;
		Driver game = ShopAt("Speedboat");
		// Escape closes the shop, and on reopening Speedboat is expected to still be the centred
		// boat.
		game.Run("key Escape");
		game.Tap("ShopButton");
		game.Run("wait 0.5");
		Assert.Equal("Speedboat", The.shopMenu.currentSkin.name);

		Assert.True(game.Tap("BuyButton"));

		// The tile checked is the one closest to the scroll centre, which is the boat just bought.
		UIShipSkin tile = The.shopMenu.scrollRect.closestElement.gameObject.GetComponent<UIShipSkin>();
		Assert.True(tile.buyEffect.gameObject.activeSelf);
	}

	[Fact]
	public void ABoatForMoneyEndsInThePurchaseError()
	{
		Driver game = ShopAt("Duck");

		Assert.True(game.Tap("BuyButton"));
		game.Run("wait 0.5");

		// A boat sold for money ends in the error popup, and the boat is not added to boughtShips.
		Assert.True(MenuScreen.GetByName("ErrorPopup").open);
		Assert.Equal("Purchase not completed", The.guiControl.errorText.text);
		Assert.DoesNotContain("Duck", Var.boughtShips);
		Assert.True(game.Tap("OkButton"));
		Assert.False(MenuScreen.GetByName("ErrorPopup").open);
	}

	[Fact]
	public void TryingABoatWithPowersTakesItIntoTheNextRun()
	{
		Driver game = ShopAt("Hovercraft");

		// Trying puts the boat on the player for the next run through tempSelectedShip without
		// adding it to boughtShips.
		Assert.True(game.Tap("TryButton"));

		Assert.Equal("Hovercraft", Var.tempSelectedShip);
		Assert.Equal("Hovercraft", The.playerControl.currentSkin.name);
		Assert.DoesNotContain("Hovercraft", Var.boughtShips);
	}

	[Fact]
	public void FollowingUnlocksTheSocialBoat()
	{
		Driver game = ShopAt("Sailboat");

		Assert.True(game.Tap("BuyButton"));
		game.Run("wait 1");

		Assert.Contains("Sailboat", Var.boughtShips);
		Assert.True(Var.telbetorInstagramFollow);
	}

	[Fact]
	public void TheStoreGivesFreeGemsAndGemsForAnAdButNothingUnpaid()
	{
		Driver game = LaunchToMenu();
		game.Tap("StoreButton");
		game.Run("wait 0.5");

		// Free gems can be taken once; the second tap below returns false.
		Assert.True(game.Tap("freeButton"));
		game.Run("wait 0.5");
		Assert.Equal(Var.gemsForTime, Var.secondCurrency);
		Assert.False(game.Tap("freeButton"));
		// Watching an ad adds gemsForAd and raises the daily ad counter to 1.
		Assert.True(game.Tap("watchAdButton"));
		game.Run("wait 0.5");
		Assert.Equal(Var.gemsForTime + Var.gemsForAd, Var.secondCurrency);
		Assert.Equal(1, Var.gemsForAdsToday);

		// An unpaid purchase shows the error text, leaves the gems unchanged and keeps ads
		// enabled.
		Assert.True(game.Tap("normalBuyButton"));
		game.Run("wait 0.5");
		Assert.Equal("Purchase not completed", The.guiControl.errorText.text);
		Assert.Equal(Var.gemsForTime + Var.gemsForAd, Var.secondCurrency);
		Assert.True(Var.adsEnabled);
	}

	[Fact]
	public void TheDailyBoatIsSoldOnce()
	{
		Var.secondCurrency = 1000;
		Driver game = LaunchToMenu();
		game.Tap("StoreButton");
		game.Run("wait 0.5");

		// 1000 gems minus the boat's 150 leaves 850; the second tap returns false and charges
		// nothing.
		Assert.True(game.Tap("buyWithGemsButton"));
		game.Run("wait 0.1");
		Assert.Contains("Speedboat", Var.boughtShips);
		Assert.Equal(850, Var.secondCurrency);
		Assert.False(game.Tap("buyWithGemsButton"));
		Assert.Equal(850, Var.secondCurrency);
	}

	/// <summary>The menu after a win that asks for a rating: the next scene opens the popup.</summary>
	Driver RateUsAtMenu()
	{
		Driver game = LaunchToMenu();
		// The flag is set after launch, and ResetGame then loads the scene that reads it and opens
		// the popup.
		Var.needsRateUsPopup = true;
		The.guiControl.ResetGame();
		game.Run("wait 1");
		Assert.True(MenuScreen.GetByName("RateUs").open);
		return game;
	}

	[Fact]
	public void RatingFillsTheStarsUpToTheTappedOneThenOpensTheStorePage()
	{
		Driver game = RateUsAtMenu();
		System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
		Debug.output = log.Add;
		RateUs rateUs = (RateUs)MenuScreen.GetByName("RateUs");
		// Rating before a star is chosen does nothing, so this tap returns false.
		Assert.False(game.Tap("RateButton"));

		Assert.True(game.Tap("Star4"));
		Assert.Equal(4, RateUs.rating);
		// Tapping the fourth star fills stars 1 to 4 and leaves the fifth empty.
		Assert.Equal(new[] { "fullStar", "fullStar", "fullStar", "fullStar", "emptyStar" }, rateUs.stars.Select(star => star.icon.sprite.name));
		Assert.True(game.Tap("RateButton"));
		Assert.Contains("OpenURL: " + Var.playStoreLink, log);
		Assert.False(rateUs.open);
		Assert.True(The.guiControl.mainScreen.open);
	}

	[Fact]
	public void LeavingTheRatingByBackReturnsToTheMenu()
	{
		Driver game = RateUsAtMenu();
		game.Run("key Escape");

		Assert.False(MenuScreen.GetByName("RateUs").open);
		Assert.True(The.guiControl.mainScreen.open);
	}

	[Fact]
	public void ACompletedMissionPaysItsGems()
	{
		Driver game = LaunchToMenu();
		// The first mission is taken before any flips are set, so it is the one that 5 flips must
		// complete.
		MissionObjectUI mission = The.missionScreen.missions[0];
		Var.flipCount = 5;
		game.Tap("MissionsButton");
		game.Run("wait 4");

		Assert.True(mission.complete);
		// The gem balance is expected to equal the reward alone.
		Assert.Equal(mission.reward, Var.secondCurrency);
		Assert.StartsWith("New missions in ", The.missionScreen.bottomText.text);
	}

	[Fact]
	public void OptionsSwitchSoundAndSensitivityAndResetTheProgress()
	{
		Var.totalScore = 900;
		Driver game = LaunchToMenu();
		game.Tap("OptionsButton");
		Assert.True(game.Tap("soundButton"));
		Assert.False(Audio.enabled);
		// Setting the slider value writes straight through to Var.controlSensitivity, with no tap
		// needed.
		The.optionsMenu.sensitivitySlider.value = 4000;
		Assert.Equal(4000, Var.controlSensitivity);
		Assert.True(game.Tap("BackButton"));
		Assert.True(The.guiControl.mainScreen.open);

		game.Tap("OptionsButton");
		Assert.True(game.Tap("ResetProgressButton"));
		// After the reset, the tutorial hint shows again, as it does on a fresh launch.
		game.Run("wait 3");
		Assert.Equal(0, Var.totalScore);
		Assert.True(The.tutorial.tutorialText.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheBackButtonClosesTheScreenOrAsksToQuit()
	{
		Driver game = LaunchToMenu();
		game.Tap("ShopButton");
		game.Run("key Escape");
		Assert.False(The.shopMenu.open);

		// Escape on the main menu, with no screen open, asks to quit instead of closing anything.
		game.Run("key Escape");
		Assert.True(MenuScreen.GetByName("ExitPopup").open);
		Assert.True(game.Tap("CancelButton"));
		Assert.False(MenuScreen.GetByName("ExitPopup").open);
	}
}

public class MenuRuleTests : GameTest
{
	[Fact]
	public void TheAffordableBoatIsAnUnownedGemBoatWithinTheGems()
	{
		Var.secondCurrency = 200;
		LaunchToMenu();

		// Twenty calls check that the choice does not change from call to call; with 200 gems only
		// Speedboat qualifies.
		for (int i = 0; i < 20; i++)
		{
			Assert.Equal("Speedboat", The.guiControl.GetAffordableBoat().name);
		}
		// Once Speedboat is owned, no unowned gem boat is within 200 gems, so null is returned.
		Var.boughtShips.Add("Speedboat");
		Assert.Null(The.guiControl.GetAffordableBoat());
	}

	[Fact]
	public void ShopTilesShowLockedBoatsByWhetherTheGemsCoverThem()
	{
		Var.secondCurrency = 200;
		Driver game = LaunchToMenu();
		game.Tap("ShopButton");
		game.Run("wait 0.5");
		UIShipSkin[] tiles = The.shopMenu.scrollRect.GetComponentsInChildren<UIShipSkin>();
		UIShipSkin speedboat = tiles.First(t => t.skin.name == "Speedboat");
		UIShipSkin yacht = tiles.First(t => t.skin.name == "Yacht");
		UIShipSkin jetski = tiles.First(t => t.skin.name == "Jetski4");

		Assert.True(speedboat.lockedBg.activeSelf);
		// Speedboat at 150 is within 200 gems and gets the affordable frame, while Yacht gets the
		// expensive one.
		Assert.Equal(speedboat.affordableLockedFrame, speedboat.lockedFrame.sprite);
		Assert.Equal(yacht.expensiveLockedFrame, yacht.lockedFrame.sprite);
		Assert.True(jetski.normalBg.activeSelf);
	}

	[Fact]
	public void StorePricesReadBuyWithoutAStorePriceFreeOrTheBoatsGems()
	{
		Driver game = LaunchToMenu();
		game.Tap("StoreButton");
		game.Run("wait 0.5");
		// Matching on "riceText" picks up both PriceText and priceText labels.
		string[] prices = The.guiControl.storeMenu.GetComponentsInChildren<Text>().Where(t => t.name.EndsWith("riceText")).Select(t => t.text).ToArray();

		Assert.Contains("BUY", prices);
		Assert.Contains("FREE", prices);
		Assert.Contains("150", prices);
	}

	[Fact]
	public void MissionsAreDrawnOncePerDayAndKeptInTheMissionFile()
	{
		LaunchToMenu();
		ChallengeType[] first = The.missionScreen.missions.Select(m => m.challenge).ToArray();
		Assert.Equal(new[] { ChallengeType.TotalFlips, ChallengeType.CoinsOnTrack, ChallengeType.Wins }, first);
		Assert.Equal(1, Var.missionsSeen);

		Launch().Run("wait 3");
		Assert.Equal(1, Var.missionsSeen);
		Assert.Equal(first, The.missionScreen.missions.Select(m => m.challenge).ToArray());

		// Moving missionDate back one day and saving makes the next launch draw a new set and
		// raise missionsSeen to 2.
		Var.missionDate = System.DateTime.Now.DayOfYear - 1;
		Var.SaveData();
		Launch().Run("wait 3");
		Assert.Equal(2, Var.missionsSeen);
		Assert.Equal(new[] { ChallengeType.Jumps, ChallengeType.RampJumps, ChallengeType.DoubleFlips }, The.missionScreen.missions.Select(m => m.challenge).ToArray());
	}

	[Fact]
	public void APaidPurchaseGrantsItsOffer()
	{
		LaunchToMenu();
		// The offer is registered first, and CompletePurchase then grants its 100 gems.
		The.purchaser.BuyConsumable("gems.small", 0, 100);
		UnityEngine.Purchasing.UnityPurchasing.CompletePurchase("gems.small");
		Assert.Equal(100, Var.secondCurrency);
		// Completing the androidConsumable product turns ads off.
		UnityEngine.Purchasing.UnityPurchasing.CompletePurchase(Purchaser.androidConsumable);
		Assert.False(Var.adsEnabled);
	}

	[Fact]
	public void FreeGemsWaitTheirTimeAfterBeingTaken()
	{
		LaunchToMenu();
		StoreScreen store = The.guiControl.storeMenu;

		Assert.Equal(-1, store.TimedGemsWaitTimeHours());
		Assert.True(store.TimedGemsWaitTimeHours() > Var.freeGemsWaitTime);
		// After SetGemTime records the take, the wait drops below freeGemsWaitTime.
		store.SetGemTime();
		Assert.True(store.TimedGemsWaitTimeHours() < Var.freeGemsWaitTime);
	}
}
