/*
 * Runs the game's whole UI layer. It registers itself globally, looks up each menu screen by name,
 * restores shop data and decides which screen opens after the scene loads. Each frame it reads the
 * game state to move the distance bar, refresh the race position, keep the in-game screen open
 * during play and dim or undim the background, and it routes Escape through BackButton. The end of
 * a run is a chain of coroutines and LeanTween callbacks that count up the run's score, fly
 * currency particles into the counters and then reset the game. The remaining members are helpers
 * for boat preview buttons, social follow rewards, unlock popups and debug tuning sliders, and all
 * of them read and write the static Var fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rennotra.Math;
using UnityEngine.Purchasing;
using System.IO;
using GameAnalyticsSDK;
using Heyzap;
using Ketchapp;
using Math = Rennotra.Math.Math;

public partial class GuiControl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, while The.guiControl is assigned in Awake, so code that runs during
    /// another object's Awake can only reach this instance through The.guiControl.
    /// </summary>
    public static GuiControl Instance;

    public Canvas mainCanvas;
	public Animator backgroundFadeAnimator;
	public Camera UICamera;
    /// <summary>
    /// While active, this object covers the UI and swallows input. EnableInteractivity and
    /// DisableInteractivity toggle it, and BackButton does nothing while it is active.
    /// </summary>
    public GameObject interactivityBlocker;
	/// <summary>
	/// Mirrors the background fade animator's state. Update calls ShowBackgroundFade and
	/// HideBackgroundFade every frame, and this flag lets a trigger fire only on an actual change.
	/// </summary>
	private bool backgroundFadeVisible;

	[Header ("Currency")]
	public Sprite activeCoinSprite;
	public Sprite inactiveCoinSprite;
	public Sprite activeGemSprite;
	public Sprite inactiveGemSprite;
	public Animator currencyAnimator;
	public Animator primaryCurrencyAnimator;
	public Animator secondaryCurrencyAnimator;
	public Text primaryCurrencyText;
	public Text secondaryCurrencyText;
	public CurrencyParticle currencyParticle;
	public Image primaryCurencyImage;
	public Image SecondaryCurrencyImage;
	/// <summary>
	/// Same guard for the counters and the progress bar. Both flags start true, so a first Unhide
	/// call is ignored and a first Hide call plays.
	/// </summary>
	private bool currencyVisible = true;
	private bool progressBarVisible = true;

    [Header ("Loading Screen")]
	public GameObject loadingScreen;
	public RectTransform loadingBar;
    /// <summary>
    /// True from ShowLoadingScreen until the loading coroutine has faded the screen out and
    /// deactivated it.
    /// </summary>
    internal bool loadingScreenEnabled;

	[Header ("Game Over")]
	public Sprite rennotraLogo;
	public Sprite ketchappLogo;
	public RectTransform ketchappSquarePoint;
	public RectTransform gameOverContents;
	public Animator gameOverCupAnimator;
	public Transform GameOverCupCenter;
	public Text GameOverFirstPlaceDesc;
	public Text GameOverSimplePlaceDesc;
	public Text gameOverCrashDesc;
	public Text GameOverDistance;
	public Text GameOverTotalScore;
	public Button gameOverRemoveAdsButton;
	public GameObject GameOverRemoveAdsShine;
	public GameObject GameOverRemoveAdsPurchased;
	public GameObject gameOverDuckyButton;
	public GameObject gameOverBuyBoatButton;
	public GameObject gameOverTryBoatButton;
	public GameObject gameOverGemsForAdsButton;
	public Transform gameOverGemsForAdsGem;
	public Transform gameOverGemsForFollowGem;
	public GameObject gameOverGemsForFollowButton;
	public Image gameOverFollowNetworkImage;
	public Image gameOverFollowCompanyImage;
	public Text gameOverGemsForAdText;
	public Text gameOverGemsForFollowText;
	public Text gameOverTryBoatName;
	public Transform gameOverTryButtonGraphicsHolder;
	public Text gameOverBuyCost;
	public Text gameOverBuyBoatName;
	public Transform gameOverBuyButtonGraphicsHolder;
	public GameObject GameOverBuyDiamondIcon;
	public GameObject gameOverBuyBoatShine;
	public Button GameOverDoubleButton;
	public GameObject GameOverDoubleShine;
	public Button GameOverPointsButton;
	public Image gameOverDoubleCoinIcon;
	public Text GameOverDoubleText;
	public Text GameOverTitle;
	public Transform gameOverCoinStart;
	public Transform gameOverDoubleCoinStart;
	public Image reviveBar;
	public Transform challangeCompleteShipPos;
	public GameEffect levelUpEffect;
	public GameObject freeUpgradeButton;
	public GameObject gameOverCrashedHolder;
	public GameObject gameOverPlaceHolder;
	public GameObject gameOverFirstPlaceHolder;
	public GameObject gameOverTutorialHolder;
    public GameObject gameOverEarningsHolder;
    public GameObject gameOverSmallButtonHolder;
    public Button gameOverLeaderboardsButton;
    public Button gameOverSocialButton;
	public Button gameOverTwitterButton;
	public Image gameOverSocialButtonIcon;
    public GameObject doubleButtonShine;
    private double oldScore;
	private bool scoreAdded;
    internal bool fading;
    /// <summary>
    /// Set by CollectPoints. While it is true, CollectPoints and UseSocial return at once, so the
    /// end-of-run reward cannot be taken a second time until the flag is cleared.
    /// </summary>
    internal bool coinsCollected;
    /// <summary>
    /// CollectPoints overwrites this with Var.score on each collection; 10 is only its value before
    /// the first one.
    /// </summary>
    private double scoreGained = 10d;

	[Header ("In Game")]
	public Animator progressBarAnimator;
	public CoinAddEffect coinAddEffect;
	private CoinAddEffect currentCoinAddEffect;
	public Image screenFlash;
	public AnimationCurve screenFlashCurve;
	public Animator fadeAnimator;
	public Image fadeImage;
	public Text followPopupText;
	public CanvasGroup followPopup;
	public CanvasGroup challangeCompleteBG;
	public Gradient fuelGradient;
    public Text offlineCoinsPerH;

    [Header ("Tutorial")]
	public GameObject tutorialUI;
	public float tutorialGameOverOffset = -270f;

	[Header ("InGame Texts")]
	public Text perfectText;
	public Text stageText;
	public Text racePositionText;

    [Header ("Distance Bar")]
    public RectTransform distanceFillArea;
    public RectTransform distanceSlider;
    public RectTransform bestPositionRect;

	[Header ("Integrations")]
	public Text integrationBlockerText;
    public GameObject ketchappFade;

    public Text errorText;

	[HideInInspector]
	public bool interstitialShown;

	private bool reviveShown;

    internal ShopMenu shopMenu;
    internal StoreScreen storeMenu;
    internal MissionScreen missionScreen;
    internal LuckyFindScreen luckyFindScreen;
    internal OptionsMenu optionsMenu;
    internal MenuScreen chellangeCompletePopup;
    internal DuckyPopup specialBoatPopup;
    internal MainMenu mainScreen;
    internal MenuScreen inGameScreen;
    internal MenuScreen gameOverMenu;
    /// <summary>
    /// Last race position seen by Update, so the position label is rewritten and flashed only when
    /// the position changes.
    /// </summary>
    private int prevPlayerPosition;

	/// <summary>
	/// While false, BackButton ignores every back press.
	/// </summary>
	private bool canCollectCoins = true;
	private bool challangesShow;

	private bool luckyFindShown;

	/// <summary>
	/// LeanTween ids, where -1 means nothing has been scheduled yet. closePerfectID holds the
	/// pending fade-out of perfectText and is cancelled whenever a new landing message arrives.
	/// </summary>
	private int closePerfectID = -1;
	private int reviveID = -1;
	/// <summary>
	/// Boat currently shown in the unlock popup; CloseBoatPopup reads it again when the player
	/// chooses to equip it.
	/// </summary>
	private ShipSkin currentlyUnlockedSkin;
	/// <summary>
	/// Two-step handshake for social links. UseSocial raises clikedSocialButton, OnApplicationPause
	/// turns it into launchedApp, and UseSocial's delayed check reads launchedApp and clears it.
	/// </summary>
	private bool launchedApp;
    private bool clikedSocialButton;

    [HideInInspector]
    public bool ketchappSquareActive;
    private Coroutine socialCoroutine;

    [HideInInspector]
    public ShipSkin skinToUnlock;
	private ShipSkin gameOverSkinToBuy;
	private bool usedDouble;
	private bool socialHasApp;
	/// <summary>
	/// Link pair and app flag chosen by SetupGemsForSocialButton, which GemsForFollow later passes
	/// to UseSocial.
	/// </summary>
	private string socialWebLink = string.Empty;
	private string socialAppLink = string.Empty;

    #region Debug Menu
    [Header ("Debug menu")]
    public GameObject debugConsole;
    public GameObject debugMenu;

    public Text debugConsloeText;
    /// <summary>
    /// Static, so every instance shares it; Start copies it into the console label.
    /// </summary>
    private static string debugText = "Debug console";

    public Text debugSensitivityText;
    public Slider debugSensitivitySlider;

    public Text debugMaxAngleText;
    public Slider debugMaxAngleSlider;

    public Text debugAirSensitivityText;
    public Slider debugAirSensitivitySlider;

    public Text debugDragText;
    public Slider debugDragSlider;

    public Text debugSpeedMultiplierText;
    public Slider debugSpeedMultiplierSlider;

    public Text debugminSpeedText;
    public Slider debugMinSpeedSlider;

    public Text debugAccelerationText;
    public Slider debugAccelerationSlider;

    public Text debugBoostText;
    public Slider debugBoostSlider;
    
    public Text debugTutorialSlowdownText;
    public Slider debugTutorialSlowdownSlider;

    public Text debugJumpMultiplierText;
    public Slider debugJumpMultiplierSlider;

    public Toggle disableAdsToggle;
    #endregion

	/// <summary>
	/// Tinted green or red by CheckGdprState.
	/// </summary>
	public Image gdprState;
    public ShipSkin testSkin;

    // CHEATS

    public void AddAllShips ()
    {
        // Adds each missing skin name once, so running the cheat again adds nothing. The shop data
        // is saved once, after the loop.
        foreach (ShipSkin skin in The.gameLogic.shipSkins)
        {
            if (!Var.boughtShips.Contains (skin.name))
            {
                Var.boughtShips.Add (skin.name);
                Debug.Log ("Bought ships CHEAT!");
            }
        }
        Var.SaveShopData ();
    }

    public ShipSkin GetAffordableBoat()
	{
        // sort the boats in random
        int[] sorted = new int[The.gameLogic.shipSkins.Length];

        // Starts from the identity order 0..n-1, so every boat index appears exactly once before
        // the shuffle.
        for (int i = 0; i < sorted.Length; i++)
        {
            sorted[i] = i;
        }

        int n = sorted.Length;
        // Fisher–Yates shuffle. Random.Range with int bounds excludes the upper bound, so k runs
        // from 0 to n inclusive and each slot swaps with itself or an earlier slot. With three
        // boats, n becomes 2 with k in 0–2, then n becomes 1 with k in 0–1, which gives each of
        // the six orders the same chance.
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            int value = sorted[k];
            sorted[k] = sorted[n];
            sorted[n] = value;
        }

        //get a random boat that player can afford, also check some stuff
        for (int i = 0; i < sorted.Length; i++)
        {
            ShipSkin skin = The.gameLogic.shipSkins[sorted[i]];
            // A boat qualifies only if all of these hold: it is not owned, its price is no more
            // than secondCurrency, it is not sold for real money, and its challenge type is none
            // of the three excluded ones. The first qualifying boat in shuffled order wins.
            if (!Var.boughtShips.Contains(skin.name) && Var.secondCurrency >= skin.price && !skin.buyForRealCurrency && skin.challengeType != ChallengeType.Reach50Luckyfind && skin.challengeType != ChallengeType.BuyyForFollowOnTwitter && skin.challengeType != ChallengeType.FindAllHiddenBoatsChallenge)
            {
                return skin;
            }
        }

		// Null when every boat is owned, too expensive or excluded, so callers must handle a null
		// result.
		return null;
	}
    
    public ShipSkin GetTryBoat()
    {
        // Only boats whose HasPowers returns true are candidates.
        List<ShipSkin> shipSkinsWhitPowers = new List<ShipSkin>();

        //make the list of only boats that have powers
        foreach (ShipSkin skin in The.gameLogic.shipSkins)
        {
            if (skin.HasPowers())
            {
                shipSkinsWhitPowers.Add(skin);
            }
        }
        
        // sort the boats in random
        int[] sorted = new int[shipSkinsWhitPowers.Count];

        for (int i = 0; i < sorted.Length; i++)
        {
            sorted[i] = i;
        }

        // Same shuffle, but over indices into the filtered list rather than into shipSkins.
        int n = sorted.Length;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            int value = sorted[k];
            sorted[k] = sorted[n];
            sorted[n] = value;
        }

        //get a random boat that player doesn't own yet, also check some stuff
        for (int i = 0; i < sorted.Length; i++)
        {
            ShipSkin skin = shipSkinsWhitPowers[sorted[i]];
            // Unlike GetAffordableBoat, price and real-money sale are not checked here; only
            // ownership and the three excluded challenge types are.
            if (!Var.boughtShips.Contains(skin.name) && skin.challengeType != ChallengeType.Reach50Luckyfind && skin.challengeType != ChallengeType.BuyyForFollowOnTwitter && skin.challengeType != ChallengeType.FindAllHiddenBoatsChallenge)
            {
                return skin;
            }
        }

        // Null when no boat has powers or every candidate is owned or excluded.
        return null;
    }

    private void Awake ()
	{
		Application.targetFrameRate = 120;
		// Registered in Awake so that other objects can reach this instance through The.guiControl
		// from their own Start.
		The.guiControl = this;
		coinAddEffect.gameObject.SetActive (false);
        // The screen lookups below come after this setup call. The casts throw if a screen with
        // that name is not of the expected type.
        MenuScreen.SetupMenuScreens(transform);
        mainScreen = (MainMenu)MenuScreen.GetByName("MainScreen");
        inGameScreen = MenuScreen.GetByName("InGame");
        gameOverMenu = MenuScreen.GetByName("GameOver");
        storeMenu = (StoreScreen)MenuScreen.GetByName("Store");
        shopMenu = (ShopMenu)MenuScreen.GetByName("Shop");
        missionScreen = (MissionScreen)MenuScreen.GetByName("MissionScreen");
        optionsMenu = (OptionsMenu)MenuScreen.GetByName("Options");
        luckyFindScreen = (LuckyFindScreen)MenuScreen.GetByName("LuckyFind");
        chellangeCompletePopup = MenuScreen.GetByName("ChallengeCompletePopup");
        specialBoatPopup = (DuckyPopup)MenuScreen.GetByName("SpecialBoatPopup");

        The.shopMenu = shopMenu;
        The.missionScreen = missionScreen;
        // Missions are generated in Awake, before Start calls CheckNewMissions and
        // AllMissionsComplete.
        The.missionScreen.GenerateMissions();

		// Until recievedUpdate2 is set, owned ships are replaced by a list holding only the
		// default ship, which is also selected, and the flip and score records are zeroed before
		// the shop data is saved. Once the flag is set, the saved shop data is loaded instead.
		if (!Var.recievedUpdate2)
		{
            Var.boughtShips = new List<string>(new string[] { Var.defaultAndroidShip });
			Var.selectedShipName = Var.defaultAndroidShip;
            Var.recievedUpdate2 = true;
			Var.flipCount = 0;
			Var.perfectLandingStreak = 0;
			Var.bestFlipsInRun = 0;
			Var.bestEndOfRunScore = 0d;
			Var.SaveShopData ();
		}
		else
		{
			Var.LoadShopData ();
		}

        // Awake ends with input unblocked.
        EnableInteractivity();
	}

    public void StartAds ()
	{
		// Outside a consent country the opt-in flag is forced to true. Inside one, the stored
		// answer is passed on unchanged.
		if (!KetchappPromo.IsInGDPRCountry ())
		{
			Var.telbetorGdprOptIn = true;
		}
		
		// Consent is handed to HeyzapAds before Ads.StartAds, so the ads start with the current
		// answer.
		HeyzapAds.SetGdprConsent (Var.telbetorGdprOptIn);
        Ads.StartAds();
    }

    IEnumerator WaitForGDPR ()
	{
		// Polls every 0.2 s of real time, unaffected by timeScale, until the opt-in flag becomes
		// true; only then do the loading screen and game fade start. While the flag stays false,
		// the coroutine keeps waiting.
		while (!Var.telbetorGdprOptIn)
		{
			yield return new WaitForSecondsRealtime (0.2f);
		}
        ShowLoadingScreen(2f);
        fadeAnimator.SetTrigger("FadeToGame");
    }

	private void Start ()
	{
		Instance = this;
		// In a consent country the ads start with the player's answer, in OnGDPRResult.
		if (!Var.adsInit && !KetchappPromo.IsInGDPRCountry())
		{
			StartAds();
			Var.adsInit = true;
		}
		StartCoroutine(WaitForGDPR());
		SetupDebugMenu();
        missionScreen.CheckNewMissions();
        //generate lucky find level
        if (Var.tutorialCompleted)
        {
            // Chances are percentages. With a chance of 25, the run is a mystery box run whenever
            // Random.value*100 is at most 25, roughly one run in four. A boat with the LuckyFind
            // power uses the separate power chance.
            if (The.playerControl.currentSkin.HasSpecificPower(BoatPower.Type.LuckyFind))
            {
                Var.mysteryBoxRun = (Var.mysteryBoxPowerChance >= (UnityEngine.Random.value * 100));
            }
            else
            {
                Var.mysteryBoxRun = (Var.mysteryBoxChance >= (UnityEngine.Random.value * 100));
            }
        }
		// Reset on every scene start, whatever the roll above gave.
		Var.mysteryBoxSpawned = false;

		// Position number followed by the ordinal suffix from Math.GetLastIntegerSuffix.
		racePositionText.text = The.playerControl.racePosition.ToString () + Math.GetLastIntegerSuffix (The.playerControl.racePosition);
		//debug
		debugConsloeText.text = debugText;
		challangeCompleteBG.alpha = 0;
		challangeCompleteBG.gameObject.SetActive (true);
		followPopup.gameObject.SetActive (false);
		perfectText.gameObject.SetActive (false);
		bestPositionRect.gameObject.SetActive (false);
		Refresh ();
		The.gameLogic.gameState = GameState.MainMenu;
		// Empties the distance bar: an offsetMax of minus the fill width pulls the slider's right
		// edge onto its left edge.
		distanceSlider.offsetMax = new Vector2 (-distanceFillArea.rect.width, 0);
		// The position label stays hidden during the tutorial.
		racePositionText.gameObject.SetActive (Var.tutorialCompleted);

        if (Var.tutorialCompleted)
        {
            ShipSkin triedSkin = The.gameLogic.GetSkinByName(Var.triedShipName);
            // Only one startup screen opens, in this priority: the mission screen on a session's
            // first run while missions remain, then the rate-us popup, then the special boat
            // popup, otherwise the main menu.
            if (Var.firstRunInSession && !missionScreen.AllMissionsComplete())
            {
                MenuScreen.Open(missionScreen, true);
                EnableInteractivity();
                ShowBackgroundFade(true);
            }
            else if (Var.needsRateUsPopup)
            {
                Var.needsRateUsPopup = false;
                Var.rateUsPopUpShown = true;
                MenuScreen.Close(mainScreen, false, true);
                MenuScreen.Open(MenuScreen.GetByName("RateUs"), true);
                EnableInteractivity();
                ShowBackgroundFadeImmediately();

                if (Var.needsSpecialBoatPopup)
                {
                    // A pending special boat popup is dropped when the rate-us popup shows, so the
                    // two never open together.
                    Var.needsSpecialBoatPopup = false;
                }
            }
            else if ((Var.needsSpecialBoatPopup) && triedSkin != null && (triedSkin.buyForRealCurrency || (!triedSkin.buyForRealCurrency && Var.secondCurrency >= triedSkin.price)))
            {
                ShowBackgroundFadeImmediately();
                Var.needsSpecialBoatPopup = false;
                if (!Var.needsRateUsPopup)
                {
                    specialBoatPopup.shipSkin.skin = triedSkin;
                    MenuScreen.Open(specialBoatPopup, true);
                    EnableInteractivity();
                    // Clearing the tried boat name stops the popup offering the same boat on a
                    // later start.
                    Var.triedShipName = null;
                }
            }
            else
            {
                MenuScreen.Open(mainScreen, true);
                EnableInteractivity();
                HideBackgroundFade(true);
            }
        }
        else
		{
			// During the tutorial no menu opens here; only the fade is hidden.
			HideBackgroundFade(true);
		}

		// Cleared and saved, so later launches skip this first-run handling.
		if (Var.firstRunEver)
		{
			Var.firstRunEver = false;
			Var.SaveData();
		}

        UpdateOfflineCoinsPerH();
    }

    public void UpdateOfflineCoinsPerH ()
	{
		// Shown as "+amount/h", using the value from Var.GetOfflineCoinAmount as it is.
		offlineCoinsPerH.text = "+" + Var.GetOfflineCoinAmount () + "/h";
    }

    private void RefreshBestDistance ()
    {
        // While no best distance has been recorded, the marker stays hidden.
        if (Var.bestTravelDistance > 0)
        {
            if (!bestPositionRect.gameObject.activeSelf)
            {
                bestPositionRect.gameObject.SetActive(true);
            }
            // Best distance as a 0–1 fraction of the level. With a start of 100, a best of 150 and
            // a level length of 200, best is 0.25. With a fill width of 400, half is 200 and the
            // marker sits at Lerp(-200, 200, 0.25) = -100, a quarter of the way along.
            float best = Mathf.Clamp01((float)(Var.bestTravelDistance - Var.levelDistanceStart) / (float)Var.levelCompleteDistance);
            float half = (distanceFillArea.rect.width * 0.5f);
            bestPositionRect.anchoredPosition = new Vector2 (Mathf.Lerp(-half, half, best), bestPositionRect.anchoredPosition.y);
        }
    }

    public void ShowCallengeComplete ()
    {
    }

	public void AddDistance (float distance)
	{

	}

	private void UpdatePositionText ()
	{
		racePositionText.text = The.playerControl.racePosition.ToString () + Math.GetLastIntegerSuffix (The.playerControl.racePosition);
		// Flash is the label's animator trigger; Update calls this method only when the position
		// changes.
		racePositionText.GetComponent<Animator> ().SetTrigger ("Flash");
	}

    public void CheckGdprState ()
	{
		if (Var.telbetorGdprOptIn)
		{
			gdprState.color = Color.green;
		}
		else
		{
			gdprState.color = Color.red;
		}
	}

    #region DebugMenu
    public void SetupDebugMenu ()
    {
        // The tuning UI is set up only in development builds; in other builds debugMenu keeps its
        // scene state.
        if (!Debug.isDebugBuild)
        {
            return;
        }

        debugMenu.SetActive (true);

		// Sliders take the current static values first, and then the setters run with those same
		// values. Each label therefore matches its slider and no tuning value changes.
		debugSensitivitySlider.value = Var.controlSensitivity;
		debugAirSensitivitySlider.value = Var.airControlSensitivity;
        debugSpeedMultiplierSlider.value = Pawn.speedMultiplier;
		debugDragSlider.value = Pawn.drag;
        debugMinSpeedSlider.value = PlayerControl.playerStartingSpeed;
		debugAccelerationSlider.value = Pawn.acceleration;
        debugBoostSlider.value = PlayerControl.boostMultiplier;
        debugTutorialSlowdownSlider.value = ShipSkin.tutorialSlowdown;
        debugJumpMultiplierSlider.value = JumpRamp.jumpBoostMultiplier;
		SetSensitivity (Var.controlSensitivity);
		SetAirSensitivity (Var.airControlSensitivity);
        SetDrag (Pawn.drag);
        SetSpeedMultiplier (Pawn.speedMultiplier);
        SetMinSpeed (PlayerControl.playerStartingSpeed);
        SetAcceleration (Pawn.acceleration);
        SetBoost (PlayerControl.boostMultiplier);
        SetSlowdown (ShipSkin.tutorialSlowdown);
        SetJumpBoost (JumpRamp.jumpBoostMultiplier);

		disableAdsToggle.isOn = Cheats.noAds;
		CheckGdprState ();
    }

    public void TestBuyButton ()
    {
        SetupBuyBoatButton(testSkin);
    }

    public void SetBoost (float boost)
    {
        PlayerControl.boostMultiplier = boost;
        // Each setter writes its static field and then its label. F2 gives two decimals, so 1.5
        // shows as "1.50".
        debugBoostText.text = "Boost: " + PlayerControl.boostMultiplier.ToString ("F2");
    }

    public void SetJumpBoost (float multiplier)
    {
        JumpRamp.jumpBoostMultiplier = multiplier;
        debugJumpMultiplierText.text = "Ramp jump Boost: " + JumpRamp.jumpBoostMultiplier.ToString ("F2");
    }

    public void SetSlowdown (float slowdown)
    {
        ShipSkin.tutorialSlowdown = slowdown;
        debugTutorialSlowdownText.text = "Tutorial slowdown: " + ShipSkin.tutorialSlowdown.ToString ("F2");
    }

    public void SetAirSensitivity (float sensitivity)
	{
		Var.airControlSensitivity = sensitivity;
		// This label has no F2 format, so the float's full default text is shown.
		debugAirSensitivityText.text = "Air sensitivity: " + Var.airControlSensitivity;
    }

    public void SetAcceleration (float acceleration)
    {
        Pawn.acceleration = acceleration;
        debugAccelerationText.text = "Acceleration: " + Pawn.acceleration.ToString ("F2");
    }

    public void SetMinSpeed (float speed)
	{
		PlayerControl.playerStartingSpeed = speed;
		debugminSpeedText.text = "Minimum speed: " + PlayerControl.playerStartingSpeed.ToString ("F2");
		// Also copies the value onto the current player's normalSpeed.
		The.playerControl.normalSpeed = speed;
	}

	public void SetSensitivity (float sensitivity)
	{
		Var.controlSensitivity = sensitivity;
		debugSensitivityText.text = "Sensitivity: " + Var.controlSensitivity;
	}

	public void SetMaxAngle (float maxAngle)
	{
		// The cast truncates, so a slider value of 45.9 becomes 45.
		Pawn.maxAngle = (int)maxAngle;
		debugMaxAngleText.text = "Max turn angle: " + Pawn.maxAngle;
	}

	public void SetDrag (float drag)
	{
		Pawn.drag = drag;
		debugDragText.text = "Drag: " + Pawn.drag.ToString ("F2");
	}

    public void SetSpeedMultiplier (float speed)
    {
        Pawn.speedMultiplier = speed;
        debugSpeedMultiplierText.text = "Speed multiplier: " + Pawn.speedMultiplier.ToString ("F2");
    }
    #endregion

    public void ShowBlocker (string text = "Contacting App Store...")
	{
        // Opens the integration loading popup with the given text and unblocks input so the popup
        // itself can be seen and closed.
        MenuScreen.Open ("IntegrationLoading", true);
		EnableInteractivity ();
		integrationBlockerText.text = text;
        
		// Cancels any earlier auto-close, so repeated calls each get a full 2 seconds. The delayed
		// call closes the popup only if it is still open.
		LeanTween.cancel (popupID);
		popupID = LeanTween.delayedCall (2, delegate
		{
			if (MenuScreen.GetByName ("IntegrationLoading").open)
			{
				MenuScreen.GetByName ("IntegrationLoading").Close (true);
			}
		}).id;
	}

    /// <summary>
    /// Id of the pending auto-close; -1 before the first ShowBlocker call.
    /// </summary>
    private int popupID = -1;

	public void ShowLoadingScreen (float loadingTime = 2)
	{
         // Set before the coroutine starts, so the flag is already true on the first frame.
         loadingScreenEnabled = true;
		loadingScreen.SetActive (true);
		StartCoroutine (LoadingScreen(loadingTime));
    }

	IEnumerator LoadingScreen (float loadingTime = 2)
	{
		CanvasGroup loadingCanvas = loadingScreen.GetComponent<CanvasGroup> ();
		RectTransform barParent = (RectTransform)loadingBar.parent;
		// Game audio is muted while the bar fills and brought back during the fade-out.
		AudioListener.volume = 0;

		loadingCanvas.alpha = 1;
		float t = 0;
		while (t < 1)
		{
			// t grows by deltaTime/loadingTime, so the bar fills in about loadingTime seconds of
			// scaled time. With 2 s at 60 fps, each frame adds about 0.0083.
			t += Time.deltaTime / loadingTime;
			// The right offset moves from minus the parent width, an empty bar, to 0, a full bar.
			float barSize = Mathf.Lerp (-barParent.sizeDelta.x, 0, t);
			loadingBar.offsetMax = new Vector2 (barSize, 0);
			yield return null;
		}

		t = 0;
		while (t < 1)
		{
			// A 0.2 s fade in which the canvas alpha falls while the listener volume rises.
			t += Time.deltaTime / 0.2f;
			loadingCanvas.alpha = 1 - t;
			AudioListener.volume = t;
			yield return null;
		}
		loadingScreen.SetActive (false);
        loadingScreenEnabled = false;

        if (Var.adsEnabled)
		{
            // After loading ends, a bottom banner is shown when ads are enabled.
            HZBannerAd.ShowWithOptions(new HZBannerShowOptions { Position = "bottom" });
        }

        if (Var.firstRunInSession)
		{
			// Days-in-a-row counting runs after the first loading screen of a session.
			The.offlineBonus.SetDaysInARow();
        }
	}

	private void Update ()
	{
        switch (The.gameLogic.gameState)
        {
            case GameState.MainMenu:
                // In the main menu, the first action input starts a run.
                if (The.playerControl.ActionInput())
                {
                    StartGame();
                }
                break;
            case GameState.Gameplay:
				float offset = 0;
				if (!Var.tutorialCompleted)
				{
					// During the tutorial the level counts as 15 units shorter, so the bar fills
					// early. With a length of 100 the divisor is 85, and the bar is full 85 units
					// past the start.
					offset = -15;
				}
				float distance = Mathf.Clamp01((The.playerControl.transform.position.z - Var.levelDistanceStart) / ((float) Var.levelCompleteDistance + offset));
                distanceSlider.offsetMax = new Vector2(Mathf.Lerp(-distanceFillArea.rect.width, 0, distance), 0);
                
                if (prevPlayerPosition != The.playerControl.racePosition)
                {
                    UpdatePositionText();
                }
                prevPlayerPosition = The.playerControl.racePosition;
                // If the main screen is still open, or the in-game screen is closed, while
                // playing, all screens are closed and the in-game screen is opened. This check
                // runs every frame.
                if (mainScreen.open || !inGameScreen.open)
                {
                    MenuScreen.CloseAll(false, true);
                    MenuScreen.Open(inGameScreen, true);
                }
                break;
            case GameState.GameOver:
				// After failing or running out of energy, the bar is shown full.
				if (The.gameLogic.gameOverType == GameOverType.Failed || The.gameLogic.gameOverType == GameOverType.NoEnergy)
				{
					distanceSlider.offsetMax = Vector2.zero;
				}
                break;
            case GameState.GameOverCoinsCollected:
                break;
        }

		// The background dims whenever the main screen, the in-game screen and the tutorial are
		// all hidden. The visibility flag turns these per-frame calls into one trigger per change.
		if (mainScreen.open || inGameScreen.open || tutorialUI.activeSelf)
		{
			HideBackgroundFade();
		}
		else
		{
			ShowBackgroundFade ();
		}

        // Unity reports the Android back button as Escape, so both reach BackButton.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }
    }

	public void BackButton ()
	{
		// Back is ignored while coin collection is locked, input is blocked, the lucky find screen
		// is open or the integration loading popup is up.
		if (!canCollectCoins || interactivityBlocker.activeSelf || luckyFindScreen.open || MenuScreen.GetByName("IntegrationLoading").open)
		{
			//error or integration popup active
			return;
		}

		// The exit popup opens when no screen is active or the active one is autoOrder, and none
		// of these is open: the shop, the store, the missions in the main menu or the error popup.
		// An open special boat popup always leads to the exit popup. Otherwise the error popup is
		// closed through the purchaser, or the active screen steps back.
		if (((!MenuScreen.activeScreen || MenuScreen.activeScreen.autoOrder) && !shopMenu.open && !storeMenu.open && !(missionScreen.open && The.gameLogic.gameState == GameState.MainMenu) && !MenuScreen.GetByName("ErrorPopup").open) || specialBoatPopup.open)
		{
            //quit game
            MenuScreen.activeScreen = MenuScreen.Open ("ExitPopup", true);
		}
		else if (MenuScreen.GetByName("ErrorPopup").open)
		{
			//error popup screen
			The.purchaser.CloseErrorPopup ();
		}
        else
		{
			MenuScreen.activeScreen.Back();
        }
    }

    public void CloseGame()
    {
		System.Diagnostics.Process.GetCurrentProcess ().Kill ();
    }

    public void CancelQuit ()
    {
        MenuScreen.Close("ExitPopup", false, true);
    }

    public void HideProgressBar ()
	{
		if (!progressBarVisible)
		{
			return;
		}
		progressBarVisible = false;
		progressBarAnimator.SetTrigger ("Hide");
	}

	public void UnhideProgressBar ()
	{
		if (progressBarVisible)
		{
			return;
		}
		progressBarVisible = true;

		progressBarAnimator.SetTrigger ("Unhide");
	}

	public void HideCurrency ()
	{
		if (!currencyVisible)
		{
			return;
		}
		currencyVisible = false;
		currencyAnimator.SetTrigger ("Hide");
	}

	public void UnhideCurrency ()
	{
		if (currencyVisible)
		{
			return;
		}
		currencyVisible = true;
		currencyAnimator.SetTrigger ("Unhide");
	}

	public void HideBackgroundFade (bool force = false)
	{
		// force skips the guard so the trigger fires even when the flag already says hidden; Start
		// uses this to set a known state.
		if (!backgroundFadeVisible && !force)
		{
			return;
		}
		backgroundFadeVisible = false;
		backgroundFadeAnimator.SetTrigger ("Hide");
	}

	public void ShowBackgroundFade (bool force = false)
	{
		if (backgroundFadeVisible && !force)
		{
			return;
		}
		backgroundFadeVisible = true;
		backgroundFadeAnimator.SetTrigger ("Unhide");
	}

	public void ShowBackgroundFadeImmediately ()
	{
		backgroundFadeVisible = true;
		// Jumps straight to the Visible state on layer 0 with no transition and sets the flag to
		// match, so later guarded calls stay consistent.
		backgroundFadeAnimator.Play ("Visible", 0);
	}

    public void HideBackgroundFadeImmediately ()
	{
		backgroundFadeVisible = false;
		backgroundFadeAnimator.Play ("Hidden", 0);
	}

	public void ToggleDebugConsole()
    {
        debugConsole.SetActive(!debugConsole.activeSelf);
    }

    public void ClearDebugConsole ()
    {
        debugConsloeText.text = string.Empty;
    }

    public void PrintDebugConsole(string text)
    {
        // Each line is prefixed with the real time since startup, in seconds.
        debugConsloeText.text += "\n" + Time.realtimeSinceStartup + " " + text;
    }

	public void CollectPoints (bool isDouble)
	{
        if (coinsCollected)
        {
            return;
        }
        // With a run score below 1, ResetGame is called before the rest of the collection runs.
        if (Var.score < 1)
        {
            ResetGame();
        }
        ClickFeedback();
        coinsCollected = true;
        
        // SpriteState is a struct, so it is copied, edited and assigned back. Clearing
        // disabledSprite before the buttons are disabled keeps them drawn with their normal
        // sprite.
        if (GameOverDoubleButton.interactable)
        {
            SpriteState state = GameOverDoubleButton.spriteState;
            state.disabledSprite = null;
            GameOverDoubleButton.spriteState = state;
		}

		SpriteState removeAdsState = gameOverRemoveAdsButton.spriteState;
		removeAdsState.disabledSprite = null;
		gameOverRemoveAdsButton.spriteState = removeAdsState;

		GameOverDoubleButton.interactable = false;
		GameOverPointsButton.interactable = false;
		gameOverRemoveAdsButton.interactable = false;
		GameOverDoubleShine.SetActive (false);
		GameOverRemoveAdsShine.SetActive (false);

        Vector3 startPos = gameOverCoinStart.position;
		if (isDouble)
		{
			// Doubled rewards fly from the double button's position rather than from the points
			// button.
			startPos = gameOverDoubleCoinStart.position;
        }
        // The score label counts down from the run score to 0 over 1.2 s while the coins fly to
        // the counter.
        LeanTween.value (gameObject, delegate (float val)
        {
            GameOverTotalScore.text = Math.GetNumberWithSuffix (val, decimalPlaces: 2, percise: false, suffixSize: Var.suffixSize);
        }, (float)Var.score, 0, 1.2f).setEaseOutQuad();

        scoreGained = Var.score;
        // At most 30 particles: a score of 12 shows 12 coins, while a score of 500 shows 30.
        // Passing reset as true makes the effect call ResetGame when it ends.
        StartCoroutine(CoinFlyEffect(startPos, primaryCurencyImage.transform, true, (int)Mathf.Min(30, (float)Var.score)));
        // Input stays blocked for the rest of the sequence.
        DisableInteractivity();
    }
    
	public IEnumerator CoinFlyEffect (Vector3 pos, Transform target, bool reset, int coinsToShow = 30, CurrencyType type = CurrencyType.Primary)
	{
		Audio.PlayClip (The.sound.coinExplosion, 1f);
		for (int i = 0; i < coinsToShow; i++)
		{
			CurrencyParticle coin = CreateCurrencyParticle (pos, target, type);
			// Speed is 7 to 13, because Random.Range with int bounds excludes 14. The z velocity
			// is made negative and tripled, and y gets an extra 0 to 14 upward.
			coin.velocity = UnityEngine.Random.insideUnitSphere.normalized * UnityEngine.Random.Range (7, 14);
			coin.velocity.z = -Mathf.Abs (coin.velocity.z);
			coin.velocity.z *= 3;
			coin.velocity.y += UnityEngine.Random.Range (0, 15);
        }

		// The particles get one second of real time before the counter moves.
		yield return new WaitForSecondsRealtime (1);

        // The primary counter climbs over 0.5 s from the pre-run total (totalScore minus score) to
        // totalScore, rounded to whole coins. Other currencies just wait 2 s.
        if (type == CurrencyType.Primary)
        {
            float t = 0;
            double val = Var.totalScore;
            while (t < 1)
            {
                t += Time.unscaledDeltaTime / 0.5f;
                val = System.Math.Round(Mathf.Lerp((float)(Var.totalScore - Var.score), (float)Var.totalScore, t));
                primaryCurrencyText.text = Math.GetNumberWithSuffix(val, decimalPlaces: 2, percise: false, suffixSize: Var.suffixSize);
                yield return null;
            }
        }
        else
		{
			yield return new WaitForSecondsRealtime (2);
		}
		// A final 0.25 s pause, then ResetGame when reset is true; gem rewards pass false and skip
		// it.
		yield return new WaitForSecondsRealtime (0.25f);
        
        if (reset)
        {
            ResetGame();
        }
    }

    public CurrencyParticle CreateCurrencyParticle (Vector3 pos, Transform target, CurrencyType type)
    {
        // Particles are parented to this object and receive their type and target before Refresh
        // runs.
        CurrencyParticle particle = Instantiate (currencyParticle, pos, Quaternion.identity, transform);
        particle.type = type;
        particle.target = target;
        particle.Refresh ();
        return particle;
    }

    public bool CheckInternetConnection ()
    {
        // Reports only whether a network is reachable, not whether any server answers.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void ResetProgress ()
    {
        // Saved variables are reset, the challenges file in persistentDataPath is deleted if it
        // exists, and the Game scene is reloaded so every object starts from the fresh data.
        Var.ResetData ();
        string challengesPath = Application.persistentDataPath + "/challenges.bin";
        if (File.Exists (challengesPath))
        {
            File.Delete (challengesPath);
        }
        SceneManager.LoadScene ("Game");
    }

    public void UseSocial (string webLink, string appLink, bool hasApp, Action<bool> callback)
    {
        if (coinsCollected)
        {
            return;
        }
        // Opening an external link sends the app to the background. OnApplicationPause sees this
        // flag and sets launchedApp, and the check 0.5 s later tells the callback whether that
        // happened. If it did, the follow is saved under webLink, and launchedApp is cleared for
        // the next attempt.
        clikedSocialButton = true;
        Debug.LogError ("MY_LOG: has app: " + hasApp);
        if (hasApp)
        {
            Application.OpenURL (appLink);
        }
        else
        {
            Application.OpenURL (webLink);
        }

        LeanTween.delayedCall (0.5f, () =>
        {
            if (launchedApp)
            {
                Var.SaveSocialFollow (webLink);
            }
            callback (launchedApp);
            launchedApp = false;
        });
    }

    public void UnlockSkinSocial (bool lauchedApp)
    {
        if (launchedApp)
        {
            // At game over, the boat is unlocked and queued in unlockedShips before
            // ShowUnlockedBoat reads the queue. The Contains checks keep a boat from being granted
            // or queued twice. In the main menu, the shop finishes the purchase instead.
            if (The.gameLogic.gameState == GameState.GameOver && !Var.boughtShips.Contains (skinToUnlock.name) && !The.challanges.unlockedShips.Contains (skinToUnlock))
            {
                The.guiControl.shopMenu.UnlockSkin (skinToUnlock);
                The.challanges.unlockedShips.Add (skinToUnlock);
                ShowUnlockedBoat ();
            }
            if (The.gameLogic.gameState == GameState.MainMenu)
            {
                shopMenu.BuySkinAfterSocial (skinToUnlock);
            }
        }
        // skinToUnlock is cleared and the shop list is made scrollable again in every case.
        skinToUnlock = null;
        shopMenu.scrollRect.interactable = true;
    }

    private void OnApplicationPause ()
    {
        // A pending social click becomes launchedApp, and the shop scroll stays locked until
        // UnlockSkinSocial releases it. Any open integration loading popup is also closed on
        // pause.
        if (clikedSocialButton)
        {
            shopMenu.scrollRect.interactable = false;
            clikedSocialButton = false;
            launchedApp = true;
        }
        if (MenuScreen.GetByName ("IntegrationLoading").open)
        {
            MenuScreen.GetByName ("IntegrationLoading").Close (true);
        }
    }

    public IEnumerator CheckApp (string webLink)
    {
        yield return new WaitForSeconds (0.5f);
        // After 0.5 s, if no pause has been seen, the web link is opened.
        if (!launchedApp)
        {
            Application.OpenURL (webLink);
            launchedApp = false;
        }
    }

    public void GoogleLogin ()
    {
        GameLogic.SocialLogIn (false);
    }

    public void GoogleLeaderboards ()
    {
        GameLogic.ShowLeaderboard ();
    }

    public void KetchappSquareFetch ()
    {
        KetchappPromo.FetchSquare ();
    }

    public void KetchappSquareShow ()
    {
    }

    public void ShowUnlockedBoat ()
    {
        // unlockedShips works as a queue: each call shows the first entry and removes it, so
        // several unlocks are shown one call at a time.
        if (The.challanges.unlockedShips.Count > 0)
        {
            Audio.PlayClip (The.sound.challengeCompletedPopup, 1f);
            Vibration.Notification (IosTapticFeedback.NotificationFeedback.Success);
            chellangeCompletePopup.gameObject.SetActive (false);
            MenuScreen.Open (chellangeCompletePopup, true);
            EnableInteractivity ();
            currentlyUnlockedSkin = The.challanges.unlockedShips[0];
            GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, "Boat Unlocked", currentlyUnlockedSkin.name, Var.startingLevel);
            // The boat preview starts at zero scale and, after 0.1 s, grows to full size over 0.4
            // s with an ease that slightly overshoots.
            challangeCompleteShipPos.localScale = Vector3.zero;
            LeanTween.delayedCall (0.1f, () =>
            {
                LeanTween.value (gameObject, delegate (float val)
                {
                    challangeCompleteShipPos.localScale = Vector3.one * val;
                }, 0, 1, 0.4f).setEaseOutBack ();
            });
            shopMenu.CreateShopObject (challangeCompleteShipPos, currentlyUnlockedSkin, chellangeCompletePopup.gameObject.GetComponent<CanvasGroup> ());
            // The preview is built before the entry is removed, so currentlyUnlockedSkin keeps the
            // boat for CloseBoatPopup.
            The.challanges.unlockedShips.RemoveAt (0);
        }
    }

    public void CloseBoatPopup (bool equipBoat)
    {
        if (equipBoat)
        {
            // The name is always stored and saved, but the player's model is swapped at once only
            // in the main menu.
            Var.selectedShipName = currentlyUnlockedSkin.name;
            if (The.gameLogic.gameState == GameState.MainMenu)
            {
                foreach (ShipSkin skin in The.gameLogic.shipSkins)
                {
                    if (skin.name == Var.selectedShipName)
                    {
                        The.playerControl.SetSkin (skin);
                        break;
                    }
                }
            }
            Var.SaveData ();
        }
        MenuScreen.Close (chellangeCompletePopup, false, true);
    }

    public void CloseChallengeCompletePopup (bool equipBoat)
    {
        MenuScreen.Close (missionScreen, false, true);
        // After the missions close, the next step depends on the state: the main menu reopens,
        // game over replays GameOver with no delay, collected coins reset the game, and gameplay
        // does nothing.
        switch (The.gameLogic.gameState)
        {
            case GameState.MainMenu:
                MenuScreen.Open (mainScreen, true);
                EnableInteractivity ();
                break;
            case GameState.Gameplay:
                break;
            case GameState.GameOver:
                GameOver (The.gameLogic.gameOverType, 0f);
                break;
            case GameState.GameOverCoinsCollected:
                ResetGame ();
                break;
        }
    }

    private float GetDoubleScoreAmount ()
    {
        // The doubled reward is at least 50 times the earnings multiplier. With a multiplier of 1,
        // a score of 12 gives max(50, 24) = 50, and a score of 40 gives 80.
        return Mathf.Max (50f * Var.GetEarningsMultiplier (Var.earningLevel), (float)System.Math.Round ((float)Var.score) * 2f);
    }

    IEnumerator GameOverCoinCountSequence (GameOverType type)
    {
        float t = 0;
        double value = 0;
		// Timeline in real time: 0.25 s, pour trigger with the label at 0, 0.2 s, pouring coins on
		// race wins above level 1, another 0.2 s, then a 0.5 s count from 0 to the run score and
		// the stop trigger.
		yield return new WaitForSecondsRealtime (0.25f);
        gameOverCupAnimator.SetTrigger("Pour");
        SetTotalScoreText(value);

		yield return new WaitForSecondsRealtime (0.2f);
		if (type == GameOverType.WinRace && Var.startingLevel > 1)
		{
			StartCoroutine(GameOverCoinPouringSequence ());
		}

		yield return new WaitForSecondsRealtime (0.2f);
		while (t < 1)
        {
            t += Time.unscaledDeltaTime / 0.5f;
            value = Mathf.Lerp(0, (float)Var.score, t);
            SetTotalScoreText(value);
            yield return null;
        }
        gameOverCupAnimator.SetTrigger("StopPouring");
    }

    IEnumerator GameOverCoinPouringSequence ()
    {
        float t = 0;
        while (t < 1)
        {
            // Each coin starts at the cup centre and heads for the score label without pausing,
            // moving right and downward.
            CurrencyParticle coin = CreateCurrencyParticle(GameOverCupCenter.position, GameOverTotalScore.transform, CurrencyType.Primary);
            coin.pauseBeforeMovement = false;
            coin.targetSpeed = 3;
            coin.velocity = new Vector3(UnityEngine.Random.Range(1, 6), -3, 0);
            // t advances by the last frame's unscaled time divided by 0.1, not by the 0.05 s wait,
            // so the coin count depends on frame time. At 60 fps each loop adds about 0.17, giving
            // six coins.
            t += Time.unscaledDeltaTime / 0.1f;
            yield return new WaitForSecondsRealtime(0.05f);
        }
    }

    private void SetTotalScoreText (double value)
    {
        GameOverTotalScore.text = Math.GetNumberWithSuffix (value, decimalPlaces: 2, percise: false, suffixSize: Var.suffixSize);
    }

	private void RandomChooseSocialButton ()
	{
		Button.ButtonClickedEvent bEvent = gameOverSocialButton.onClick;
        // One coin flip picks both the icon and the click handler, so the two always match. The
        // handler is added to the button's existing onClick listeners.
        if (UnityEngine.Random.value > 0.5f)
		{
			gameOverSocialButtonIcon.sprite = The.resources.sprites.facebookIcon;
			bEvent.AddListener (() => FacebookButton ());
		}
		else
		{
			gameOverSocialButtonIcon.sprite = The.resources.sprites.instagramIcon;
			bEvent.AddListener (() => InstagramButton ());
		}
	}

	private void SetupGemsForSocialButton ()
	{
		gameOverGemsForFollowButton.SetActive (true);
		gameOverGemsForFollowText.text = "+" + Var.gemsForFollow + " Gems";

		// Half the time, and only when TelbetorFollowAvailable is true, the telbetor links are
		// used; otherwise the rennotra links are. Within a set, order picks Facebook below 0.33,
		// Instagram below 0.67 and Twitter otherwise, but a network already followed is skipped.
		// Facebook is also chosen when both others are followed, and Instagram when either of the
		// others is.
		if (UnityEngine.Random.value > 0.5f && Var.TelbetorFollowAvailable ())
		{
			gameOverFollowCompanyImage.sprite = ketchappLogo; //set company logo

			float order = UnityEngine.Random.value;
			if ((order < 0.33f || (Var.telbetorInstagramFollow && Var.telbetorTwitterFollow)) && !Var.telbetorFbFollow) //second condition means one is not following company
			{
				gameOverFollowNetworkImage.sprite = The.resources.sprites.facebookButtonIcon; //set network logo
				socialAppLink = Var.facebookAppLinkAndroid;
				socialWebLink = Var.facebookWebLink;
				socialHasApp = MobileUtility.CheckFacebook ();
			}
			else if ((order < 0.67f || (Var.telbetorFbFollow || Var.telbetorTwitterFollow)) && !Var.telbetorInstagramFollow) //second condition means one is not following company
			{
				gameOverFollowNetworkImage.sprite = The.resources.sprites.instagramButtonIcon; //set network logo
				socialAppLink = Var.instagramAppLink;
				socialWebLink = Var.instagramWebLink;
				socialHasApp = MobileUtility.CheckInstagram ();
			}
			else
			{
				// If Twitter is already followed too, nothing is assigned and the link fields keep
				// their earlier values.
				if (!Var.telbetorTwitterFollow)
				{
					gameOverFollowNetworkImage.sprite = The.resources.sprites.twitterButtonIcon; //set network logo
					socialAppLink = Var.twitterAppLink;
					socialWebLink = Var.twitterWebLink;
					socialHasApp = MobileUtility.CheckTwitter ();
				}
			}
		}
		else
		{
			gameOverFollowCompanyImage.sprite = rennotraLogo; //set company logo

			float order = UnityEngine.Random.value;
			if ((order < 0.33f || (Var.rennotraInstagramFollow && Var.rennotraTwitterFollow)) && !Var.rennotraFbFollow) //second condition means one is not following company
			{
				gameOverFollowNetworkImage.sprite = The.resources.sprites.facebookButtonIcon; //set network logo
				socialAppLink = Var.facebookAppLinkAndroidRennotra;
				socialWebLink = Var.facebookWebLinkRennotra;
				socialHasApp = MobileUtility.CheckFacebook ();
			}
			else if ((order < 0.67f || (Var.rennotraFbFollow || Var.rennotraTwitterFollow)) && !Var.rennotraInstagramFollow) //second condition means one is not following company
			{
				gameOverFollowNetworkImage.sprite = The.resources.sprites.instagramButtonIcon; //set network logo
				socialAppLink = Var.instagramAppLinkRennotra;
				socialWebLink = Var.instagramWebLinkRennotra;
				socialHasApp = MobileUtility.CheckInstagram ();
			}
			else
			{
				if (!Var.rennotraTwitterFollow)
				{
					gameOverFollowNetworkImage.sprite = The.resources.sprites.twitterButtonIcon; //set network logo
					socialAppLink = Var.twitterAppLinkRennotra;
					socialWebLink = Var.twitterWebLinkRennotra;
					socialHasApp = MobileUtility.CheckTwitter ();
				}
			}
		}
	}

	private void SetupTryBoatButton (ShipSkin skinToTry)
	{
		// The boat's name is stored in the static ShopMenu.tryBoat.
		ShopMenu.tryBoat = skinToTry.name;
		gameOverTryBoatButton.SetActive (true);
		gameOverTryBoatName.text = "Try " + skinToTry.shipTitle;

		InstantiateBoatOnButton (skinToTry, gameOverTryButtonGraphicsHolder);
	}

	private void SetupBuyBoatButton (ShipSkin skinToBuy)
    {
		gameOverBuyBoatButton.SetActive (true);
		gameOverBuyBoatName.text = skinToBuy.shipTitle;

		if (skinToBuy.buyForRealCurrency)
		{
			string priceString = string.Empty;
			priceString = The.purchaser.GetPrice (skinToBuy.androidPurchaseString);

			// Price text comes from the purchaser; a null or blank result shows "BUY" instead.
			if (priceString == null || priceString.Trim () == string.Empty)
            {
                priceString = "BUY";
            }

			gameOverBuyCost.text = priceString;
			GameOverBuyDiamondIcon.SetActive (false);
		}
		else
		{
			gameOverBuyCost.text = skinToBuy.price.ToString ();
			GameOverBuyDiamondIcon.SetActive (true);
		}

		Transform graphics = InstantiateBoatOnButton (skinToBuy, gameOverBuyButtonGraphicsHolder);
		// The shine is moved onto the preview's graphicsCenter.
		gameOverBuyBoatShine.transform.position = graphics.GetComponent<ShipSkin> ().graphicsCenter.position;
	}

	private Transform InstantiateBoatOnButton (ShipSkin skin, Transform parent)
	{
		foreach (Transform child in parent)
		{	//remove old skin
			// Unity's Destroy takes effect at the end of the frame, so the old preview still
			// exists while the new one is created.
			Destroy (child.gameObject);
		}
		Transform skinObj = Instantiate (skin, parent).transform; //create new preview object

		// Placement comes from the skin's own uiOffset and uiScale.
		skinObj.localPosition = skin.uiOffset;
		skinObj.localRotation = Quaternion.identity;
		skinObj.localScale = Vector3.one * skin.uiScale;

		foreach (Transform t in skinObj.GetComponentsInChildren<Transform>(true))
		{
			// Layer 5 is Unity's built-in UI layer, so cameras that render the UI layer draw the
			// preview.
			t.gameObject.layer = 5;
		}

		foreach (MeshRenderer r in skinObj.GetComponentsInChildren<MeshRenderer>(true))
		{
			// Reading renderer.materials yields per-renderer copies, so only the preview's
			// materials get the shop shader.
			foreach (Material m in r.materials)
			{
				m.shader = The.guiControl.shopMenu.skinModelShader;
			}
		}

		return skinObj;
	}

    public void GemsForFollow ()
    {
		UseSocial (socialWebLink, socialAppLink, socialHasApp, GemsForFollowCallback);
    }

    public void GemsForFollowCallback (bool appOpened)
    {
		if (appOpened)
		{
			//add gems
			StartCoroutine(CoinFlyEffect(gameOverGemsForFollowGem.position, secondaryCurrencyText.transform, false, 20, CurrencyType.Secondary));
			// CollectPoints(false) also collects the run's coins. The gem particles are started
			// with reset false, so they do not reset the game themselves.
			CollectPoints(false);
			Var.secondCurrency += Var.gemsForFollow;
			// The gem counter waits 0.8 s, then tweens from the old total to the new one over 1.2
			// s.
			LeanTween.delayedCall(0.8f, delegate
			{
				LeanTween.value(gameObject, delegate (float val)
				{
					secondaryCurrencyText.text = Math.GetNumberWithSuffix(val, decimalPlaces: 2, percise: false, suffixSize: Var.suffixSize);
				}, Var.secondCurrency - Var.gemsForFollow, Var.secondCurrency, 1.2f).setEaseOutQuad();
			});
			Var.SaveData();
		}
		// Input is unblocked in every case, including after CollectPoints blocked it.
		EnableInteractivity();
	}

	public void CancelRevive ()
	{
		// The popup closes, its pending revive tween is cancelled, and the full game over screen
		// shows 0.5 s later.
		MenuScreen.Close ("RevivePopup", false, true);
		LeanTween.cancel (reviveID);
		LeanTween.delayedCall (0.5f, () => ShowGameOver (The.gameLogic.gameOverType, true));
	}

	public void ShowMediationSuite()
	{
		HeyzapAds.ShowMediationTestSuite();
	}

	public enum FollowMessage
	{
		Landing, LandingPerfect, FlipCount
    }

	public enum SocialType
	{
		None, Rate, Facebook, Instagram, Twitter
	}

	public void ShowFollowPopup(FollowMessage message, int value = 0)
    {
        string sizeString = string.Empty;
        // Only values above 1 get a multiplier suffix, for example " x3".
        if (value > 1)
        {
            sizeString = " x" + value;
        }

		// Font size grows with value: 0 or 1 gives 60, 2 gives 70, and 3 or more gives 80.
		int size = (Mathf.Clamp(value, 1, 3) - 1) * 10;
		string startText = "<size=" + (60 + size) + ">";
		switch (message)
		{
			case FollowMessage.Landing:
				// The plain flip message appears only after the tutorial, while the super flip
				// message always appears.
				if (Var.tutorialCompleted)
				{
					perfectText.gameObject.SetActive(true);
					// Cancelling the previous fade-out keeps the newest message up for 0.8 s. It
					// fades in from its current alpha over 0.3 s and out over 0.2 s.
					LeanTween.cancel(closePerfectID);
					LeanTween.value(gameObject, delegate (float val)
					{
						perfectText.GetComponent<CanvasGroup>().alpha = val;
					}, perfectText.GetComponent<CanvasGroup>().alpha, 1, 0.3f).setEaseOutQuad();
					perfectText.text = startText + "FLIP BOOST" + sizeString + "</size>";

					closePerfectID = LeanTween.delayedCall(0.8f, delegate
					{
						LeanTween.value(gameObject, delegate (float val)
						{
							perfectText.GetComponent<CanvasGroup>().alpha = val;
						}, perfectText.GetComponent<CanvasGroup>().alpha, 0, 0.2f).setEaseInQuad();
					}).id;
				}
				break;

			case FollowMessage.LandingPerfect:
				perfectText.gameObject.SetActive(true);
				LeanTween.cancel(closePerfectID);
				LeanTween.value(gameObject, delegate (float val)
				{
					perfectText.GetComponent<CanvasGroup>().alpha = val;
				}, perfectText.GetComponent<CanvasGroup>().alpha, 1, 0.3f).setEaseOutQuad();

				perfectText.text = startText + "SUPER FLIP\nBOOST" + sizeString + "</size>";

				closePerfectID = LeanTween.delayedCall(0.8f, delegate
				{
					LeanTween.value(gameObject, delegate (float val)
					{
						perfectText.GetComponent<CanvasGroup>().alpha = val;
					}, perfectText.GetComponent<CanvasGroup>().alpha, 0, 0.2f).setEaseInQuad();
				}).id;
				break;

			case FollowMessage.FlipCount:
				// A flip count below 1 shows nothing.
				if (value < 1)
				{
					return;
				}
				CreateCoinAddEffect(value);
				break;

			default:
				break;
		}
	}

	public void CreateCoinAddEffect(double value)
    {
        if (currentCoinAddEffect)
        {
			// The previous popup is told to disappear rather than destroyed here.
			currentCoinAddEffect.anim.SetTrigger("Disappear");
        }
		currentCoinAddEffect = Instantiate (coinAddEffect, coinAddEffect.transform.parent);
		currentCoinAddEffect.transform.localPosition = Vector3.zero;
		currentCoinAddEffect.transform.localRotation = Quaternion.identity;
		// System.Math.Round rounds halves to even, so 2.5 shows "+2" and 3.5 shows "+4".
		currentCoinAddEffect.text.text = "+" + System.Math.Round(value);
		// The copy's position is updated by hand before the object is activated.
		currentCoinAddEffect.FixedUpdate();
		currentCoinAddEffect.worldToCanvasRect.Refresh();
		currentCoinAddEffect.gameObject.SetActive(true);
	}

	public void ShowPerfectLanding ()
	{
		StartCoroutine (ScreenFlash ());
	}

	IEnumerator ScreenFlash ()
	{
		float t = 0;
		screenFlash.gameObject.SetActive (true);
		while (t < 1)
		{
			// The flash lasts about 0.5 s of scaled time; the curve maps progress to a blend
			// between black and white.
			t += Time.deltaTime * 2;
			screenFlash.color = Color.Lerp (Color.black, Color.white, screenFlashCurve.Evaluate (t));
			yield return null;
		}
		screenFlash.gameObject.SetActive (false);
	}

    //CHEATS
    public void AddCoinsCheat ()
	{
		// Adds 30 times the upgrade price at the highest of the four upgrade levels.
		Var.totalScore += Var.GetUpgradePrice (Mathf.Max (new int[]{ Var.earningLevel, Var.boostLevel, Var.speedLevel, Var.offlinePointLevel })) * 30;
		Refresh ();
	}

	public void AddSecondCurrencyCheat()
	{
		Var.secondCurrency += 1000;
        Refresh();
    }

	public void RefreshCurrency ()
	{
		// During play and game over, the counter shows the total minus this run's score, so
		// CoinFlyEffect can later count the run's coins into it.
		if (The.gameLogic.gameState == GameState.GameOver || The.gameLogic.gameState == GameState.Gameplay)
		{
			primaryCurrencyText.text = Math.GetNumberWithSuffix (Var.totalScore - Var.score, decimalPlaces: 2, percise: false, suffixSize: Var.suffixSize);
		}
		else
		{
			primaryCurrencyText.text = Math.GetNumberWithSuffix (Var.totalScore, decimalPlaces: 2, percise: false, suffixSize: Var.suffixSize);
		}

		secondaryCurrencyText.text = Math.GetNumberWithSuffix (Var.secondCurrency, decimalPlaces: 2, percise: false, suffixSize: Var.suffixSize);
	}

	public void RefreshLevel ()
	{
		stageText.text = Var.startingLevel.ToString ();
	}

	public void DebugSkipLevel ()
	{
		Var.startingLevel++;
		ResetGame ();
	}

	#region ButtonFunctions
	/// <summary>
	/// Static, so callers need no reference; the gems are saved first and then the UI refreshes
	/// through The.guiControl.
	/// </summary>
	public static void AddGems (int amount)
	{
		Var.secondCurrency += amount;
		Var.SaveData ();
		The.guiControl.Refresh ();
	}

	public void UnsinkablePopupButton ()
	{
		MenuScreen.Open ("PowerUpPopup", true);
		EnableInteractivity ();
	}

	public void CloseUnsinkablePopup ()
	{
		MenuScreen.Close ("PowerUpPopup", false, true);
	}

	public void CloseMissionButton ()
	{
		ClickFeedback ();
		MenuScreen.Close (missionScreen, false, true);
		// Closing the mission screen returns to the main menu with input unblocked.
		MenuScreen.Open (mainScreen, true);
		EnableInteractivity ();
	}

	public void CloseShopButton ()
	{
		ClickFeedback ();
		Refresh ();
		MenuScreen.Open (mainScreen, true);
		EnableInteractivity ();
	}

	public void LevelUpEffects ()
	{
		// Each call creates a new copy of the level-up effect under the template's parent and
		// activates it.
		GameEffect effect = Instantiate (levelUpEffect, levelUpEffect.transform.parent);
		effect.gameObject.SetActive (true);
	}

    public void TogglePerfectCheat(bool newValue)
    {
        Cheats.alwaysPerfect = newValue;
    }

    public void ToggleGodmodeCheat(bool newValue)
    {
        Cheats.godmode = newValue;
    }

	public void ToggleAds(bool newValue)
	{
		Cheats.noAds = newValue;
	}

	public void EnableInteractivity ()
	{
		interactivityBlocker.SetActive (false);
	}

	public void DisableInteractivity ()
	{
		interactivityBlocker.SetActive (true);
	}

	public void ClickFeedback ()
	{
		Audio.PlayClip (The.sound.click, 1);
		Vibration.Impact (0, false);
	}
    #endregion
}
