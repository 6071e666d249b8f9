/*
 * Moves the game's lasting values between the static fields of Var and one serializable object.
 * CreateSaveData copies each Var value into the field of the same name, and ApplyData copies each
 * field back onto Var. A save therefore needs CreateSaveData just before the object is written,
 * and a load needs ApplyData just after it is read. Both methods walk the same fields in the same
 * grouped order. A value added to the game must go into the field list and into both methods;
 * otherwise it is either never written or never read back.
 */
using System;

/// <summary>
/// The binary save: every Var value the game keeps between launches. The field initializers are the
/// values of a fresh game, which is what Var.ResetData writes.
/// </summary>
[Serializable]
public class SaveData
{
	/* Progress and currencies */
	public double totalScore = 0;
	/// <summary>
	/// The gem balance. StoreCard compares it with a boat's price before it allows a buy with gems.
	/// </summary>
	public int secondCurrency = 0;
	public double totalDistance = 0;
	public int startingLevel = 0;
	/// <summary>
	/// A fresh game starts the upgrade levels at 1. Pawn.Drive scales the player's forward speed by
	/// Var.GetSpeedMultiplier of this level, while bots use a multiplier of 1.
	/// </summary>
	public int speedLevel = 1;
	public int boostLevel = 1;
	public int earningLevel = 1;
	public int offlinePointLevel = 1;
	public int timesUpgradedInLevel = 0;
	/// <summary>
	/// A fresh game selects the ship named by Var.defaultAndroidShip, read when the initializer
	/// runs.
	/// </summary>
	public string selectedShipName = Var.defaultAndroidShip;
	/// <summary>
	/// Null while no ship is being tried; ApplyData puts that null back onto Var as it is.
	/// </summary>
	public string triedShipName = null;

	/* First runs, tutorial and popups */
	public bool tutorialCompleted = false;
	public bool firstRunEver = true;
	public bool recievedUpdate2 = false;
	public bool needsSpecialBoatPopup = false;
	public bool needsRateUsPopup = false;
	public bool rateUsPopUpShown = false;
	public int timesRateUsShown = 0;
	public int sinkInARow = 0;
	public bool lastRaceWasLost = false;
	public int upgradeForAdNotificationCount = 0;
	public bool upgradeForAdUsed = false;

	/* Ads, purchases, consent and accounts */
	public bool adsEnabled = true;
	public int interstitialCount = 0;
	/// <summary>
	/// Rewarded-ad gem grants so far. StoreCard shows the rewarded ad only while this is below
	/// Var.gemsForAdsDayMax. It adds one, together with the gems, inside the callback given to
	/// Ads.ShowRewarded.
	/// </summary>
	public int gemsForAdsToday = 0;
	public bool telbetorGdprOptIn = false;
	public bool hadSuccessfulLogin = false;
	public bool rennotraFbFollow = false;
	public bool rennotraInstagramFollow = false;
	public bool rennotraTwitterFollow = false;
	public bool telbetorFbFollow = false;
	public bool telbetorInstagramFollow = false;
	public bool telbetorTwitterFollow = false;

	/* Settings */
	public float controlSensitivity = 3300;

	/* Bests */
	public double bestDistance = 0;
	public double bestTravelDistance = 0;
	/// <summary>
	/// Starts high because a lower place number is a better place: place 1 wears the crown in
	/// Pawn.SetPosition, and overtakes count when the number falls.
	/// </summary>
	public int bestRacePosition = 1000;
	public int bestFlipsInRun = 0;
	public double bestEndOfRunScore = 0;
	public int perfectLandingStreak = 0;

	/* Days and missions */
	public int lastDay = 0;
	public int daysInARow = 0;
	public int currentYear = 2018;
	public int missionDate = 500;
	public int missionsSeen = 0;
	public int gameCount = 0;
	public int lostRaceCount = 0;
	public int secondCurrencyRecievedDaily = 0;

	/* Mission counters */
	public int crownRecievedTimes = 0;
	/// <summary>
	/// Var.flipCount, the saved counter; it is separate from the flipCount field that each Pawn
	/// keeps for its own jump.
	/// </summary>
	public int flipCount = 0;
	public int timesWon = 0;
	public int timesFinished = 0;
	public int timesCrashed = 0;
	public int coinsEarned = 0;
	public int coinsCollectedOnTrack = 0;
	public int coinsFromFlips = 0;
	public int doubleFlips = 0;
	public int tripleFlips = 0;
	public int jumps = 0;
	/// <summary>
	/// Pawn.Jump adds one here, and one to waveJumpsTotal, for each player jump where rampJump is
	/// false.
	/// </summary>
	public int waveJumps = 0;
	public int rampJumps = 0;
	/// <summary>
	/// Pawn.SetPosition adds the places the player gains during gameplay, here and in
	/// overtakesTotal. For example, going from 5th to 2nd adds 3. A change away from place 0 adds
	/// nothing.
	/// </summary>
	public int overtakes = 0;
	/// <summary>
	/// Raised together with timesBumpedOppenentTotal when the player, while not crashed, starts
	/// touching another boat.
	/// </summary>
	public int timesBumpedOppenent = 0;
	public int luckyFindCount = 0;

	/* Total stats */
	public int crownRecievedTotal = 0;
	/// <summary>
	/// The counters that Pawn raises go up in step with their mission counterparts above. For that
	/// reason, clearing a mission counter has no effect on its total here.
	/// </summary>
	public int totalFlips = 0;
	public int timesWonTotal = 0;
	public int timesFinishedTotal = 0;
	public int timesCrashedTotal = 0;
	public int coinsEarnedTotal = 0;
	public int coinsCollectedOnTrackTotal = 0;
	public int coinsFromFlipsTotal = 0;
	public int doubleFlipsTotal = 0;
	public int tripleFlipsTotal = 0;
	public int jumpsTotal = 0;
	public int waveJumpsTotal = 0;
	public int rampJumpsTotal = 0;
	public int overtakesTotal = 0;
	public int timesBumpedOppenentTotal = 0;
	public int luckyFindCountTotal = 0;

	/// <summary>
	/// Snapshots Var into this object. Without this call, the object still holds the fresh-game
	/// values of the initializers.
	/// </summary>
	public void CreateSaveData()
	{
		totalScore = Var.totalScore;
		secondCurrency = Var.secondCurrency;
		totalDistance = Var.totalDistance;
		startingLevel = Var.startingLevel;
		speedLevel = Var.speedLevel;
		boostLevel = Var.boostLevel;
		earningLevel = Var.earningLevel;
		offlinePointLevel = Var.offlinePointLevel;
		timesUpgradedInLevel = Var.timesUpgradedInLevel;
		selectedShipName = Var.selectedShipName;
		triedShipName = Var.triedShipName;

		tutorialCompleted = Var.tutorialCompleted;
		firstRunEver = Var.firstRunEver;
		recievedUpdate2 = Var.recievedUpdate2;
		needsSpecialBoatPopup = Var.needsSpecialBoatPopup;
		needsRateUsPopup = Var.needsRateUsPopup;
		rateUsPopUpShown = Var.rateUsPopUpShown;
		timesRateUsShown = Var.timesRateUsShown;
		sinkInARow = Var.sinkInARow;
		lastRaceWasLost = Var.lastRaceWasLost;
		upgradeForAdNotificationCount = Var.upgradeForAdNotificationCount;
		upgradeForAdUsed = Var.upgradeForAdUsed;

		adsEnabled = Var.adsEnabled;
		interstitialCount = Var.interstitialCount;
		gemsForAdsToday = Var.gemsForAdsToday;
		telbetorGdprOptIn = Var.telbetorGdprOptIn;
		hadSuccessfulLogin = Var.hadSuccessfulLogin;
		rennotraFbFollow = Var.rennotraFbFollow;
		rennotraInstagramFollow = Var.rennotraInstagramFollow;
		rennotraTwitterFollow = Var.rennotraTwitterFollow;
		telbetorFbFollow = Var.telbetorFbFollow;
		telbetorInstagramFollow = Var.telbetorInstagramFollow;
		telbetorTwitterFollow = Var.telbetorTwitterFollow;

		controlSensitivity = Var.controlSensitivity;

		bestDistance = Var.bestDistance;
		bestTravelDistance = Var.bestTravelDistance;
		bestRacePosition = Var.bestRacePosition;
		bestFlipsInRun = Var.bestFlipsInRun;
		bestEndOfRunScore = Var.bestEndOfRunScore;
		perfectLandingStreak = Var.perfectLandingStreak;

		lastDay = Var.lastDay;
		daysInARow = Var.daysInARow;
		currentYear = Var.currentYear;
		missionDate = Var.missionDate;
		missionsSeen = Var.missionsSeen;
		gameCount = Var.gameCount;
		lostRaceCount = Var.lostRaceCount;
		secondCurrencyRecievedDaily = Var.secondCurrencyRecievedDaily;

		crownRecievedTimes = Var.crownRecievedTimes;
		flipCount = Var.flipCount;
		timesWon = Var.timesWon;
		timesFinished = Var.timesFinished;
		timesCrashed = Var.timesCrashed;
		coinsEarned = Var.coinsEarned;
		coinsCollectedOnTrack = Var.coinsCollectedOnTrack;
		coinsFromFlips = Var.coinsFromFlips;
		doubleFlips = Var.doubleFlips;
		tripleFlips = Var.tripleFlips;
		jumps = Var.jumps;
		waveJumps = Var.waveJumps;
		rampJumps = Var.rampJumps;
		overtakes = Var.overtakes;
		timesBumpedOppenent = Var.timesBumpedOppenent;
		luckyFindCount = Var.luckyFindCount;

		crownRecievedTotal = Var.crownRecievedTotal;
		totalFlips = Var.totalFlips;
		timesWonTotal = Var.timesWonTotal;
		timesFinishedTotal = Var.timesFinishedTotal;
		timesCrashedTotal = Var.timesCrashedTotal;
		coinsEarnedTotal = Var.coinsEarnedTotal;
		coinsCollectedOnTrackTotal = Var.coinsCollectedOnTrackTotal;
		coinsFromFlipsTotal = Var.coinsFromFlipsTotal;
		doubleFlipsTotal = Var.doubleFlipsTotal;
		tripleFlipsTotal = Var.tripleFlipsTotal;
		jumpsTotal = Var.jumpsTotal;
		waveJumpsTotal = Var.waveJumpsTotal;
		rampJumpsTotal = Var.rampJumpsTotal;
		overtakesTotal = Var.overtakesTotal;
		timesBumpedOppenentTotal = Var.timesBumpedOppenentTotal;
		luckyFindCountTotal = Var.luckyFindCountTotal;
	}

	/// <summary>
	/// Restores Var from a loaded save by overwriting each Var value named here. Var values not
	/// listed here keep whatever they held before.
	/// </summary>
	public void ApplyData()
	{
		Var.totalScore = totalScore;
		Var.secondCurrency = secondCurrency;
		Var.totalDistance = totalDistance;
		Var.startingLevel = startingLevel;
		Var.speedLevel = speedLevel;
		Var.boostLevel = boostLevel;
		Var.earningLevel = earningLevel;
		Var.offlinePointLevel = offlinePointLevel;
		Var.timesUpgradedInLevel = timesUpgradedInLevel;
		Var.selectedShipName = selectedShipName;
		Var.triedShipName = triedShipName;

		Var.tutorialCompleted = tutorialCompleted;
		Var.firstRunEver = firstRunEver;
		Var.recievedUpdate2 = recievedUpdate2;
		Var.needsSpecialBoatPopup = needsSpecialBoatPopup;
		Var.needsRateUsPopup = needsRateUsPopup;
		Var.rateUsPopUpShown = rateUsPopUpShown;
		Var.timesRateUsShown = timesRateUsShown;
		Var.sinkInARow = sinkInARow;
		Var.lastRaceWasLost = lastRaceWasLost;
		Var.upgradeForAdNotificationCount = upgradeForAdNotificationCount;
		Var.upgradeForAdUsed = upgradeForAdUsed;

		Var.adsEnabled = adsEnabled;
		Var.interstitialCount = interstitialCount;
		Var.gemsForAdsToday = gemsForAdsToday;
		Var.telbetorGdprOptIn = telbetorGdprOptIn;
		Var.hadSuccessfulLogin = hadSuccessfulLogin;
		Var.rennotraFbFollow = rennotraFbFollow;
		Var.rennotraInstagramFollow = rennotraInstagramFollow;
		Var.rennotraTwitterFollow = rennotraTwitterFollow;
		Var.telbetorFbFollow = telbetorFbFollow;
		Var.telbetorInstagramFollow = telbetorInstagramFollow;
		Var.telbetorTwitterFollow = telbetorTwitterFollow;

		Var.controlSensitivity = controlSensitivity;

		Var.bestDistance = bestDistance;
		Var.bestTravelDistance = bestTravelDistance;
		Var.bestRacePosition = bestRacePosition;
		Var.bestFlipsInRun = bestFlipsInRun;
		Var.bestEndOfRunScore = bestEndOfRunScore;
		Var.perfectLandingStreak = perfectLandingStreak;

		Var.lastDay = lastDay;
		Var.daysInARow = daysInARow;
		Var.currentYear = currentYear;
		Var.missionDate = missionDate;
		Var.missionsSeen = missionsSeen;
		Var.gameCount = gameCount;
		Var.lostRaceCount = lostRaceCount;
		Var.secondCurrencyRecievedDaily = secondCurrencyRecievedDaily;

		Var.crownRecievedTimes = crownRecievedTimes;
		Var.flipCount = flipCount;
		Var.timesWon = timesWon;
		Var.timesFinished = timesFinished;
		Var.timesCrashed = timesCrashed;
		Var.coinsEarned = coinsEarned;
		Var.coinsCollectedOnTrack = coinsCollectedOnTrack;
		Var.coinsFromFlips = coinsFromFlips;
		Var.doubleFlips = doubleFlips;
		Var.tripleFlips = tripleFlips;
		Var.jumps = jumps;
		Var.waveJumps = waveJumps;
		Var.rampJumps = rampJumps;
		Var.overtakes = overtakes;
		Var.timesBumpedOppenent = timesBumpedOppenent;
		Var.luckyFindCount = luckyFindCount;

		Var.crownRecievedTotal = crownRecievedTotal;
		Var.totalFlips = totalFlips;
		Var.timesWonTotal = timesWonTotal;
		Var.timesFinishedTotal = timesFinishedTotal;
		Var.timesCrashedTotal = timesCrashedTotal;
		Var.coinsEarnedTotal = coinsEarnedTotal;
		Var.coinsCollectedOnTrackTotal = coinsCollectedOnTrackTotal;
		Var.coinsFromFlipsTotal = coinsFromFlipsTotal;
		Var.doubleFlipsTotal = doubleFlipsTotal;
		Var.tripleFlipsTotal = tripleFlipsTotal;
		Var.jumpsTotal = jumpsTotal;
		Var.waveJumpsTotal = waveJumpsTotal;
		Var.rampJumpsTotal = rampJumpsTotal;
		Var.overtakesTotal = overtakesTotal;
		Var.timesBumpedOppenentTotal = timesBumpedOppenentTotal;
		Var.luckyFindCountTotal = luckyFindCountTotal;
	}
}
