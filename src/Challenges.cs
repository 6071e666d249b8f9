using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Singleton that unlocks ship skins whose challenge is met and builds the challenge text and
/// progress values shown in the shop.
/// </summary>
public class Challenges : MonoBehaviour
{
	public List<ShipSkin> unlockedShips;

	private void Awake()
	{
		// Registered in Awake so other scripts can reach it through The.challanges from their own
		// Start.
		The.challanges = this;
	}

	private void Start()
	{
		// Recreated in Start, so ships collected before Start are dropped; nothing here clears the
		// list afterwards, so later checks keep earlier unlocks.
		unlockedShips = new List<ShipSkin>();
	}

	/// <summary>
	/// Only PlayDaysInARow skins are unlocked here; a skin already in Var.boughtShips is skipped,
	/// so repeat calls do not unlock it twice.
	/// </summary>
	public void CheckPlaysDaysCompleteChallenges()
	{
		if (!Var.tutorialCompleted)
		{
			return;
		}
		foreach (ShipSkin current in The.gameLogic.shipSkins)
		{
			if (!Var.boughtShips.Contains(current.name) && current.challengeType == ChallengeType.PlayDaysInARow && Var.daysInARow >= current.challengeValue)
			{
				The.guiControl.shopMenu.UnlockSkin(current);
				The.guiControl.mainScreen.shopExclamationMark.SetActive(true);
				this.unlockedShips.Add(current);
			}
		}
		// The unlock popup shows if the list holds any ship, including ones added by earlier
		// calls.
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
		foreach (ShipSkin current in The.gameLogic.shipSkins)
		{
		}
	}

	/// <summary>
	/// Builds the unlock text for a challenge; val prints with the default double format, e.g. 50.0
	/// shows as "50". Unlisted types keep "Free".
	/// </summary>
	public static string GetDescription(ChallengeType type, double val)
	{
		string text = "Free";
		switch (type)
		{
		case ChallengeType.TotalFlips:
			text = "Do " + val + " flips";
			break;
		case ChallengeType.CoinsTotal:
			text = "Earn " + val + " coins";
			break;
		case ChallengeType.Instagram:
			text = "Follow us on Instagram to unlock this ship!";
			break;
		case ChallengeType.Facebook:
			text = "Like us on Facebook to unlock this ship!";
			break;
		case ChallengeType.Twitter:
			text = "Follow us on Twitter to unlock this ship!";
			break;
		case ChallengeType.None:
			text = string.Empty;
			break;
		case ChallengeType.BumpOpponents:
			text = "Bump into " + val + " opponents";
			break;
		case ChallengeType.CoinsFromFlips:
			text = "Get " + val + " coins from flips";
			break;
		case ChallengeType.CoinsOnTrack:
			text = "Collect " + val + " coins on the track";
			break;
		case ChallengeType.CollectXLuckyFinds:
			text = "Collect " + val + " Lucky Finds";
			break;
		case ChallengeType.DoubleFlips:
			text = "Do " + val + " double flips";
			break;
		case ChallengeType.Jumps:
			text = "Do " + val + " jumps";
			break;
		case ChallengeType.OvertakeOpponents:
			text = "Pass " + val + " opponents";
			break;
		case ChallengeType.RampJumps:
			text = "Do " + val + " jumps on ramps";
			break;
		case ChallengeType.TripleFlips:
			text = "Do " + val + " triple flips";
			break;
		case ChallengeType.WaveJumps:
			text = "Do " + val + " jumps on waves";
			break;
		// Shows both the goal and the live streak, e.g. val 3 and a streak of 2 gives "Play the
		// game 3 days in a row.\nCurrent: 2".
		case ChallengeType.PlayDaysInARow:
			text = string.Concat(new object[]
			{
				"Play the game ",
				val,
				" days in a row.\nCurrent: ",
				Var.daysInARow
			});
			break;
		case ChallengeType.GetCrownsXTimes:
			text = "Get the crown " + val + " times";
			break;
		case ChallengeType.ReachFinishXTimes:
			text = "Reach finish line " + val + " times";
			break;
		case ChallengeType.CrashOutXTimes:
			text = "Crash out " + val + " times";
			break;
		case ChallengeType.Wins:
			text = "Win " + val + " races";
			break;
		}
		return text;
	}

	/// <summary>
	/// Current counter for a challenge type; social, None and PlayDaysInARow types fall to 0.
	/// </summary>
	public static double GetProgress(ChallengeType type)
	{
		switch (type)
		{
		case ChallengeType.BumpOpponents:
			return (double)Var.timesBumpedOppenent;
		case ChallengeType.CoinsFromFlips:
			return (double)Var.coinsFromFlips;
		case ChallengeType.CoinsOnTrack:
			return (double)Var.coinsCollectedOnTrack;
		case ChallengeType.CoinsTotal:
			return (double)Var.coinsEarned;
		case ChallengeType.CollectXLuckyFinds:
			return (double)Var.luckyFindCount;
		case ChallengeType.CrashOutXTimes:
			return (double)Var.timesCrashed;
		case ChallengeType.DoubleFlips:
			return (double)Var.doubleFlips;
		case ChallengeType.GetCrownsXTimes:
			return (double)Var.crownRecievedTimes;
		case ChallengeType.Jumps:
			return (double)Var.jumps;
		case ChallengeType.OvertakeOpponents:
			return (double)Var.overtakes;
		case ChallengeType.RampJumps:
			return (double)Var.rampJumps;
		case ChallengeType.ReachFinishXTimes:
			return (double)Var.timesFinished;
		case ChallengeType.TotalFlips:
			return (double)Var.flipCount;
		case ChallengeType.TripleFlips:
			return (double)Var.tripleFlips;
		case ChallengeType.WaveJumps:
			return (double)Var.waveJumps;
		case ChallengeType.Wins:
			return (double)Var.timesWon;
		default:
			return 0.0;
		}
	}

	/// <summary>
	/// Zeroes every counter that GetProgress reads, plus the daily second-currency count; the day
	/// streak is left as it is.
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
