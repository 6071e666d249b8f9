/*
 * Holds the game's global state as static fields on one class: progress, currencies, upgrade
 * levels, run and lifetime stats, ad and reward tuning, and link strings. Its static methods turn
 * upgrade levels into gameplay numbers, overwrite tuning values from Unity Remote Settings in a
 * coroutine, and persist state with BinaryFormatter into three files under
 * Application.persistentDataPath: the main save (through a SaveData object's CreateSaveData and
 * ApplyData), the owned-ship list, and the current three missions. LoadData moves values from
 * PlayerPrefs keys into the main file when that file is absent. Each load method catches a failed
 * deserialization instead of letting it throw.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Rennotra;
using GameAnalyticsSDK;
using System;

public class Var
{
    public static float freeGemsWaitTime = 1;
    /* Ammount of races played to get a free upgrade */
    public static int gamesToFreeUpgrade = 3;
    public static int missionDate = 500;
    public static float coinsPerFlip = 10;
    public static bool adsEnabled = true;
	public static int bestRacePosition = 1000;
    public static int interstitialCount = 0;
    public static float trackWidth = 14;
	public static double totalDistance = 0;
    public static double score = 5;
    public static int secondCurrency = 0;
    public static double totalScore = 0;
    public static int speedLevel = 1;
    public static int boostLevel = 1;
    public static int earningLevel = 1;
    public static int offlinePointLevel = 1;
    public static int sinkInARow = 0;
    public static bool firstRunInSession = true;
    public static bool analyticsInit = true;
    public static bool adsInit = false;

    public static bool tutorialCompleted = false;
    public static bool firstRunEver = true;

    public static bool telbetorGdprOptIn = false;

    /* Special Powerups */
    public static bool needsSpecialBoatPopup = false;
    public static bool needsRateUsPopup = false;
    public static bool rateUsPopUpShown = false;

    public static bool mysteryBoxSpawned = false;
    public static bool mysteryBoxRun = false;
    public static bool mysteryBoxCollected = false;
    public static bool unsinkableActive = false;

    public static double bestDistance = 0;
    public static double bestTravelDistance = 0;
    public static int rampSpawnGap = 7;
    public static int startingLevel = 0;

    public static string defaultiOSShip = "Jetski4";
    public static string defaultAndroidShip = "Jetski4";
    /// <summary>
    /// Starts from the iOS default, while ResetData, LoadShopData and the PlayerPrefs branch of
    /// LoadData use the Android default; both hold the same name here.
    /// </summary>
    public static string selectedShipName = defaultiOSShip;
    public static string tempSelectedShip = null;
    public static string triedShipName = null;

    public static int missionsSeen = 0;
    public static int gameCount = 0;
    public static int lostRaceCount = 0;
    public static int perfectLandingStreak = 0;
    public static bool lastRaceWasLost = false;
    public static int bestFlipsInRun = 0;
    public static double bestEndOfRunScore = 0;

    public static bool recievedUpdate2 = false;

    /// <summary>
    /// Appended to Application.persistentDataPath at each use, hence the leading slash.
    /// </summary>
    public static string shopSaveString = "/ShopSave.dat";
    public static string missionSaveString = "/MissionSave.dat";
    /// <summary>
    /// Main save file: written by SaveData and ResetData, read by LoadData.
    /// </summary>
    public static string savePath = Application.persistentDataPath + "/saveData.bin";

    public static int telbetorSquareWaitTime = 6;
    public static int telbetorSquareWaits = 0;

    /// <summary>
    /// Null until LoadShopData or ResetData assigns a list; SaveShopData writes whatever list this
    /// holds.
    /// </summary>
    public static List<string> boughtShips;
    public static float tileLength = 28;

    public static float controlSensitivity = 3300;
    public static float airControlSensitivity = 1000;
    public static float boostTime = 4;

    public static double levelCompleteDistance;

    /* Daily rewards */
    public static int lastDay = 0;
    public static int daysInARow = 0;
    public static int currentYear = 2018;

    public static int secondCurrencyRecievedDaily = 0;
    public static int crownRecievedTimes = 0;
    public static float levelDistanceStart;

    /* Game Count stats */
    public static int flipCount = 0;
    public static int timesWon = 0;
    public static int timesFinished = 0;
    public static int timesCrashed = 0;
    public static int coinsEarned = 0;
    public static int coinsCollectedOnTrack = 0;
    public static int coinsFromFlips = 0;
    public static int doubleFlips = 0;
    public static int tripleFlips = 0;
    public static int jumps = 0;
    public static int waveJumps = 0;
    public static int rampJumps = 0;
    public static int overtakes = 0;
    public static int timesBumpedOppenent = 0;
    public static int luckyFindCount = 0;
    public static int gemsForAdsToday = 0;

    /* Total stats */
    public static int crownRecievedTotal = 0;
    public static int totalFlips = 0;
    public static int timesWonTotal = 0;
    public static int timesFinishedTotal = 0;
    public static int timesCrashedTotal = 0;
    public static int coinsEarnedTotal = 0;
    public static int coinsCollectedOnTrackTotal = 0;
    public static int coinsFromFlipsTotal = 0;
    public static int doubleFlipsTotal = 0;
    public static int tripleFlipsTotal = 0;
    public static int jumpsTotal = 0;
    public static int waveJumpsTotal = 0;
    public static int rampJumpsTotal = 0;
    public static int overtakesTotal = 0;
    public static int timesBumpedOppenentTotal = 0;
    public static int luckyFindCountTotal = 0;

    public static int luckyFindExtraGemsChance = 25;

    public static int maxSecondReward = 10;
    public static int maxDailySecondCurrency = 100;

    public static int interstitialFrequency = 6;
    public static int interstitialSmallGain = 1;
    public static int interstitialBigRaceBonus = 1;
    public static int interstitialRewardedReduction = 1;
    public static int sinksNeededForDucky = 2;
    public static int maxUpgradeForAdNotifications = 3;
    public static int rateUsLevel = 1;

    public static int mysteryBoxChance = 50;
    public static int mysteryBoxPowerChance = 100;

    /// <summary>
    /// Defaults only; GetRemoteSettings overwrites each from the key whose name carries the same
    /// range.
    /// </summary>
    public static int interstitialGain0to20 = 3;
    public static int intersitialGain20to40 = 3;
    public static int interstitialGain40to60 = 7;
    public static int interstitialGain60to80 = 7;
    public static int interstitialGain80to100 = 7;
    public static int interstitialGain100 = 5;


    public static int gemsForAd = 20;
    public static int gemsForTime = 5;
    public static int gemsForFollow = 10;
    public static int gemsForAdsDayMax = 5;



    /// <summary>
    /// Defaults, replaced in GetRemoteSettings by the gameover_offer_a to gameover_offer_e chance
    /// keys in this order.
    /// </summary>
    public static float AdRule_adForGemsPercentage = 0.2f;
    public static float AdRule_removeAdsPercentage = 0.13f;
    public static float AdRule_tryBoatPercentage = 0.70f;
    public static float AdRule_gemsForSocialPercentage = 0.2f;
    public static float AdRule_boatsForGemsPercentage = 0.5f;

    public static float minSecondReward = 10f;
    public static int upgradeForAdNotificationCount = 0;
    public static bool upgradeForAdUsed = false;

    public static int timesUpgradedInLevel = 0;
    public static int timesRateUsShown = 0;

    public static bool loggedIn = false;
    public static bool hadSuccessfulLogin = false;
    public static string leaderboardAndroid = "LEADERBOARD_ANDROID_ID";
    public static string leaderboardIOS = "LEADERBOARD_IOS_ID";
    public static float suffixSize = 50;

    /* External links */
    public static string privacyPolicyLink = "https://legal.example/privacypolicy";

    public static string instagramWebLink = "http://instagram.publisher.example/";
    public static string instagramAppLink = "instagram://user?username=publisher_account";
    public static string facebookWebLink = "http://facebook.publisher.example/";
    public static string facebookAppLinkIOS = "fb://profile/PUBLISHER_PAGE_ID";
    public static string facebookAppLinkAndroid = "fb://page/PUBLISHER_PAGE_ID";
    public static string twitterWebLink = "http://twitter.publisher.example/";
    public static string twitterAppLink = "twitter://user?user_id=PUBLISHER_USER_ID";

    public static string instagramWebLinkRennotra = "http://instagram.developer.example/";
    public static string instagramAppLinkRennotra = "instagram://user?username=developer_account";
    public static string facebookWebLinkRennotra = "http://facebook.developer.example/";
    public static string facebookAppLinkIOSRennotra = "fb://profile/DEVELOPER_PAGE_ID";
    public static string facebookAppLinkAndroidRennotra = "fb://page/DEVELOPER_PAGE_ID";
    public static string twitterWebLinkRennotra = "https://twitter.developer.example/";
    public static string twitterAppLinkRennotra = "twitter://user?user_id=DEVELOPER_USER_ID";

    public static bool rennotraFbFollow = false;
    public static bool rennotraInstagramFollow = false;
    public static bool rennotraTwitterFollow = false;
    public static bool telbetorFbFollow = false;
    public static bool telbetorInstagramFollow = false;
    public static bool telbetorTwitterFollow = false;

    public static string playStoreLink = "https://play.google.com/store/apps/details?id=com.example.game";
    public static string appStoreLink = "https://itunes.apple.com/us/app/game/id0000000000?mt=8";

    /// <summary>
    /// Seconds GetRemoteSettings waits for Remote Settings, measured with Time.time from the start
    /// time passed to it.
    /// </summary>
    private static float Timeout = 8f;

    /// <summary>
    /// Math.Pow(lvl, 1) is lvl, so the price is 200 × lvl rounded to a multiple of 5: level 3 gives
    /// 600 / 5 = 120, times 5 = 600. For whole levels 200 × lvl is already a multiple of 5, so the
    /// rounding changes nothing.
    /// </summary>
    public static double GetUpgradePrice(int lvl)
    {
        return System.Math.Round(200 * System.Math.Pow(lvl, 1) / 5) * 5;
    }

    /// <summary>
    /// Level 1 gives 0.5 + 1 = 1.5; level 32 gives 0.5 + 8 = 8.5, since 32^0.6 = 2^3.
    /// </summary>
    public static float GetStrength(int lvl)
    {
        return 0.5f + Mathf.Pow(lvl, 0.6f);
    }

    /// <summary>
    /// Level 1 gives 80 + 5 × 10^0.65 ≈ 80 + 5 × 4.47 ≈ 102.3.
    /// </summary>
    public static float GetFuelSize(int lvl)
    {
        return 80 + 5 * Mathf.Pow(10 * lvl, 0.65f);
    }

    /// <summary>
    /// Below 50 the curve is 10 × lvl^0.2 (level 1 gives 10, level 32 gives 20); from 50 the
    /// flatter exponent plus 0.38 takes over, and the two meet closely: level 49 and level 50 both
    /// give about 21.8.
    /// </summary>
    public static float GetBoostVal(int lvl)
    {
        if (lvl < 50)
            return 10 * Mathf.Pow(lvl, 0.2f);

        return 10 * (Mathf.Pow(lvl, 0.15f) + 0.38f);
    }

    /// <summary>
    /// Level 1 gives 1.0 and each level adds 0.1, so level 5 gives 1.4; UpgradeButton shows 100
    /// times this as a percentage.
    /// </summary>
    public static float GetEarningsMultiplier(int lvl)
    {
        return 0.9f + lvl * 0.1f;
    }

    /// <summary>
    /// Level 1 gives 0.5 × 1 + 0.5 = 1.0; with exponent 0.45 the value grows slower than the level.
    /// </summary>
    public static float GetSpeedMultiplier(int lvl)
    {
        return 0.5f * Mathf.Pow(lvl, 0.45f) + 0.5f;
    }

    public static float GetOfflineCoinAmount()
    {
        float coins = 0;
        return coins;
    }


    /// <summary>
    /// Order matters: boughtShips is reset and written to the shop file first, then PlayerPrefs is
    /// cleared, then the main file is overwritten with a new SaveData on which CreateSaveData is
    /// not called, so it carries that class's initial values rather than the statics in memory. Of
    /// the statics, only the ship list, selected ship and score are reset here.
    /// </summary>
    public static void ResetData()
    {
        boughtShips = new List<string>();
        boughtShips.Add(defaultAndroidShip);
        selectedShipName = defaultAndroidShip;

        SaveShopData();

        PlayerPrefs.DeleteAll();

        using (Stream file = File.Open(savePath, FileMode.Create))
        {
            BinaryFormatter bin = new BinaryFormatter();

            SaveData saveData = new SaveData();
            bin.Serialize(file, saveData);
        }

        score = 0;
    }

    public static void SaveData()
    {
        // FileMode.Create replaces any existing file, and the using block closes it even if
        // serialization throws.
        using (Stream file = File.Open(savePath, FileMode.Create))
        {
            BinaryFormatter bin = new BinaryFormatter();

            SaveData saveData = new SaveData();
            // Unlike ResetData, the object is filled by CreateSaveData before it is written.
            saveData.CreateSaveData();
            bin.Serialize(file, saveData);
        }
    }
    /// <summary>
    /// With a save file, the object read back is handed to ApplyData; without one, values come from
    /// PlayerPrefs keys. The stream here is closed by hand in each path rather than by a using
    /// block.
    /// </summary>
    public static void LoadData()
    {
        if (File.Exists(savePath))
        {
            BinaryFormatter bin = new BinaryFormatter();
            FileStream file = File.Open(savePath, FileMode.Open);
            SaveData saveData;
            try
            {
                saveData = (SaveData)bin.Deserialize(file);
            }
            catch
            {
                // As in LoadMissionData, a corrupt file or one from another version is not read:
                // the values in memory stay, and the next save replaces the file.
                file.Close();
                return;
            }
            saveData.ApplyData();
            file.Close();
        }
        else
        {
            selectedShipName = PlayerPrefs.GetString("selectedShipName", defaultAndroidShip);
            recievedUpdate2 = Rennotra.Prefs.GetBool("recievedUpdate2");

            bestEndOfRunScore = Rennotra.Prefs.GetDouble("bestEndOfRunScore");

            bestFlipsInRun = PlayerPrefs.GetInt("bestFlipsInRun");
            perfectLandingStreak = PlayerPrefs.GetInt("perfectLandingStreak");
            gameCount = PlayerPrefs.GetInt("gameCount");
            missionsSeen = PlayerPrefs.GetInt("missionsSeen");
            // Some keys differ from the field names: flipCount reads "totalFlips", boostLevel
            // "fuelTankLevel" and earningLevel "flipPointLevel".
            flipCount = PlayerPrefs.GetInt("totalFlips");
            startingLevel = PlayerPrefs.GetInt("startingLevel");
            totalScore = Rennotra.Prefs.GetDouble("totalScore");
            secondCurrency = PlayerPrefs.GetInt("secondCurrency");
            totalDistance = Rennotra.Prefs.GetDouble("totalDistance");
            // The four levels default to 1 when the key is absent; PlayerPrefs.GetInt without a
            // default gives 0.
            speedLevel = PlayerPrefs.GetInt("speedLevel", 1);
            boostLevel = PlayerPrefs.GetInt("fuelTankLevel", 1);
            earningLevel = PlayerPrefs.GetInt("flipPointLevel", 1);
            offlinePointLevel = PlayerPrefs.GetInt("offlinePointLevel", 1);

            bestDistance = Rennotra.Prefs.GetDouble("bestDistance");
            bestTravelDistance = Rennotra.Prefs.GetDouble("bestTravelDistance");

            tutorialCompleted = Rennotra.Prefs.GetBool("tutorialCompleted");

            // Writing the file now means the next LoadData takes the file branch and never reads
            // these PlayerPrefs keys again.
            SaveData();
        }
    }

    #region Follow

    /// <summary>
    /// True while any of the three flags is still false; false only once all three are set.
    /// </summary>
    public static bool TelbetorFollowAvailable()
    {
        return (!telbetorFbFollow || !telbetorInstagramFollow || !telbetorTwitterFollow);
    }

    /// <summary>
    /// Same rule as TelbetorFollowAvailable, over the other three flags.
    /// </summary>
    public static bool RennotraFollowAvailable()
    {
        return (!rennotraFbFollow || !rennotraInstagramFollow || !rennotraTwitterFollow);
    }

    /// <summary>
    /// Only the six web link fields are compared, so an app link string sets no flag; the main file
    /// is written in every case, even when nothing matched.
    /// </summary>
    public static void SaveSocialFollow(string webLink)
    {
        if (webLink == facebookWebLinkRennotra)
        {
            rennotraFbFollow = true;
        }
        if (webLink == instagramWebLinkRennotra)
        {
            rennotraInstagramFollow = true;
        }
        if (webLink == twitterWebLinkRennotra)
        {
            rennotraTwitterFollow = true;
        }
        if (webLink == facebookWebLink)
        {
            telbetorFbFollow = true;
        }
        if (webLink == instagramWebLink)
        {
            telbetorInstagramFollow = true;
        }
        if (webLink == twitterWebLink)
        {
            telbetorTwitterFollow = true;
        }

        SaveData();
    }
    #endregion

    /// <summary>
    /// Coroutine, run with StartCoroutine. It yields one frame at a time until Remote Settings
    /// holds at least one key or Timeout seconds have passed since startTime. Each read passes the
    /// current value as default, so a key not received leaves its field unchanged. Example:
    /// startTime 10 and nothing received ends the loop once Time.time reaches 18, and every field
    /// keeps its value.
    /// </summary>
    public static System.Collections.IEnumerator GetRemoteSettings(float startTime)
    {

        while (UnityEngine.RemoteSettings.GetCount() == 0 && Time.time - startTime < Timeout)
        {
            yield return null;
        }


        maxSecondReward = UnityEngine.RemoteSettings.GetInt("lucky_find_max_gems", maxSecondReward);
        maxDailySecondCurrency = UnityEngine.RemoteSettings.GetInt("lucky_find_daily_gems", maxDailySecondCurrency);
        sinksNeededForDucky = UnityEngine.RemoteSettings.GetInt("ducky_fail_count", sinksNeededForDucky);
        maxUpgradeForAdNotifications = UnityEngine.RemoteSettings.GetInt("free_upgrade_wait_time", maxUpgradeForAdNotifications);
        rateUsLevel = UnityEngine.RemoteSettings.GetInt("rate_us_level", rateUsLevel);
        luckyFindExtraGemsChance = UnityEngine.RemoteSettings.GetInt("lucky_find_extra_gems_chance", luckyFindExtraGemsChance);
        // This one writes a field of another class, SecretMenu.
        SecretMenu.settingsVersion = UnityEngine.RemoteSettings.GetInt("settings_version", SecretMenu.settingsVersion);
        mysteryBoxChance = UnityEngine.RemoteSettings.GetInt("mystery_box_chance", mysteryBoxChance);
        gemsForAd = UnityEngine.RemoteSettings.GetInt("gems_for_ad", gemsForAd);
        gemsForFollow = UnityEngine.RemoteSettings.GetInt("gems_for_follow", gemsForFollow);
        gemsForAdsDayMax = UnityEngine.RemoteSettings.GetInt("gems_for_ads_day_total", gemsForAdsDayMax);

        interstitialGain0to20 = UnityEngine.RemoteSettings.GetInt("interstitial_gain_0-20", interstitialGain0to20); ;
        intersitialGain20to40 = UnityEngine.RemoteSettings.GetInt("interstitial_gain_20-40", intersitialGain20to40);
        interstitialGain40to60 = UnityEngine.RemoteSettings.GetInt("interstitial_gain_40-60", interstitialGain40to60);
        interstitialGain60to80 = UnityEngine.RemoteSettings.GetInt("interstitial_gain_60-80", interstitialGain60to80);
        interstitialGain80to100 = UnityEngine.RemoteSettings.GetInt("interstitial_gain_80-100", interstitialGain80to100);
        interstitialGain100 = UnityEngine.RemoteSettings.GetInt("interstitial_gain_100", interstitialGain100);

        interstitialFrequency = UnityEngine.RemoteSettings.GetInt("interstitial_total", interstitialFrequency);
        interstitialRewardedReduction = UnityEngine.RemoteSettings.GetInt("interstitial_rewarded_subtraction", interstitialRewardedReduction);

        AdRule_adForGemsPercentage = UnityEngine.RemoteSettings.GetFloat("gameover_offer_a_chance", AdRule_adForGemsPercentage);
        AdRule_removeAdsPercentage = UnityEngine.RemoteSettings.GetFloat("gameover_offer_b_chance", AdRule_removeAdsPercentage);
        AdRule_tryBoatPercentage = UnityEngine.RemoteSettings.GetFloat("gameover_offer_c_chance", AdRule_tryBoatPercentage);
        AdRule_gemsForSocialPercentage = UnityEngine.RemoteSettings.GetFloat("gameover_offer_d_chance", AdRule_gemsForSocialPercentage);
        AdRule_boatsForGemsPercentage = UnityEngine.RemoteSettings.GetFloat("gameover_offer_e_chance", AdRule_boatsForGemsPercentage);

        // These keys end in _android but are read on every platform.
        interstitialSmallGain = UnityEngine.RemoteSettings.GetInt("interstitial_short_run_android", interstitialSmallGain);
        interstitialBigRaceBonus = UnityEngine.RemoteSettings.GetInt("interstitial_long_run_bonus_android", interstitialBigRaceBonus);
    }

    /// <summary>
    /// On success only boughtShips changes and selectedShipName is left as it is; a missing file
    /// gives the same result as the damaged case below.
    /// </summary>
    public static void LoadShopData()
    {
        if (File.Exists(Application.persistentDataPath + shopSaveString))
        {
            BinaryFormatter bin = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + shopSaveString, FileMode.Open);
            ShopData shopData;
            try
            {
                shopData = (ShopData)bin.Deserialize(file);
            }
            catch
            {
                // A damaged file reads as no file: only the default ship is owned.
                file.Close();
                boughtShips = new List<string>();
                boughtShips.Add(defaultAndroidShip);
                selectedShipName = defaultAndroidShip;
                return;
            }
            file.Close();

            boughtShips = shopData.boughtShips;
        }
        else
        {
            boughtShips = new List<string>();
            boughtShips.Add(defaultAndroidShip);
            selectedShipName = defaultAndroidShip;
        }
    }

    /// <summary>
    /// File.Create replaces the file on each call; the current list is written as it is, so later
    /// edits to boughtShips need another call to be stored.
    /// </summary>
    public static void SaveShopData()
    {
        BinaryFormatter bin = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + shopSaveString);

        ShopData shopData = new ShopData();
        shopData.boughtShips = boughtShips;

        bin.Serialize(file, shopData);
        file.Close();
    }

    /// <summary>
    /// Returns null both when the file is absent and when it fails to deserialize, so callers must
    /// handle null; the array read back is returned without checks on its length.
    /// </summary>
    public static CurrentMissions LoadMissionData()
    {
        if (File.Exists(Application.persistentDataPath + missionSaveString))
        {
            BinaryFormatter bin = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + missionSaveString, FileMode.Open);
            CurrentMissions currentMissions;
            try
            {
                currentMissions = (CurrentMissions)bin.Deserialize(file);
            }
            catch
            {
                file.Close();
                return null;
            }
            file.Close();

            return currentMissions;
        }
        return null;
    }

    /// <summary>
    /// Exactly three missions are read from The.missionScreen.missions, indices 0 to 2, so
    /// The.missionScreen must be set and its array must hold at least three entries before this
    /// runs.
    /// </summary>
    public static void SaveMissionData()
    {
        BinaryFormatter bin = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + missionSaveString);

        MissionSaveData[] _missions = new MissionSaveData[3];

        for (int i = 0; i < 3; i++)
        {
            _missions[i] = new MissionSaveData(The.missionScreen.missions[i].challenge,
                                              The.missionScreen.missions[i].challangeCompleteValue, The.missionScreen.missions[i].complete, The.missionScreen.missions[i].reward);
        }

        CurrentMissions currentMissions = new CurrentMissions(_missions);

        bin.Serialize(file, currentMissions);
        file.Close();
    }
}

/// <summary>
/// BinaryFormatter only writes types marked Serializable and matches fields by name, so renaming
/// boughtShips would make older shop files fail to deserialize and LoadShopData would fall back to
/// the default ship.
/// </summary>
[System.Serializable]
public class ShopData
{
    public List<string> boughtShips;
}

/// <summary>
/// Wraps the mission array so it is saved as one object; the same field-name rule ties this class
/// to files already written.
/// </summary>
[System.Serializable]
public class CurrentMissions
{
    public MissionSaveData[] missions;

    public CurrentMissions(MissionSaveData[] missions)
    {
        this.missions = missions;
    }
}

/// <summary>
/// One mission's saved state; SaveMissionData fills it from a mission's challenge, completion
/// value, complete flag and reward, in the constructor's order.
/// </summary>
[System.Serializable]
public class MissionSaveData
{
    public ChallengeType challenge;
    public double challangeCompleteValue;
    public bool complete;
    public int reward;

    public MissionSaveData(ChallengeType challenge, double challangeCompleteValue, bool complete, int reward)
    {
        this.challenge = challenge;
        this.challangeCompleteValue = challangeCompleteValue;
        this.complete = complete;
        this.reward = reward;
    }
}
