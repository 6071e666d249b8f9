/*
 * Each test launches the game and advances it with timed driver commands, then checks menu state,
 * stored values and logged output. Var fields set and saved before Launch are read back by that
 * launch, and a second Launch in the same test checks what survived the first.
 */
using System;
using System.Collections.Generic;
using Heyzap;
using Ketchapp;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void FreshLaunchWaitsInTheMenuWithTheTutorialHint()
	{
		Driver game = Launch();
		game.Run("wait 3");

		Assert.Equal(GameState.MainMenu, The.gameLogic.gameState);
		Assert.False(The.guiControl.loadingScreen.activeSelf);
		Assert.True(The.tutorial.tutorialText.gameObject.activeInHierarchy);
		Assert.Equal("HOLD TO SPEED UP", The.tutorial.tutorialText.text);
		Assert.Equal("0", The.guiControl.primaryCurrencyText.text);
		Assert.Equal("0", The.guiControl.stageText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void SecondLaunchStartsFromWhatTheFirstSaved()
	{
		Var.tutorialCompleted = true;
		Var.totalScore = 300;
		Var.SaveData();
		Driver game = Launch();
		game.Run("wait 3");
		// The mission types are captured before the relaunch so the second launch can be compared
		// against them.
		ChallengeType[] missions = Array.ConvertAll(The.missionScreen.missions.ToArray(), m => m.challenge);
		MenuScreen.Open("Options");
		// Sound is switched off here, and the assert below expects Audio.enabled to still be false
		// after relaunching.
		The.optionsMenu.SoundButton();

		game = Launch();
		game.Run("wait 3");

		Assert.True(PlayerLoop.Exceptions.Count == 0, string.Join("\n", PlayerLoop.Exceptions));
		Assert.Equal(300, Var.totalScore);
		Assert.Equal("300", The.guiControl.primaryCurrencyText.text);
		Assert.Equal(missions, Array.ConvertAll(The.missionScreen.missions.ToArray(), m => m.challenge));
		// missionsSeen staying at 1 shows the second launch kept the saved missions instead of
		// drawing new ones.
		Assert.Equal(1, Var.missionsSeen);
		Assert.False(Audio.enabled);
	}

	[Fact]
	public void InAConsentCountryTheGameWaitsForTheAnswerAndStartsTheAdsOnceWithIt()
	{
		Driver game = Launch();
		// The answer is set before the first wait, and after 0.3 seconds the ads must still be
		// unstarted and the loading screen hidden.
		KetchappPromo.consentAnswer = true;
		List<string> log = new List<string>();
		Debug.output = log.Add;
		game.Run("wait 0.3");
		Assert.False(HeyzapAds.started);
		Assert.False(The.guiControl.loadingScreen.activeSelf);

		game.Run("wait 1");
		Assert.Contains("KetchappPromotionController > OnGDPRResult: True", log);
		Assert.True(HeyzapAds.gdprConsent);
		// Assert.Single fails if the start line is logged twice, so this checks that the ads start
		// exactly once.
		Assert.Single(log, "Heyzap: started");
		Assert.True(The.guiControl.loadingScreen.activeSelf);
	}

	[Fact]
	public void PlayingOnTheNextDayGrowsTheDayStreak()
	{
		DateTime yesterday = DateTime.Now.AddDays(-1);
		Var.lastDay = yesterday.DayOfYear;
		// Taking the year from yesterday keeps day and year consistent when today is January 1.
		Var.currentYear = yesterday.Year;
		Var.daysInARow = 2;
		Var.SaveData();
		Driver game = Launch();
		game.Run("wait 3");

		Assert.Equal(3, Var.daysInARow);
		Assert.Equal(DateTime.Now.DayOfYear, Var.lastDay);
	}
}
