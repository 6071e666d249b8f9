/*
 * Central game state holder published as The.gameLogic. Awake loads settings and saved data, seeds
 * the bot skin queue, and starts remote settings and a silent sign-in when needed. Start handles
 * the tutorial coin flag and a new calendar day, then saves. Update ranks pawns by distance each
 * frame. The static methods handle Google Play Games sign-in and leaderboards.
 */
using Rennotra;
using GooglePlayGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameLogic : MonoBehaviour
{
	public GameState gameState;

	public GameOverType gameOverType;

	public Pawn.SpecificCrashType initialCrashType;

	public List<Pawn> pawns = new List<Pawn>();

	public bool allCoinsCollected = true;

	[Header("Layer Masks")]
	public LayerMask waterLayer;

	public LayerMask solidLayers;

	public float[] perfectBoostValues;

	public float[] placeBonuses;

	[Reorderable]
	public ShipSkin[] shipSkins;

	public ShipSkin twitterSkin;

	public ShipSkin instagramSkin;

	public ShipSkin facebookSkin;

	internal List<CoinItem> generatedCoins = new List<CoinItem>();

	[Header("Missions")]
	[Reorderable]
	public MissionData[] easyMissions;

	[Reorderable]
	public MissionData[] mediumMissions;

	[Reorderable]
	public MissionData[] hardMissions;

	private void Awake()
	{
		The.gameLogic = this;
		Prefs.LoadGameSettings();
		// Four -1 entries fill the queue before any bot takes a skin.
		BotBoat.usedSkins = new Queue<int>(4);
		BotBoat.usedSkins.Enqueue(-1);
		BotBoat.usedSkins.Enqueue(-1);
		BotBoat.usedSkins.Enqueue(-1);
		BotBoat.usedSkins.Enqueue(-1);
		// Prefs and Var are loaded before any code below reads Var.
		Var.LoadData();
		if (Var.firstRunInSession)
		{
			// Remote settings are fetched only on the first run of a session.
			base.StartCoroutine(Var.GetRemoteSettings(Time.time));
		}
		if (Var.hadSuccessfulLogin && !Var.loggedIn)
		{
			GameLogic.SocialLogIn(false);
		}
		Var.mysteryBoxCollected = false;
		BotBoat.difficultyLevel = 0;
	}

	private void Start()
	{
		if (!Var.tutorialCompleted)
		{
			this.allCoinsCollected = false;
		}
		int dayOfYear = DateTime.Now.DayOfYear;
		if (Var.lastDay != dayOfYear)
		{
			this.NewDayDetected();
		}
		// The day itself is stored by OfflineBonus.SetDaysInARow, which compares it first to count
		// the day streak.
		Var.SaveData();
	}

	private void NewDayDetected()
	{
		Var.gemsForAdsToday = 0;
	}

	private void Update()
	{
		if (this.gameState == GameState.MainMenu || this.gameState == GameState.Gameplay)
		{
			// Sorts pawns by z descending, so index 0 is furthest ahead. Racers not yet spawned
			// count as ahead: with racerCount 5 and 3 spawned, the leading pawn gets position 3.
			this.pawns.Sort((Pawn y, Pawn x) => x.transform.position.z.CompareTo(y.transform.position.z));
			for (int i = 0; i < this.pawns.Count; i++)
			{
				this.pawns[i].SetPosition(i + The.racingControl.racerCount - The.racingControl.racersSpawned + 1);
			}
		}
	}

	public static void ShowLeaderboard()
	{
		if (!Var.loggedIn)
		{
			// Signing in with openLeaderBoard true shows the board from the callback once sign-in
			// succeeds.
			GameLogic.SocialLogIn(true);
		}
		else
		{
			if (MenuScreen.GetByName("IntegrationLoading").open)
			{
				MenuScreen.GetByName("IntegrationLoading").Close(true);
			}
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(Var.leaderboardAndroid);
		}
	}

	public static void OnAddScoreToLeaderborad(long score)
	{
		if (!Var.loggedIn)
		{
			return;
		}
		if (Social.localUser.authenticated)
		{
			string leaderboardId = Var.leaderboardIOS;
			leaderboardId = Var.leaderboardAndroid;
			Social.ReportScore(score, leaderboardId, delegate(bool success)
			{
				if (success)
				{
					UnityEngine.Debug.Log("LEADERBOARD: successfully added score");
				}
				else
				{
					UnityEngine.Debug.Log("LEADERBOARD: coouldnt add score");
				}
			});
		}
	}

	public static bool SocialLogIn(bool openLeaderBoard = false)
	{
		Debug.Log("LEADERBOARD: starting to log in");
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(delegate(bool success)
		{
			if (success)
			{
				// loggedIn is set first so that ShowLeaderboard takes its display branch instead
				// of signing in again.
				if (openLeaderBoard && !Var.loggedIn)
				{
					Var.loggedIn = true;
					GameLogic.ShowLeaderboard();
				}
				Var.loggedIn = true;
				Var.hadSuccessfulLogin = true;
				Var.SaveData();
				Debug.Log("LEADERBOARD: user logged in");
			}
			else
			{
				Var.loggedIn = false;
				Debug.Log("LEADERBOARD: login failed");
			}
		});
		// Read right after Authenticate returns, so it reflects this attempt only if the callback
		// has already run.
		return Var.loggedIn;
	}

	public void OnLogOut()
	{
		((PlayGamesPlatform)Social.Active).SignOut();
	}

	public ShipSkin GetSkinByName(string skinName)
	{
		if (string.IsNullOrEmpty(skinName))
		{
			return null;
		}
		// Matches skin names case-insensitively. The first match wins, and no match gives null.
		string lowerName = skinName.ToLower();
		for (int i = 0; i < this.shipSkins.Length; i++)
		{
			ShipSkin skin = this.shipSkins[i];
			if (skin.name.ToLower() == lowerName)
			{
				return skin;
			}
		}
		return null;
	}
}
