/*
 * Checks platform hooks from a launched game: leaderboard sign-in and score posting, read from
 * captured Debug output; the Android bridge object; the Java calls Module.DoOperation makes; and
 * the debug menu with its cheats. SerializerTests check that a save round trips through a string,
 * while DeserializeFromString refuses streams that name other types. Redirected output is put back
 * to the console in a finally block, so later tests still print.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

public class IntegrationTests : GameTest
{
	readonly List<string> log = new List<string>();

	Driver LaunchLogged()
	{
		Driver game = LaunchToMenu();
		// Output is redirected only after the launch, so the log holds just what the test
		// triggers.
		Debug.output = log.Add;
		return game;
	}

	[Fact]
	public void TheLeaderboardSignsInFirstThenOpensAndGetsTheScore()
	{
		Driver game = LaunchLogged();
		try
		{
			Assert.True(game.Tap("LeaderboardButton"));
			game.Run("wait 0.1");

			Assert.True(Var.loggedIn);
			Assert.Contains("PlayGames: leaderboard UI " + Var.leaderboardAndroid, log);
			// Reloading the save shows the successful login was written to it, not only set in
			// memory.
			Var.LoadData();
			Assert.True(Var.hadSuccessfulLogin);

			The.guiControl.GameOver(GameOverType.LoseRace);
			game.Run("wait 0.5");
			Assert.Contains(log, line => line.StartsWith("PlayGames: score "));
		}
		finally
		{
			Debug.output = Console.WriteLine;
		}
	}

	[Fact]
	public void TheAndroidBridgeStartsAtLaunchAndOutlivesTheScene()
	{
		Driver game = LaunchToMenu();
		The.guiControl.ResetGame();
		game.Run("wait 0.5");

		AndroidCustomAPI bridge = UnityEngine.Object.FindObjectOfType<AndroidCustomAPI>();
		Assert.NotNull(bridge);
		Assert.Equal("AndroidCustomAPI", bridge.name);
	}

	/// <summary>
	/// An unlisted name such as Other expects the same call as ShowPiao.
	/// </summary>
	[Theory]
	[InlineData("ShowPiao", "setShowPiao")]
	[InlineData("Other", "setShowPiao")]
	[InlineData("HidePiao", "setHidePiao")]
	[InlineData("ComingSoon", "showNoPay")]
	[InlineData("showNoReady", "showNoReady")]
	public void OperationsMakeTheirJavaCall(string view, string call)
	{
		// The call list is shared, so it is cleared first, and only its last entry is checked, so
		// earlier calls in the same operation do not matter.
		AndroidJavaObject.calls.Clear();
		Module.DoOperation(view);
		Assert.Equal("com.cysavik.jskg.GameGlobal." + call, AndroidJavaObject.calls[AndroidJavaObject.calls.Count - 1]);
	}

	/// <summary>
	/// A name that differs only in case, or null, is expected to make no Java call and not to
	/// throw.
	/// </summary>
	[Theory]
	[InlineData("showpiao")]
	[InlineData(null)]
	public void OperationsMatchTheirNamesExactly(string view)
	{
		AndroidJavaObject.calls.Clear();
		Module.DoOperation(view);
		Assert.Empty(AndroidJavaObject.calls);
	}

	[Fact]
	public void TheDebugMenuSetsTheTuningAndTheCheats()
	{
		Var.totalScore = 0;
		Driver game = LaunchToMenu();
		Assert.True(The.guiControl.debugMenu.activeSelf);
		// The slider sets Pawn.drag and a label with two decimals; it is set back to 1 before the
		// ride.
		The.guiControl.debugDragSlider.value = 3;
		Assert.Equal(3, Pawn.drag);
		Assert.Equal("Drag: 3.00", The.guiControl.debugDragText.text);
		The.guiControl.debugDragSlider.value = 1;

		Assert.True(game.Tap("AddSecondCurrencyCheat"));
		Assert.Equal(1000, Var.secondCurrency);
		Assert.True(game.Tap("GodmodeToggle"));
		Assert.True(Cheats.godmode);
		// With godmode on, steering toward x = 4, the line that crashes in GameOverTests, must not
		// end the run within 30 seconds; if it does, the message gives the crash type and
		// position.
		Ride(game, () => The.gameLogic.gameState != GameState.Gameplay, 30, z => 4f);
		Assert.True(The.gameLogic.gameOverType == GameOverType.None, The.gameLogic.initialCrashType + " at " + The.playerControl.transform.position);
		Assert.False(The.playerControl.crashed);
	}
}

[Serializable]
public class OutsideType
{
	public int value;
}

public class SerializerTests
{
	[Fact]
	public void ASaveRoundTripsThroughAString()
	{
		SaveData save = new SaveData { totalScore = 42, selectedShipName = "Duck" };
		string text = Helpers.BinaryFormatterExtensions.SerializeToString(save);
		SaveData back = Helpers.BinaryFormatterExtensions.DeserializeFromString<SaveData>(text);
		Assert.Equal(42, back.totalScore);
		Assert.Equal("Duck", back.selectedShipName);
	}

	/// <summary>Writes an object's type under another name, as a hostile stream would.</summary>
	sealed class Rename : SerializationBinder
	{
		readonly Type named;

		public Rename(Type named)
		{
			this.named = named;
		}

		/// <summary>
		/// Writes the given type's names in place of the real one; because BindToType returns null,
		/// reading falls back to the formatter's default binding.
		/// </summary>
		public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
		{
			assemblyName = named.Assembly.FullName;
			typeName = named.FullName;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			return null;
		}
	}

	[Fact]
	public void AStreamNamingADelegateIsRefused()
	{
		// An OutsideType is written but labelled System.Action, so the text names a delegate type.
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter writer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new Rename(typeof(Action)) };
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		writer.Serialize(stream, new OutsideType());
		string text = Convert.ToBase64String(stream.ToArray());

		SerializationException refused = Assert.Throws<SerializationException>(() => Helpers.BinaryFormatterExtensions.DeserializeFromString<SaveData>(text));
		Assert.StartsWith("Type not allowed", refused.Message);
	}

	[Fact]
	public void ATypeFromAnotherAssemblyIsRefused()
	{
		// OutsideType is serializable but is not an allowed type, so reading it as a save must
		// fail.
		string text = Helpers.BinaryFormatterExtensions.SerializeToString(new OutsideType { value = 1 });
		SerializationException refused = Assert.Throws<SerializationException>(() => Helpers.BinaryFormatterExtensions.DeserializeFromString<SaveData>(text));
		Assert.StartsWith("Type not allowed", refused.Message);
	}
}
