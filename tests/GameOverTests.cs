/*
 * Plays runs through Driver commands and checks what a run's end does: missions paying gems before
 * the results menu, collecting, doubling after an ad, the lucky find, a single revive and the
 * tried-boat offer. GameOverRuleTests instead calls The.guiControl.GameOver straight from the menu
 * to check offer chances, the ducky offer and interstitial counting. Each test begins with
 * LaunchToMenu, so statics start from their initial values on a save with the tutorial done.
 */
using Heyzap;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
	static bool Running()
	{
		return The.gameLogic.gameState == GameState.Gameplay;
	}

	/// <summary>Races to the end and waits for the game-over screen, taking a lucky find on the way
	/// when one comes.</summary>
	static void FinishRace(Driver game, bool flip = true)
	{
		Ride(game, () => !Running(), 120, null, flip);
		// Ride can stop with the input still held, so it is released before the wait that lets the
		// end screens open.
		game.Run("release");
		game.Run("wait 3");
		// The lucky find shows only on some runs; when it is open, its box is opened and collected
		// before the missions are closed.
		if (The.luckyFindScreen != null && The.luckyFindScreen.open)
		{
			game.Run("tap OpenBoxButton");
			game.Run("wait 2");
			game.Run("tap CollectButton");
			game.Run("wait 3");
		}
		CloseMissions(game);
	}

	/// <summary>Lets the missions a run's end shows count up, then closes them.</summary>
	static void CloseMissions(Driver game)
	{
		if (The.missionScreen.open)
		{
			game.Run("wait 6");
			game.Run("tap closeButton");
			game.Run("wait 1");
		}
	}

	[Fact]
	public void AMissionDoneInARunPaysItsGemsBeforeTheResultsAndTheyStay()
	{
		Driver game = LaunchToMenu();
		// Rides by hand rather than through FinishRace, so the screens can be checked while the
		// missions are still open.
		Ride(game, () => !Running(), 120, null, true);
		game.Run("release");
		game.Run("wait 3");
		Assert.True(The.missionScreen.open);
		Assert.False(The.guiControl.gameOverMenu.open);

		game.Run("wait 6");
		Assert.True(The.missionScreen.missions[0].complete);
		// Only completed missions count: with rewards 10 and 25 done and a third undone,
		// secondCurrency must be 35.
		int paid = 0;
		foreach (MissionObjectUI mission in The.missionScreen.missions)
		{
			paid += mission.complete ? mission.reward : 0;
		}
		Assert.Equal(paid, Var.secondCurrency);
		Assert.True(game.Tap("closeButton"));
		game.Run("wait 1");
		Assert.True(The.guiControl.gameOverMenu.open);

		// A new launch resets every static, so gems that still match show the payment reached the
		// save.
		Launch().Run("wait 3");
		Assert.Equal(paid, Var.secondCurrency);
	}

	[Fact]
	public void CollectingLandsTheCoinsOnTheTotalAndTheNextLevelStarts()
	{
		Driver game = LaunchToMenu();
		FinishRace(game);
		Assert.True(The.guiControl.gameOverMenu.open);
		double score = Var.score;
		double total = Var.totalScore;
		Assert.True(score > 0);
		Assert.Equal(score, total);

		Assert.True(game.Tap("GameOverPointsButton"));
		game.Run("wait 4");

		Assert.Equal(GameState.MainMenu, The.gameLogic.gameState);
		// Collecting keeps the total, clears the score and shows the total as a whole number.
		Assert.Equal(total, Var.totalScore);
		Assert.Equal(0, Var.score);
		Assert.Equal(((int)total).ToString(), The.guiControl.primaryCurrencyText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AWinRaisesTheLevelAndDoublingAfterTheAdPaysTheDoubledAmount()
	{
		Driver game = LaunchToMenu();
		FinishRace(game);
		Assert.Equal(GameOverType.WinRace, The.gameLogic.gameOverType);
		Assert.Equal(1, Var.startingLevel);
		// The larger of 50 times the earnings multiplier and twice the rounded score: a score of
		// 30.4 gives 60 unless 50 times the multiplier is more.
		double doubled = System.Math.Max(50 * Var.GetEarningsMultiplier(Var.earningLevel), System.Math.Round(Var.score) * 2);
		int ads = HZIncentivizedAd.shown;

		Assert.True(game.Tap("GameOverDoubleButton"));
		game.Run("wait 4");

		Assert.Equal(ads + 1, HZIncentivizedAd.shown);
		Assert.Equal(doubled, Var.totalScore);
		Assert.Equal(GameState.MainMenu, The.gameLogic.gameState);
		Assert.True(MenuScreen.GetByName("RateUs").open);
	}

	[Fact]
	public void AMysteryBoxRunEndsOnTheLuckyFindBeforeTheResults()
	{
		// Forces the mystery box; the finally block clears the remote values even when an assert
		// fails, so no later test gets them.
		RemoteSettings.values["mystery_box_chance"] = 100;
		try
		{
			Driver game = LaunchToMenu();
			Ride(game, () => !Running(), 120);
			game.Run("release");
			game.Run("wait 3");
			Assert.True(The.luckyFindScreen.open);
			Assert.Equal(1, Var.luckyFindCountTotal);
			Assert.Equal("20", The.luckyFindScreen.valueText.text);

			Assert.True(game.Tap("OpenBoxButton"));
			game.Run("wait 2");
			Assert.True(game.Tap("CollectButton"));
			game.Run("wait 3");
			CloseMissions(game);

			Assert.Equal(20, Var.secondCurrency);
			Assert.True(The.guiControl.gameOverMenu.open);
		}
		finally
		{
			RemoteSettings.values.Clear();
		}
	}

	[Fact]
	public void ACrashOffersOneReviveARun()
	{
		Driver game = LaunchToMenu();
		// Steering toward x = 4 throughout is expected to crash, opening the revive popup rather
		// than the results.
		Ride(game, () => !Running(), 120, z => 4f);
		game.Run("wait 3");
		Assert.True(MenuScreen.GetByName("RevivePopup").open);

		Assert.True(game.Tap("ReviveButton"));
		game.Run("wait 1");
		Assert.Equal(GameState.Gameplay, The.gameLogic.gameState);
		Assert.False(The.playerControl.crashed);

		// The second crash of the same run gets no revive popup and goes straight to the results.
		Ride(game, () => !Running(), 120, z => 4f);
		game.Run("wait 3");
		Assert.False(MenuScreen.GetByName("RevivePopup").open);
		Assert.True(The.guiControl.gameOverMenu.open);
	}

	[Fact]
	public void ATriedBoatIsOfferedAtTheNextMenu()
	{
		// Gems and the rate-us flag are set before LaunchToMenu, whose Var.SaveData call comes
		// before Launch resets every static; the try-boat chance is set after the launch, so that
		// reset does not undo it.
		Var.secondCurrency = 500;
		Var.rateUsPopUpShown = true;
		Driver game = LaunchToMenu();
		Var.AdRule_tryBoatPercentage = 1;
		FinishRace(game);
		Assert.True(game.Tap("gameOverTryBoatButton"));
		game.Run("wait 1");
		string tried = Var.tempSelectedShip;
		Assert.Equal(tried, The.playerControl.currentSkin.name);

		FinishRace(game);
		game.Tap("GameOverPointsButton");
		game.Run("wait 4");

		Assert.True(The.guiControl.specialBoatPopup.open);
		Assert.Equal(tried, The.guiControl.specialBoatPopup.shipSkin.skin.name);
	}
}

public class GameOverRuleTests : GameTest
{
	[Fact]
	public void OffersFollowTheirChances()
	{
		Driver game = LaunchToMenu();
		// Chance 0 hides an offer and 1 shows it, so this game over should show the remove-ads
		// button alone among these five.
		Var.AdRule_tryBoatPercentage = 0;
		Var.AdRule_boatsForGemsPercentage = 0;
		Var.AdRule_adForGemsPercentage = 0;
		Var.AdRule_gemsForSocialPercentage = 0;
		Var.AdRule_removeAdsPercentage = 1;
		The.guiControl.GameOver(GameOverType.LoseRace);
		game.Run("wait 1");

		Assert.False(The.guiControl.gameOverTryBoatButton.activeSelf);
		Assert.False(The.guiControl.gameOverBuyBoatButton.activeSelf);
		Assert.False(The.guiControl.gameOverGemsForAdsButton.activeSelf);
		Assert.False(The.guiControl.gameOverGemsForFollowButton.activeSelf);
		Assert.True(The.guiControl.gameOverRemoveAdsButton.gameObject.activeSelf);
	}

	[Fact]
	public void CollectingWhileThePromotionPausesTheGameStillStartsTheNextRun()
	{
		Driver game = LaunchToMenu();
		The.guiControl.GameOver(GameOverType.LoseRace);
		game.Run("wait 1");
		// A closed promotion is expected to leave Time.timeScale at 0, and collecting must still
		// reach the menu while time is paused.
		Object.FindObjectsOfType<KetchappPromotionController>()[0].OnPromotionLoadResult(new Ketchapp.KetchappPromo.OnPromotionResultArgs { PromotionResult = Ketchapp.KetchappPromo.OnPromotionResultArgs.PromotionResultEnum.Closed });
		Assert.Equal(0, Time.timeScale);

		Assert.True(game.Tap("GameOverPointsButton"));
		game.Run("wait 4");

		Assert.Equal(GameState.MainMenu, The.gameLogic.gameState);
	}

	[Fact]
	public void TheDuckyIsOfferedAfterSinkingAgainAndAgain()
	{
		Driver game = LaunchToMenu();
		// A crash at the needed sink streak, once the revive is declined, should offer the ducky,
		// mark Duck as tried and ask for the special boat popup.
		Var.sinkInARow = Var.sinksNeededForDucky;
		The.guiControl.GameOver(GameOverType.Crash);
		game.Run("wait 1");
		game.Tap("NoThanksButton");
		game.Run("wait 1");

		Assert.True(The.guiControl.gameOverDuckyButton.activeSelf);
		Assert.Equal("Duck", Var.triedShipName);
		Assert.True(Var.needsSpecialBoatPopup);
	}

	[Fact]
	public void InterstitialsShowOnceTheRunsAddUpToTheFrequency()
	{
		Driver game = LaunchToMenu();
		// One short of the frequency: with a frequency of 3 the count starts at 2, and this game
		// over should show one interstitial and reset the count to 0.
		Var.interstitialCount = Var.interstitialFrequency - 1;
		int shown = HZInterstitialAd.shown;
		The.guiControl.GameOver(GameOverType.LoseRace);
		game.Run("wait 1");

		Assert.Equal(shown + 1, HZInterstitialAd.shown);
		Assert.Equal(0, Var.interstitialCount);
	}

	[Fact]
	public void RemovedAdsShowNoInterstitial()
	{
		Driver game = LaunchToMenu();
		Var.adsEnabled = false;
		Var.interstitialCount = Var.interstitialFrequency - 1;
		int shown = HZInterstitialAd.shown;
		The.guiControl.GameOver(GameOverType.LoseRace);
		game.Run("wait 1");

		Assert.Equal(shown, HZInterstitialAd.shown);
	}
}
