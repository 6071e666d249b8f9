/*
 * A reward screen chooses its reward when opened. The first finds take fixed entries from
 * startingRewards. Later ones choose gems while the daily gem cap has room, a small gem bonus near
 * the cap, or else coins. Collect starts a particle and counter animation and adds the reward
 * right away. The double button doubles the reward first. Once the counter finishes, the screen
 * closes and hands over to the game-over screen.
 */
using Rennotra.Math;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class LuckyFindScreen : MenuScreen
{
	public Text valueText;
	public Text doubleValueText;
	public Image[] currencyIcons;
	public CanvasGroup boxLayer;
	public GameObject doubleBtn;
	public Transform currencyHolder;

	[Header("Rewards")]
	[Reorderable]
	public LuckyFindReward[] startingRewards;

	RewardType rewardType;
	bool collecting;
	bool openingBox;

	public float minCoinReward = 50;
	public float maxCoinReward = 200;
	/// <summary>
	/// Placeholder only; SetReward overwrites it on every Open.
	/// </summary>
	int reward = 10;

	public override void Awake() {
		base.Awake();
		The.luckyFindScreen = this;
	}

	public override void Open() {
		base.Open();
		SetReward();
	}

	public void CloseButton() {
		Close();
	}

	public override void Start() {
		base.Start();
	}

	public override void Close(bool useAnimation = true) {
		base.Close(useAnimation);
		The.guiControl.UnhideProgressBar();
	}

	void SetReward() {
		// The find count works as a 1-based index: count 1 reads startingRewards[0]. It must be at
		// least 1 here, because 0 would read index -1.
		if (Var.luckyFindCountTotal <= startingRewards.Length) {
			rewardType = startingRewards[Var.luckyFindCountTotal-1].type;
			reward = startingRewards[Var.luckyFindCountTotal-1].amount;
		}
		else {
			// Gems are offered only when the daily total plus the minimum gem reward stays under
			// the cap, and then on a coin flip.
			if (Var.secondCurrencyRecievedDaily + Var.minSecondReward < Var.maxDailySecondCurrency && Random.value > 0.5f) {
				rewardType = RewardType.secondCurrency;
				// Rounded to tens and capped at the cap's remaining room; e.g. room 30 and a roll
				// of 47 give min(30, 50) = 30.
				reward = (int)Mathf.Min(Var.maxDailySecondCurrency - Var.secondCurrencyRecievedDaily, Mathf.Round(Random.Range(Var.minSecondReward, Var.maxSecondReward) / 10) * 10);
				Analytics.CustomEvent("doubleUp_shown", new System.Collections.Generic.Dictionary<string, object> {
				{ "currency", "gems" }
				});
			}
			else if (Var.secondCurrencyRecievedDaily + Var.minSecondReward > Var.maxDailySecondCurrency && Random.value * 100f < Var.luckyFindExtraGemsChance) {
				rewardType = RewardType.secondCurrency;
				reward = (int)(Mathf.Round(Random.Range(5, 10)) / 5) * 5;
				Analytics.CustomEvent("doubleUp_shown", new System.Collections.Generic.Dictionary<string, object> {
				{ "currency", "gems" }
				});
			}
			else {
				rewardType = RewardType.coins;
				// A random base is scaled by the earnings multiplier and truncated to tens: 123.4
				// × 1.5 = 185.1 gives 180.
				reward = (int)((Random.Range(minCoinReward, maxCoinReward) * Var.GetEarningsMultiplier(Var.earningLevel)) / 10) * 10;
				Analytics.CustomEvent("doubleUp_shown", new System.Collections.Generic.Dictionary<string, object> {
				{ "currency", "coins" }
				});
			}
		}

		if (rewardType == RewardType.secondCurrency) {
			SetIcons(false);
			// The undoubled gem amount counts toward the daily total as soon as it is chosen,
			// before anything is collected.
			Var.secondCurrencyRecievedDaily += reward;
		}
		else {
			SetIcons(true);
		}

		valueText.text = ((double)reward).GetNumberWithSuffix(1, false, Var.suffixSize);
		doubleValueText.text = "GET " + ((double)reward * 2).GetNumberWithSuffix(1, false, Var.suffixSize);
	}

	void SetIcons(bool isCoins) {
		foreach (Image icon in currencyIcons) {
			if (isCoins) {
				icon.sprite = The.guiControl.activeCoinSprite;
			}
			else {
				icon.sprite = The.guiControl.activeGemSprite;
			}
		}
	}

	public void Collect() {
		// The flag blocks a second collect or double-up from adding the reward again.
		if (collecting) {
			return;
		}
		collecting = true;

		if (rewardType == RewardType.coins) {
			// The coin counter animates from totalScore − score while the full reward is added to
			// totalScore at once.
			StartCoroutine(CoinFlyEffect(currencyHolder.position, The.guiControl.currencyParticle, (int)(Var.totalScore - Var.score), reward, The.guiControl.primaryCurrencyText, The.guiControl.primaryCurencyImage.transform, CurrencyType.Primary));
			Var.totalScore += reward;
		}
		else {
			StartCoroutine(CoinFlyEffect(currencyHolder.position, The.guiControl.currencyParticle, Var.secondCurrency, reward, The.guiControl.secondaryCurrencyText, The.guiControl.SecondaryCurrencyImage.transform, CurrencyType.Secondary));
			Var.secondCurrency += reward;
		}
	}

	public void CollectDoubleConfirmed() {
		reward = reward * 2;
		if (rewardType == RewardType.coins) {
			Analytics.CustomEvent("doubleUp_complete", new System.Collections.Generic.Dictionary<string, object> {
				{ "currency", "coins" }
				});
		}
		else {
			Analytics.CustomEvent("doubleUp_complete", new System.Collections.Generic.Dictionary<string, object> {
				{ "currency", "gems" }
				});
		}
		Collect();
	}

	public IEnumerator CoinFlyEffect(Vector3 origin, CurrencyParticle particle, double current, double toAdd, Text currencyText, Transform target, CurrencyType type) {
		Audio.PlayClip(The.sound.coinExplosion);
		// Capped at 20 particles, so a reward of 7 spawns 7 and any reward of 20 or more spawns
		// 20.
		for (int i = 0; i < System.Math.Min(toAdd, 20); i++) {
			CurrencyParticle particComp = The.guiControl.CreateCurrencyParticle(origin, target, type);
			particComp.velocity = Random.insideUnitSphere.normalized * Random.Range(7, 14);
			// Forcing z negative and tripling it throws the particles toward the camera.
			particComp.velocity.z = -Mathf.Abs(particComp.velocity.z);
			particComp.velocity.z *= 3;
			particComp.velocity.y += Random.Range(0, 15);
		}

		// Realtime waits and unscaled time keep the animation running while timeScale is 0.
		yield return new WaitForSecondsRealtime(1);
		float time = 0;
		double toDisplay = current;
		while (time < 1) {
			// The counter rises over 0.5 seconds of unscaled time.
			time += Time.unscaledDeltaTime / 0.5f;
			toDisplay = System.Math.Round(Mathf.Lerp((float)current, (float)(toAdd + current), time));
			currencyText.text = toDisplay.GetNumberWithSuffix(2, false, Var.suffixSize);
			yield return null;
		}

		yield return new WaitForSecondsRealtime(0.25f);

		Close(false);
		// Closing without animation goes straight to the game-over screen for the current
		// game-over type.
		The.guiControl.GameOver(The.gameLogic.gameOverType);
	}

	public void OpenBox() {
		// The flag keeps repeated taps from re-triggering the animation.
		if (openingBox) {
			return;
		}
		openingBox = true;
		anim.SetTrigger("OpenBox");

		StartCoroutine(OpeningBoxCoroutine());
	}

	IEnumerator OpeningBoxCoroutine() {
		// The currency display appears 1.5 seconds after the box animation is triggered.
		yield return new WaitForSecondsRealtime(1.5f);
		The.guiControl.UnhideCurrency();
	}
}

/// <summary>
/// One fixed reward, used in order for the early finds.
/// </summary>
[System.Serializable]
public class LuckyFindReward {
	public RewardType type = RewardType.secondCurrency;
	public int amount = 20;
}
