/*
 * Values are saved, the statics are cleared with ResetStatics and the values are loaded back, so
 * each check reads the save file rather than leftover memory. Covered are a normal round trip,
 * launching over a corrupt save and ResetData.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	[Fact]
	public void ProgressSavedComesBackOnLoad()
	{
		Var.totalScore = 1234;
		Var.secondCurrency = 56;
		Var.startingLevel = 3;
		Var.tutorialCompleted = true;
		Var.selectedShipName = "Speedboat";
		Var.boughtShips = new List<string> { "Jetski4", "Speedboat" };
		Var.SaveData();
		// Owned boats go through the separate shop save, so both saves and both loads are needed.
		Var.SaveShopData();

		ResetStatics();
		Var.LoadData();
		Var.LoadShopData();

		Assert.Equal(1234, Var.totalScore);
		Assert.Equal(56, Var.secondCurrency);
		Assert.Equal(3, Var.startingLevel);
		Assert.True(Var.tutorialCompleted);
		Assert.Equal("Speedboat", Var.selectedShipName);
		Assert.Equal(new[] { "Jetski4", "Speedboat" }, Var.boughtShips);
	}

	[Fact]
	public void ACorruptSaveStartsAFreshGameThatSavesAgain()
	{
		Directory.CreateDirectory(saveFolder);
		// The save file is overwritten with text that is not a save before launching.
		File.WriteAllText(Var.savePath, "not a save");
		Driver game = Launch();
		game.Run("wait 3");

		// The launch must reach the menu without exceptions, and a later save and load must work
		// again.
		Assert.True(PlayerLoop.Exceptions.Count == 0, string.Join("\n", PlayerLoop.Exceptions));
		Assert.Equal(GameState.MainMenu, The.gameLogic.gameState);
		Var.totalScore = 70;
		Var.SaveData();
		ResetStatics();
		Var.LoadData();
		Assert.Equal(70, Var.totalScore);
	}

	[Fact]
	public void ResetDataWritesAFreshGame()
	{
		Var.totalScore = 500;
		Var.tutorialCompleted = true;
		Var.SaveData();

		// ResetData replaces the saved progress, so the reload reads 0 coins, the tutorial not
		// completed and speedLevel 1.
		Var.ResetData();
		ResetStatics();
		Var.LoadData();

		Assert.Equal(0, Var.totalScore);
		Assert.False(Var.tutorialCompleted);
		Assert.Equal(1, Var.speedLevel);
	}
}
