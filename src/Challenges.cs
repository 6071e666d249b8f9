/*
 * Unlocks ship skins whose challenge conditions are met, and turns challenge types into shop text
 * and progress numbers. Awake publishes the component as The.challanges. Start creates
 * unlockedShips, so the unlock check needs Start to have run first. Progress values and
 * descriptions read shared counters in Var, and ResetChallenges sets those counters back to zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Challenges : MonoBehaviour
{
	/// <summary>
	/// Holds the skins unlocked by the day-streak check. It is not cleared here, so skins added by
	/// earlier calls keep its count above zero.
	/// </summary>
	public List<ShipSkin> unlockedShips;

	private void Awake()
	{
		The.challanges = this;
	}

	private void Start()
	{
		unlockedShips = new List<ShipSkin>();
	}

	/// <summary>
	/// Returns at once until the tutorial is done. A skin is unlocked when it is not yet in
	/// Var.boughtShips, its challenge is a play streak, and its challengeValue is at most
	/// Var.daysInARow. Each such skin is unlocked in the shop, turns on the main screen's shop mark
	/// and is recorded. For example, challengeValue 7 unlocks with a streak of 7 but not with a
	/// streak of 6.
	/// </summary>
	public void CheckPlaysDaysCompleteChallenges()
	{
		if (!Var.tutorialCompleted)
		{
			return;
		}
		foreach (ShipSkin skin in The.gameLogic.shipSkins)
		{
			if (!Var.boughtShips.Contains(skin.name) && skin.challengeType == ChallengeType.PlayDaysInARow && Var.daysInARow >= skin.challengeValue)
			{
				The.guiControl.shopMenu.UnlockSkin(skin);
				The.guiControl.mainScreen.shopExclamationMark.SetActive(true);
				this.unlockedShips.Add(skin);
			}
		}
		// The unlock and challenge-complete screens are shown once per call, not once per skin.
		if (this.unlockedShips.Count > 0)
		{
			The.guiControl.ShowUnlockedBoat();
			The.guiControl.ShowCallengeComplete();
		}
	}

	public void CheckGameOverChallanges()
	{
		if (!Var.tutorialCompleted)
		{
			return;
		}
		foreach (ShipSkin skin in The.gameLogic.shipSkins)
		{
		}
	}

	/// <summary>
	/// Builds the shop text for a challenge, inserting val with default double formatting, so 50
	/// gives "Do 50 flips" and 2.5 gives "Do 2.5 flips". Types with no case keep "Free", and None
	/// gives an empty string.
	/// </summary>
	public static string GetDescription(ChallengeType type, double val)
	{
		string description = "Free";
		switch (type)
		{
		case ChallengeType.TotalFlips:
			description = "Do " + val + " flips";
			break;
		case ChallengeType.CoinsTotal:
			description = "Earn " + val + " coins";
			break;
		case ChallengeType.Instagram:
			description = "Follow us on Instagram to unlock this ship!";
			break;
		case ChallengeType.Facebook:
			description = "Like us on Facebook to unlock this ship!";
			break;
		case ChallengeType.Twitter:
			description = "Follow us on Twitter to unlock this ship!";
			break;
		case ChallengeType.None:
			description = string.Empty;
			break;
		case ChallengeType.BumpOpponents:
			description = "Bump into " + val + " opponents";
			break;
		case ChallengeType.CoinsFromFlips:
			description = "Get " + val + " coins from flips";
			break;
		case ChallengeType.CoinsOnTrack:
			description = "Collect " + val + " coins on the track";
			break;
		case ChallengeType.CollectXLuckyFinds:
			description = "Collect " + val + " Lucky Finds";
			break;
		case ChallengeType.DoubleFlips:
			description = "Do " + val + " double flips";
			break;
		case ChallengeType.Jumps:
			description = "Do " + val + " jumps";
			break;
		case ChallengeType.OvertakeOpponents:
			description = "Pass " + val + " opponents";
			break;
		case ChallengeType.RampJumps:
			description = "Do " + val + " jumps on ramps";
			break;
		case ChallengeType.TripleFlips:
			description = "Do " + val + " triple flips";
			break;
		case ChallengeType.WaveJumps:
			description = "Do " + val + " jumps on waves";
			break;
		case ChallengeType.PlayDaysInARow:
			// This is the only text that also shows live progress, with the current streak on a
			// second line.
			description = "Play the game " + val + " days in a row.\nCurrent: " + Var.daysInARow;
			break;
		case ChallengeType.GetCrownsXTimes:
			description = "Get the crown " + val + " times";
			break;
		case ChallengeType.ReachFinishXTimes:
			description = "Reach finish line " + val + " times";
			break;
		case ChallengeType.CrashOutXTimes:
			description = "Crash out " + val + " times";
			break;
		case ChallengeType.Wins:
			description = "Win " + val + " races";
			break;
		}
		return description;
	}

	/// <summary>
	/// Returns the stored counter that a challenge type measures. Social types, None, the day
	/// streak and any other type give 0.
	/// </summary>
	public static double GetProgress(ChallengeType type)
	{
		switch (type)
		{
		case ChallengeType.BumpOpponents:
			return Var.timesBumpedOppenent;
		case ChallengeType.CoinsFromFlips:
			return Var.coinsFromFlips;
		case ChallengeType.CoinsOnTrack:
			return Var.coinsCollectedOnTrack;
		case ChallengeType.CoinsTotal:
			return Var.coinsEarned;
		case ChallengeType.CollectXLuckyFinds:
			return Var.luckyFindCount;
		case ChallengeType.CrashOutXTimes:
			return Var.timesCrashed;
		case ChallengeType.DoubleFlips:
			return Var.doubleFlips;
		case ChallengeType.GetCrownsXTimes:
			return Var.crownRecievedTimes;
		case ChallengeType.Jumps:
			return Var.jumps;
		case ChallengeType.OvertakeOpponents:
			return Var.overtakes;
		case ChallengeType.RampJumps:
			return Var.rampJumps;
		case ChallengeType.ReachFinishXTimes:
			return Var.timesFinished;
		case ChallengeType.TotalFlips:
			return Var.flipCount;
		case ChallengeType.TripleFlips:
			return Var.tripleFlips;
		case ChallengeType.WaveJumps:
			return Var.waveJumps;
		case ChallengeType.Wins:
			return Var.timesWon;
		default:
			return 0.0;
		}
	}

	/// <summary>
	/// Zeroes every counter read by GetProgress, plus the daily second-currency count.
	/// Var.daysInARow is left unchanged.
	/// </summary>
	public static void ResetChallenges()
	{
		Var.crownRecievedTimes = 0;
		Var.secondCurrencyRecievedDaily = 0;
		Var.flipCount = 0;
		Var.timesWon = 0;
		Var.timesFinished = 0;
		Var.timesCrashed = 0;
		Var.coinsEarned = 0;
		Var.coinsCollectedOnTrack = 0;
		Var.coinsFromFlips = 0;
		Var.doubleFlips = 0;
		Var.tripleFlips = 0;
		Var.jumps = 0;
		Var.waveJumps = 0;
		Var.rampJumps = 0;
		Var.overtakes = 0;
		Var.timesBumpedOppenent = 0;
		Var.luckyFindCount = 0;
	}
}
