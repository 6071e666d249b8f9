/*
 * At start the main menu decides whether to offer a free upgrade for watching an ad, and targets
 * the first upgrade button the player cannot afford. Update waits until a rewarded ad is
 * available, or always in the editor. It then highlights only that button, resets the game count
 * and saves. Until an ad is available, every button's free graphics stay off.
 */
using System.Collections.Generic;
using UnityEngine;
using Heyzap;
using UnityEngine.Analytics;

public class MainMenu : MenuScreen
{
	[Header("Main Menu")]
	public GameObject shopExclamationMark;
	public GameObject storeExclamationMark;
	public GameObject tutorialBar;
	public UpgradeButton[] upgradeButtons;

	internal bool shouldAddFreeUpgrade;
	internal UpgradeButton freeUpgradeTargetButton;

	public override void Start() {
		base.Start();
		tutorialBar.SetActive(true);
		CheckFreeUpgrade();
	}

	/// <summary>
	/// The offer goes ahead once enough games have been played, or earlier while notifications
	/// remain and the ad upgrade is unused.
	/// </summary>
	void CheckFreeUpgrade() {
		if (Var.gameCount < Var.gamesToFreeUpgrade &&
			(Var.upgradeForAdNotificationCount >= Var.maxUpgradeForAdNotifications ||
			Var.upgradeForAdUsed)) {
			return; // too early and maxed out
		}

		List<UpgradeButton> unaffordableButtons = new List<UpgradeButton>();
		foreach (UpgradeButton btn in upgradeButtons) {
			// A button counts as unaffordable when the total score is below the price of its
			// current level.
			if (Var.totalScore < Var.GetUpgradePrice(btn.GetLevel())) {
				unaffordableButtons.Add(btn);
			}
		}

		if(Var.upgradeForAdNotificationCount == 0) {
			Analytics.CustomEvent("upgradeAd_shown");
		}

		if (unaffordableButtons.Count > 0) {
			//do effect on chosen upgrade
			shouldAddFreeUpgrade = true;
			Var.upgradeForAdNotificationCount += 1;
			// The list keeps the order of upgradeButtons, so the first unaffordable button is
			// chosen.
			freeUpgradeTargetButton = unaffordableButtons[0]; // first should be lowest
		}
	}

	private void Update() {
		if (shouldAddFreeUpgrade) {
			// The editor counts as having an ad, so the flow can be tried without the SDK.
			bool adIsAvailable = HZIncentivizedAd.IsAvailable() || Application.isEditor;
			if (adIsAvailable) {
				shouldAddFreeUpgrade = false;
				Var.gameCount = 0;
				foreach (UpgradeButton btn in upgradeButtons) {
					if (btn == freeUpgradeTargetButton) {
						btn.EnableFreeGraphics();
					}
					else {
						btn.DisableFreeGraphics();
					}
				}
				Var.SaveData();
			}
			else {
				// shouldAddFreeUpgrade stays true, so availability is checked again next frame.
				foreach (UpgradeButton btn in upgradeButtons) {
					btn.DisableFreeGraphics();
				}
			}
		}
	}
}
