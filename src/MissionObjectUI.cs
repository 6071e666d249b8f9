/*
 * Drives one mission row. SetNewMission or LoadMission fills its challenge, target, reward and
 * completion. Setup shows the stored progress, reads fresh progress capped at the target, and
 * usually starts BarAnim. BarAnim animates the bar from old to new progress. On first completion
 * it pays the gem reward, plays the currency effect, switches the row's graphics and checks
 * whether every mission on the shared mission screen is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class MissionObjectUI : MonoBehaviour
{
	public Text missionDescription;
	public Text completionPercent;
	public Text rewardText;
	public ChallengeType challenge;

	[HideInInspector]
	public double challangeCompleteValue;
	[HideInInspector]
	public double challangeCurrentValue;
	[HideInInspector]
	public double challangeOldValue;
	[HideInInspector]
	public bool complete;
	public RectTransform distanceFillArea;
	public RectTransform distanceSlider;
	public RectTransform maximumSlider;
	public Image gemIcon;

	[Header("graphics")]
	public Image frame;
	public Sprite completeFrameSprite;
	public Sprite inProgressFrameSprite;
	public Image endButton;
	public Sprite completeEndBtnSprite;
	public Sprite inProgressEndBtnSprite;
	public GameObject fillBar;
	public Sprite inProgressBarSprite;
	public GameObject inProgressObjects;
	public GameObject completedObjects;

	[HideInInspector]
	public int reward;
	private int objectCount;

	public void Setup(int id, bool animate = true) {
		// The old value is taken before progress is refreshed, so the bar animates from old to
		// new.
		challangeOldValue = challangeCurrentValue;
		SetDistanceSlider((float)(challangeOldValue / challangeCompleteValue), distanceSlider);
		objectCount = id;
		completionPercent.text = challangeOldValue.ToString("F0") + "/" + challangeCompleteValue.ToString("F0");
		rewardText.text = reward.ToString();
		challangeCurrentValue = System.Math.Min(challangeCompleteValue, Challenges.GetProgress(challenge));
		SetDistanceSlider(0, maximumSlider);

		// A mission already at target before this run is marked complete, so BarAnim will not pay
		// it again.
		if (challangeOldValue >= challangeCompleteValue) {
			complete = true;
		}

		if (animate) {
			AnimateBar();
		}

		SetCompletionState();
		missionDescription.text = Challenges.GetDescription(challenge, challangeCompleteValue);
	}

	public void AnimateBar() {
		completionPercent.text = challangeCurrentValue.ToString("F0") + "/" + challangeCompleteValue.ToString("F0");
		// The new fraction is clamped to 0–1, the old one is not.
		StartCoroutine(BarAnim((float)(challangeOldValue / challangeCompleteValue), Mathf.Clamp01((float)(challangeCurrentValue / challangeCompleteValue))));
	}

	IEnumerator BarAnim(float oldVal, float newVal) {
		SetDistanceSlider(oldVal, distanceSlider);
		SetDistanceSlider(oldVal, maximumSlider);
		yield return new WaitForSecondsRealtime(The.missionScreen.animTime);
		// The sound plays only when progress actually changed.
		if (oldVal != newVal) {
			Audio.PlayClip(The.sound.getCrown);
		}
		float t = 0;
		while (t < 1) {
			// The screen's curve shapes the motion from old to new over animTime.
			float progress = Mathf.Lerp(oldVal, newVal, The.missionScreen.curve.Evaluate(t));
			SetDistanceSlider(progress, maximumSlider);
			t += Time.deltaTime / The.missionScreen.animTime;
			yield return null;
		}

		// The complete flag makes the reward pay only once per mission.
		if (challangeCurrentValue >= challangeCompleteValue && !complete) {
			complete = true;
			Var.secondCurrency += reward;
			The.missionScreen.pointsGained += reward;
			StartCoroutine(The.missionScreen.CoinFlyEffect(gemIcon.transform.position, reward));
			The.guiControl.UnhideCurrency();
			yield return new WaitForSeconds(2f);
			SetCompletionState();
			The.guiControl.HideCurrency();
			Analytics.CustomEvent("mission_completed", new Dictionary<string, object> {
				{ "Set number", Var.missionsSeen },
				{ "Mission number", objectCount.ToString() },
				{ "Mission objective", challenge.ToString() }
			});

			// The all-complete check is skipped before a game has started.
			if (The.gameLogic.gameState != GameState.beforeGame) {
				CheckAllComplete();
			}
		}
	}

	void SetDistanceSlider(float value, RectTransform slider) {
		// Value 0 pulls the right edge in by the full area width and 1 leaves it at 0; with 0.25
		// and a 400-wide area, offsetMax.x is −300.
		slider.offsetMax = new Vector2(Mathf.Lerp(-distanceFillArea.rect.width, 0, value), 0);
	}

	void SetCompletionState() {
		if (complete) {
			frame.sprite = completeFrameSprite;
			endButton.sprite = completeEndBtnSprite;
			endButton.color = new Color(1, 1, 1, 0.25f);
		}
		else {
			frame.sprite = inProgressFrameSprite;
			endButton.sprite = inProgressEndBtnSprite;
			endButton.color = new Color(1, 1, 1, 0.5f);
		}

		completedObjects.SetActive(complete);
		inProgressObjects.SetActive(!complete);
		fillBar.SetActive(!complete);
	}

	void CheckAllComplete() {
		bool allComplete = true;
		foreach (MissionObjectUI mission in The.missionScreen.missions) {
			if (!mission.complete) {
				allComplete = false;
				break;
			}
		}
		// activeSelf makes the finish effects start only once.
		if (allComplete && !The.missionScreen.allCompleteEffect.activeSelf) {
			The.missionScreen.allCompleteEffect.SetActive(true);
			The.gameCamera.FinishlineEffects();
		}
	}

	public void SetNewMission(MissionData mission) {
		challenge = mission.misionType;
		challangeCompleteValue = mission.challangeCompleteValue;
		if (challenge == ChallengeType.CoinsFromFlips || challenge == ChallengeType.CoinsOnTrack || challenge == ChallengeType.CoinsTotal) {
			// Coin targets scale by the earnings multiplier, floored at 1 and rounded; 50 at
			// multiplier 2.4 becomes 120, and at 0.5 stays 50.
			challangeCompleteValue = System.Math.Round(Mathf.Max(1, Var.GetEarningsMultiplier(Var.earningLevel)) * challangeCompleteValue);
		}
		challangeCurrentValue = 0;
		reward = mission.reward;
		complete = false;
	}

	public void LoadMission(MissionSaveData mission) {
		challenge = mission.challenge;
		challangeCompleteValue = mission.challangeCompleteValue;
		// Loaded progress is read again and capped at the saved target.
		challangeCurrentValue = System.Math.Min(challangeCompleteValue, Challenges.GetProgress(challenge));
		complete = mission.complete;
		reward = mission.reward;
	}
}
