/*
 * Runs the daily missions panel, which always shows three mission slots. GenerateMissions must
 * build those slots before CheckNewMissions, LoadMissions or SetMissions, because those methods
 * index entries 0 to 2 directly. CheckNewMissions either deals a new set for a new day or reloads
 * the saved set. Open plays the progress animations first and only then shows the close button.
 * While the panel is open, a countdown coroutine runs, and after midnight it rebuilds the panel in
 * place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rennotra.Math;
using UnityEngine;
using UnityEngine.UI;

public class MissionScreen : MenuScreen
{
	public Text titleText;
	public Text bottomText;
	public Button backButton;
	public Button closeButton;
	public Text closeButtonText;
	public AnimationCurve curve;
	public MissionObjectUI missionTemplate;
	public RectTransform missionHolder;
	internal List<MissionObjectUI> missions = new List<MissionObjectUI>();
	internal float animTime = 0.25f;
	public GameObject allCompleteEffect;
	[HideInInspector]
	public int pointsGained;
	[HideInInspector]
	public bool needsBack;
	private Coroutine incrementTimerCoroutine;

	public override void Awake()
	{
		// Registers this screen globally and hides the template, which GenerateMissions clones and
		// then activates.
		The.missionScreen = this;
		missionTemplate.gameObject.SetActive(false);
		base.Awake();
	}

	public void CheckNewMissions()
	{
		int dayOfYear = DateTime.Now.DayOfYear;
		if (Var.tutorialCompleted)
		{
			// Only the day of the year is compared. A first-ever visit, where missionsSeen is 0,
			// also deals a fresh set.
			if (dayOfYear != Var.missionDate || Var.missionsSeen == 0)
			{
				Var.missionDate = dayOfYear;
				SetMissions();
			}
			else
			{
				LoadMissions();
			}
		}
	}

	public void LoadMissions()
	{
		CurrentMissions currentMissions = Var.LoadMissionData();
		// With no saved set, fresh missions are dealt without saving and without advancing
		// missionsSeen.
		if (currentMissions == null)
		{
			Var.missionsSeen = 0;
			SetMissions(false);
			return;
		}
		for (int i = 0; i < 3; i++)
		{
			missions[i].LoadMission(currentMissions.missions[i]);
		}
	}

	/// <summary>
	/// Each tier takes its missions in array order until that tier runs out, then picks at random.
	/// For example, with missionsSeen 2, slot 0 gets easyMissions[2]; once missionsSeen reaches the
	/// array length, the pick is random.
	/// </summary>
	public void SetMissions(bool save = true)
	{
		Challenges.ResetChallenges();
		if (Var.missionsSeen < The.gameLogic.easyMissions.Length)
		{
			missions[0].SetNewMission(The.gameLogic.easyMissions[Var.missionsSeen]);
		}
		else
		{
			missions[0].SetNewMission(The.gameLogic.easyMissions[UnityEngine.Random.Range(0, The.gameLogic.easyMissions.Length)]);
		}
		if (Var.missionsSeen < The.gameLogic.mediumMissions.Length)
		{
			missions[1].SetNewMission(The.gameLogic.mediumMissions[Var.missionsSeen]);
		}
		else
		{
			missions[1].SetNewMission(The.gameLogic.mediumMissions[UnityEngine.Random.Range(0, The.gameLogic.mediumMissions.Length)]);
		}
		if (Var.missionsSeen < The.gameLogic.hardMissions.Length)
		{
			missions[2].SetNewMission(The.gameLogic.hardMissions[Var.missionsSeen]);
		}
		else
		{
			missions[2].SetNewMission(The.gameLogic.hardMissions[UnityEngine.Random.Range(0, The.gameLogic.hardMissions.Length)]);
		}
		// Saving advances missionsSeen, so the next day's set uses the following index.
		if (save)
		{
			Var.missionsSeen++;
			Var.SaveData();
			Var.SaveMissionData();
		}
	}

	public override void Open()
	{
		base.Open();
		// The close button stays hidden until MissionUpdateSequence finishes its animations.
		closeButton.gameObject.SetActive(false);
		for (int i = 0; i < missions.Count; i++)
		{
			missions[i].Setup(i + 1, false);
		}
		StartCoroutine(MissionUpdateSequence());
		// The handle is kept so that Close can stop the countdown.
		incrementTimerCoroutine = StartCoroutine(IncrementTimer());
	}

	public override void Close(bool useAnimation = true)
	{
		base.Close(useAnimation);
		if (incrementTimerCoroutine != null)
		{
			StopCoroutine(incrementTimerCoroutine);
		}
		if (The.gameLogic.gameState == GameState.MainMenu)
		{
			The.guiControl.UnhideProgressBar();
		}
	}

	public override void Back()
	{
		// As the close button: back to the menu, or on to the run's end when a run opened it.
		The.guiControl.CloseChallengeCompletePopup(false);
	}

	/// <summary>
	/// Returns false at the first slot still below its target. An empty list returns true.
	/// </summary>
	public bool AllMissionsComplete()
	{
		bool result = true;
		foreach (MissionObjectUI mission in missions)
		{
			if (mission.challangeCurrentValue < mission.challangeCompleteValue)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	private void HardRefresh()
	{
		CheckNewMissions();
		for (int i = 0; i < missions.Count; i++)
		{
			missions[i].Setup(i + 1, true);
		}
	}

	/// <summary>
	/// Animates, one after another, only the slots whose value rose since the old value. A bar that
	/// reaches its target holds for animTime + 1.5 (1.75 s). Any other changed bar holds for
	/// animTime + 0.2 (0.45 s). These waits use scaled time.
	/// </summary>
	private IEnumerator MissionUpdateSequence()
	{
		bool valuesChanged = false;
		foreach (MissionObjectUI mission in missions)
		{
			if (mission.challangeCurrentValue > mission.challangeOldValue)
			{
				valuesChanged = true;
			}
		}
		yield return new WaitForSeconds(0.1f);
		if (valuesChanged)
		{
			foreach (MissionObjectUI mission in missions)
			{
				if (mission.challangeCurrentValue > mission.challangeOldValue)
				{
					mission.AnimateBar();
					if (mission.challangeCurrentValue >= mission.challangeCompleteValue)
					{
						yield return new WaitForSeconds(animTime + 1.5f);
					}
					else
					{
						yield return new WaitForSeconds(animTime + 0.2f);
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		closeButton.gameObject.SetActive(true);
	}

	private IEnumerator IncrementTimer()
	{
		// The target is 23:59:59 today. Between that moment and midnight, neither branch fires,
		// and the loop just waits.
		DateTime newMissionDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
		int initialDay = DateTime.Now.DayOfYear;
		while (true)
		{
			DateTime dateTime = DateTime.Now;
			if (newMissionDate > dateTime)
			{
				// At 22:30:00, this shows "New missions in 01:29:59".
				bottomText.text = "New missions in " + newMissionDate.Subtract(DateTime.Now).Hours.ToString("00") + ":" + newMissionDate.Subtract(DateTime.Now).Minutes.ToString("00") + ":" + newMissionDate.Subtract(DateTime.Now).Seconds.ToString("00");
			}
			else if (DateTime.Now.DayOfYear != initialDay)
			{
				// The buttons are locked while the Refresh animation plays and HardRefresh deals
				// the new day's set.
				backButton.interactable = false;
				closeButton.interactable = false;
				bottomText.text = "New missions available!";
				anim.SetTrigger("Refresh");
				yield return new WaitForSecondsRealtime(0.5f);
				HardRefresh();
				yield return new WaitForSecondsRealtime(0.5f);
				// The handle is replaced with the new coroutine's, so Close stops the live
				// countdown.
				incrementTimerCoroutine = StartCoroutine(IncrementTimer());
				backButton.interactable = true;
				closeButton.interactable = true;
				break;
			}
			yield return new WaitForSecondsRealtime(1f);
		}
	}

	public IEnumerator CoinFlyEffect(Vector3 pos, int pointsToAdd)
	{
		Audio.PlayClip(The.sound.coinExplosion);
		// At most 15 particles are spawned. Each is given a speed of 4 to 8, a z component forced
		// negative and tripled, and an upward boost of 0 to 14.
		for (int i = 0; i < Mathf.Min(15, pointsToAdd); i++)
		{
			CurrencyParticle cp = The.guiControl.CreateCurrencyParticle(pos, The.guiControl.SecondaryCurrencyImage.transform, CurrencyType.Secondary);
			cp.velocity = UnityEngine.Random.insideUnitSphere.normalized * UnityEngine.Random.Range(4, 9);
			cp.velocity.z = -Mathf.Abs(cp.velocity.z);
			cp.velocity.z *= 3f;
			cp.velocity.y += UnityEngine.Random.Range(0, 15);
		}
		yield return new WaitForSecondsRealtime(1f);
		float t = 0f;
		double val = Var.totalScore;
		while (t < 1f)
		{
			t += Time.unscaledDeltaTime / 0.5f;
			// The counter runs over 0.5 s of real time, up to Var.secondCurrency, starting
			// pointsGained below it. So pointsGained must be set, and the currency already
			// credited, before this starts.
			val = System.Math.Round(Mathf.Lerp(Var.secondCurrency - pointsGained, Var.secondCurrency, t));
			The.guiControl.secondaryCurrencyText.text = Rennotra.Math.Math.GetNumberWithSuffix(val, 2, false, Var.suffixSize, false);
			yield return null;
		}
		The.guiControl.RefreshCurrency();
	}

	/// <summary>
	/// Destroys any existing slots and clones the template three times under missionHolder. Scale
	/// is reset to one after reparenting.
	/// </summary>
	public void GenerateMissions()
	{
		foreach (MissionObjectUI mission in missions)
		{
			UnityEngine.Object.Destroy(mission.gameObject);
		}
		missions.Clear();
		for (int i = 0; i < 3; i++)
		{
			MissionObjectUI item = UnityEngine.Object.Instantiate(missionTemplate, missionTemplate.transform.position, Quaternion.identity);
			item.transform.SetParent(missionHolder);
			item.transform.localScale = Vector3.one;
			item.gameObject.SetActive(true);
			missions.Add(item);
		}
	}
}
