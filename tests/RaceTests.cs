/*
 * Whole races are played through Ride until gameplay ends, then the outcome, finish line, distance
 * and crash text are checked. RaceRuleTests starts a race and then edits the player's position,
 * rotation and rigidbody directly to set up flips, landings and overtakes, and checks the counters
 * after a short wait. The lane functions passed to Ride map a z position to a value: TutorialLane
 * for the tutorial course, and a constant 4 to hit a buoy.
 */
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	static float TutorialLane(float z)
	{
		// Gives 4 for z between 110 and 200, -4 between 290 and 380, and 0 elsewhere; both bounds
		// are exclusive, so z=200 gives 0.
		return z > 110 && z < 200 ? 4f : z > 290 && z < 380 ? -4f : 0f;
	}

	[Fact]
	public void TheFirstLaunchTutorialRunCompletesTheTutorial()
	{
		Driver game = Launch();
		game.Run("wait 3");
		Ride(game, () => The.gameLogic.gameState != GameState.Gameplay, 120, TutorialLane);
		game.Run("release");
		game.Run("wait 2");

		Assert.True(PlayerLoop.Exceptions.Count == 0, string.Join("\n", PlayerLoop.Exceptions));
		Assert.Equal(GameOverType.WinRace, The.gameLogic.gameOverType);
		Assert.True(The.guiControl.gameOverMenu.open);
		// Clearing the flag in memory before LoadData proves that the completion was written to
		// the save file.
		Var.tutorialCompleted = false;
		Var.LoadData();
		Assert.True(Var.tutorialCompleted);
	}

	[Fact]
	public void ARaceEndsAtTheFinishLine()
	{
		Driver game = LaunchToMenu();
		Ride(game, () => The.gameLogic.gameState != GameState.Gameplay, 120);
		game.Run("release");
		game.Run("wait 2");

		Assert.True(PlayerLoop.Exceptions.Count == 0, string.Join("\n", PlayerLoop.Exceptions));
		Assert.Contains(The.gameLogic.gameOverType, new[] { GameOverType.WinRace, GameOverType.LoseRace });
		Assert.True(The.finishline.passed);
		Assert.True(The.playerControl.distance > 20);
	}

	[Fact]
	public void ABoatWithoutAMidAirSoundSourceStillRaces()
	{
		Driver game = LaunchToMenu();
		// With the mid-air sound source removed, holding for 2 seconds must move the boat without
		// logging an exception.
		The.playerControl.midAirSource.source = null;
		game.Run("hold");
		game.Run("wait 2");

		Assert.True(PlayerLoop.Exceptions.Count == 0, string.Join("\n", PlayerLoop.Exceptions));
		Assert.True(The.playerControl.distance > 0);
	}

	[Fact]
	public void RacesPastTheFirstCycleOfLevelsRunToTheirFinish()
	{
		for (int level = 3; level <= 5; level++)
		{
			Var.startingLevel = level;
			Driver game = LaunchToMenu();
			Ride(game, () => The.gameLogic.gameState != GameState.Gameplay, 120);

			Assert.True(PlayerLoop.Exceptions.Count == 0, string.Join("\n", PlayerLoop.Exceptions));
			Assert.True(The.finishline.passed);
			// The finish distance grows with the level: level 4 gives 44 tiles minus 10.
			Assert.Equal((40 + level) * Var.tileLength - 10f, Var.levelCompleteDistance);
		}
	}

	[Fact]
	public void HittingABuoyEndsTheRunInACrash()
	{
		Driver game = LaunchToMenu();
		// Holding the lane at 4 for the whole run steers into a buoy, which ends in a solid crash.
		Ride(game, () => The.gameLogic.gameState != GameState.Gameplay, 120, z => 4f);

		Assert.Equal(GameOverType.Crash, The.gameLogic.gameOverType);
		Assert.Equal(Pawn.SpecificCrashType.SolidCrash, The.gameLogic.initialCrashType);
		Assert.Equal(1, Var.timesCrashed);
		game.Run("wait 3");
		game.Tap("NoThanksButton");
		game.Run("wait 1");
		Assert.Equal("Crashed", The.guiControl.gameOverCrashDesc.text);
	}
}

public class RaceRuleTests : GameTest
{
	PlayerControl player;

	/// <summary>
	/// Holding for 0.5 seconds and releasing starts the race, and the player is cached for the
	/// setup helpers.
	/// </summary>
	Driver StartRace()
	{
		Driver game = LaunchToMenu();
		game.Run("hold");
		game.Run("wait 0.5");
		game.Run("release");
		player = The.playerControl;
		return game;
	}

	/// <summary>Puts the player in the air at height y, pitched back by angle degrees.</summary>
	void Airborne(float y, float angle)
	{
		player.inAir = true;
		player.grounded = false;
		player.transform.position = new Vector3(0, y, player.transform.position.z);
		player.transform.rotation = Quaternion.Euler(-angle, 0, 0);
		// The velocity is 5 down and 20 forward, and the spin is cleared so that physics adds no
		// rotation of its own.
		player.rb.velocity = new Vector3(0, -5, 20);
		player.rb.angularVelocity = Vector3.zero;
	}

	[Fact]
	public void EachTurnInTheAirCountsOneFlip()
	{
		StartRace();
		// A height of 500 keeps the boat in the air for the whole loop.
		Airborne(500, 0);
		for (int angle = 0; angle <= 720; angle += 10)
		{
			player.transform.rotation = Quaternion.Euler(-angle, 0, 0);
			// The spin is cleared each frame so that only the set angle changes: 73 frames in 10
			// degree steps cover 720 degrees, which is two flips.
			player.rb.angularVelocity = Vector3.zero;
			PlayerLoop.Frame();
		}

		Assert.Equal(2, player.flipCount);
		Assert.Equal(2, Var.totalFlips);
		// The score is expected to reach 25.
		Assert.Equal(20, Var.score - 5);
	}

	[Fact]
	public void ALevelLandingAfterFlipsGivesTheBoostForThatManyFlips()
	{
		StartRace();
		// At a height of 0.5, level, the boat lands within the 0.2 second wait.
		Airborne(0.5f, 0);
		player.flipCount = 2;
		Driver.Wait(0.2f);

		Assert.False(player.inAir);
		// Two flips give a perfect boost of 0.08*10*10 = 0.8.
		Assert.Equal(0.08f * 10f * 10f, player.perfectBoost, 3);
		Assert.Equal(1, player.perfectCount);
		Assert.Equal(1, Var.doubleFlips);
		Assert.Equal(0, player.flipCount);
		// After boostTime plus a 0.1 second margin, the boost has run out.
		Driver.Wait(Var.boostTime + 0.1f);
		Assert.Equal(0f, player.perfectBoost);
	}

	[Fact]
	public void ATiltedLandingBreaksThePerfectStreak()
	{
		StartRace();
		player.perfectCount = 3;
		// A 30 degree pitch at landing resets the streak from 3 to 0 without a crash.
		Airborne(0.5f, 30);
		player.flipCount = 1;
		Driver.Wait(0.2f);

		Assert.Equal(0, player.perfectCount);
		Assert.False(player.crashed);
	}

	[Fact]
	public void LandingUpsideDownAfterAFlipSinksTheBoatAndReadsSunk()
	{
		Driver game = StartRace();
		// Landing at 180 degrees, upside down, sinks the boat, and after 3 seconds the game is
		// over with the text "Sunk".
		Airborne(0.5f, 180);
		player.flipCount = 1;
		Driver.Wait(0.2f);

		Assert.True(player.crashed);
		Assert.Equal(Pawn.CrashType.Sinking, player.crashType);
		Assert.Equal(1, Var.sinkInARow);
		Driver.Wait(3f);
		Assert.Equal(GameState.GameOver, The.gameLogic.gameState);
		Assert.Equal(GameOverType.Crash, The.gameLogic.gameOverType);
		game.Tap("NoThanksButton");
		game.Run("wait 1");
		Assert.Equal("Sunk", The.guiControl.gameOverCrashDesc.text);
	}

	[Fact]
	public void AnUnsinkableBoatFlipsBackOverInstead()
	{
		StartRace();
		// With the Duck skin, the same upside-down landing neither crashes nor ends gameplay.
		player.SetSkin(The.gameLogic.GetSkinByName("Duck"));
		Airborne(0.5f, 180);
		Driver.Wait(0.2f);

		Assert.False(player.crashed);
		Driver.Wait(3f);
		Assert.Equal(GameState.Gameplay, The.gameLogic.gameState);
	}

	[Fact]
	public void TheLeaderWearsTheCrownAndPassingCountsOvertakes()
	{
		StartRace();
		// The new racer starts 60 ahead of the player, and the player is expected to be in fifth
		// place.
		The.racingControl.GenerateRacer(new Vector3(0, 0, player.transform.position.z + 60));
		Driver.Wait(0.1f);
		Assert.Equal(5, player.racePosition);

		// Jumping 200 forward passes all four racers ahead, which puts the player first and gives
		// the crown.
		player.transform.position += new Vector3(0, 0, 200);
		Driver.Wait(0.1f);
		Assert.Equal(1, player.racePosition);
		Assert.Equal(4, Var.overtakes);
		Assert.True(player.crown.activeSelf);
		Assert.Equal(1, Var.crownRecievedTimes);

		// Moving back 260 leaves the player 60 behind where they started, behind the generated
		// racer, so the crown goes.
		player.transform.position -= new Vector3(0, 0, 260);
		Driver.Wait(0.1f);
		Assert.False(player.crown.activeSelf);
	}
}
