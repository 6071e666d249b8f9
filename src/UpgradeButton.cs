/*
 * Drives one upgrade button in the shop UI, whose kind is set by its type field. Refresh reads the
 * matching level from the shared static Var state, prices the next step with Var.GetUpgradePrice,
 * writes the level and price texts, and enables the button only when Var.totalScore covers the
 * price. AddUpgrade raises the level in Var, plays feedback, sends analytics, then refreshes every
 * active upgrade button, since all of them read the same totals. EnableFreeGraphics and
 * DisableFreeGraphics switch to and from an ad-offer look, during which Refresh leaves the button
 * alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Rennotra;
using GameAnalyticsSDK;
using Rennotra.Math;

public class UpgradeButton : MonoBehaviour
{

    public static UpgradeButton freeUpgBtn;

    public UpgradeType type;
    public Text levelText;
    public Text priceText;
    public CanvasGroup contentsGroup;

    private Button button;
    private Animator anim;
    private double price;

    bool hasFreeUpgrade;
    /// <summary>
    /// True while the ad-offer graphics show; it makes Refresh return early and stops
    /// Enable/DisableFreeGraphics from running twice in a row.
    /// </summary>
    bool hasUpgradeGraphic;

    [Header("Graphics")]
    public GameEffect upgradeEffect;
    public Animator iconAnimator;
    public GameObject normalGraphics;
    public GameObject freeAdGraphics;

    /// <summary>
    /// Unity runs Awake before the first OnEnable of the same component, so button and anim are set
    /// before OnEnable calls Refresh, which uses both.
    /// </summary>
    void Awake()
    {
        button = GetComponent<Button>();
        anim = GetComponent<Animator>();
    }
    /// <summary>
    /// Refreshing on each enable picks up level or score changes made while the button was hidden,
    /// because AddUpgrade only reaches active buttons.
    /// </summary>
    private void OnEnable()
    {
        Refresh();
    }

    void Start()
    {
        // Start runs after OnEnable's Refresh, so interactable already reflects affordability; &&
        // binds tighter than ||, so this reads (affordable and last race lost) or free upgrade.
        if (button.interactable && Var.lastRaceWasLost || hasFreeUpgrade)
        {
            StartPulsing();
        }
    }

    /// <summary>
    /// Because hasUpgradeGraphic is set first, the Refresh at the end returns at once and cannot
    /// disable the button again, whatever the score.
    /// </summary>
    public void EnableFreeGraphics()
    {
        if (hasUpgradeGraphic)
            return;

        hasUpgradeGraphic = true;
        button.interactable = true;
        anim.SetTrigger("Normal");
        hasFreeUpgrade = true;

        normalGraphics.SetActive(false);
        freeAdGraphics.SetActive(true);
        anim.SetBool("Disabled", false);
        StartPulsing();
        contentsGroup.gameObject.SetActive(false);
        Refresh();
    }

    /// <summary>
    /// Clearing hasUpgradeGraphic before Refresh lets the price check decide interactability again;
    /// with no offer showing it returns without refreshing.
    /// </summary>
    public void DisableFreeGraphics()
    {
        if (!hasUpgradeGraphic)
            return;

        hasUpgradeGraphic = false;

        normalGraphics.SetActive(true);
        freeAdGraphics.SetActive(false);
        contentsGroup.gameObject.SetActive(true);
        Refresh();
    }

    void StartPulsing()
    {
        // AddUpgrade sets this back to 0.
        anim.SetFloat("PulsingAmount", 1f);

        // Fuel-capacity buttons also restart the Normal state at normalized time 0.5, halfway
        // through the clip.
        if (type == UpgradeType.FuelCapacity)
        {
            anim.Play("Normal", 0, 0.5f);
        }
    }

    public int GetLevel()
    {
        // FuelCapacity and FlipBoost both read Var.boostLevel, so they show the same level and
        // price; any other type falls through to 1.
        switch (type)
        {
            case UpgradeType.FuelCapacity:
                return Var.boostLevel;
            case UpgradeType.FlipBoost:
                return Var.boostLevel;
            case UpgradeType.Earnings:
                return Var.earningLevel;
            case UpgradeType.OfflineEarnings:
                return Var.offlinePointLevel;
        }
        return 1;
    }

    public void Refresh()
    {
        if (hasUpgradeGraphic)
            return;

        // Level 3 gives Var.GetUpgradePrice(3) = 600.
        price = Var.GetUpgradePrice(GetLevel());
        float percantageMultiplier = 1;
        switch (type)
        {
            case UpgradeType.FlipBoost:
                // Level 3 gives 0.9 + 0.3 = 1.2, so the label is built from 120 plus a percent
                // sign; types without a case show 100.
                percantageMultiplier = 0.9f + 0.1f * GetLevel();
                break;
            case UpgradeType.Earnings:
                percantageMultiplier = Var.GetEarningsMultiplier(GetLevel());
                break;
        }

        levelText.text = Rennotra.Math.Math.GetNumberWithSuffix(100 * percantageMultiplier, 1) + "%";

        priceText.text = Rennotra.Math.Math.GetNumberWithSuffix(price, 2, false, Var.suffixSize, true);
        // A score equal to the price already counts as affordable.
        if (Var.totalScore >= price)
        {
            iconAnimator.SetBool("Active", true);
            button.interactable = true;
            anim.SetBool("Disabled", false);
        }
        else
        {
            iconAnimator.SetBool("Active", false);
            button.interactable = false;
            anim.SetBool("Disabled", true);
        }
    }

    /// <summary>
    /// fromAd only chooses which analytics event name is sent.
    /// </summary>
    public void AddUpgrade(bool fromAd = false)
    {
        anim.SetFloat("PulsingAmount", 0);

        switch (type)
        {
            case UpgradeType.Earnings:
                Audio.PlayClip(The.sound.upgradeSounds[0]);
                Var.earningLevel++;
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Coin Value Upgraded", Var.earningLevel);
                if (fromAd == true)
                    Analytics.CustomEvent("upgradeAd_complete", new Dictionary<string, object> { { "type", "coin value" }, { "level", Var.earningLevel } });
                else
                    Analytics.CustomEvent("upgrade_purchased", new Dictionary<string, object> { { "type", "coin value" }, { "level", Var.earningLevel } });
                break;

            case UpgradeType.FuelCapacity:
                Audio.PlayClip(The.sound.upgradeSounds[0]);
                break;

            case UpgradeType.FlipBoost:
                Audio.PlayClip(The.sound.upgradeSounds[0]);
                Var.boostLevel++;
                // Counts upgrades but never past 5: from 5 it stays 5.
                Var.timesUpgradedInLevel = Mathf.Min(Var.timesUpgradedInLevel + 1, 5);
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Coin Value Upgraded", Var.boostLevel);
                if (fromAd == true)
                    Analytics.CustomEvent("upgradeAd_complete", new Dictionary<string, object> { { "type", "flip boost" }, { "level", Var.boostLevel } });
                else
                    Analytics.CustomEvent("upgrade_purchased", new Dictionary<string, object> { { "type", "flip boost" }, { "level", Var.boostLevel } });
                break;

            case UpgradeType.OfflineEarnings:
                Audio.PlayClip(The.sound.upgradeSounds[0]);
                Var.offlinePointLevel++;
                break;
        }

        Vibration.Impact(2);

        // FindObjectsOfType skips inactive objects; those refresh themselves in OnEnable.
        UpgradeButton[] upgradeButtons = FindObjectsOfType<UpgradeButton>();
        foreach (UpgradeButton upbtn in upgradeButtons)
        {
            upbtn.Refresh();
        }
        The.guiControl.primaryCurrencyText.text = Math.GetNumberWithSuffix(Var.totalScore, 2, false, Var.suffixSize);

        // Created under the GUI root, placed at the level text, then reparented to this button;
        // setting transform.parent keeps the world position already assigned.
        GameEffect newGameEffect = Instantiate(upgradeEffect, The.guiControl.transform);
        newGameEffect.transform.position = levelText.transform.position;
        newGameEffect.transform.parent = transform;
        newGameEffect.gameObject.SetActive(true);

        // After a normal purchase hasUpgradeGraphic is false, so this returns at once.
        DisableFreeGraphics();
    }
}
