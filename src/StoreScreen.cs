/*
 * Builds the store menu each time it opens. Old cards and page icons are destroyed, the daily
 * offer may be re-rolled, and fresh cards are cloned from one StoreCard template into the daily,
 * gem and free holders. GenerateCard gives each card its data, colour, level and design, and keeps
 * every clone in a list so the next Refresh can remove it. Update fades the two page dots and
 * drifts the daily scroll view once the pointer is released. Timed free gems are tracked by a
 * FILETIME string in PlayerPrefs, which TimedGemsWaitTimeHours reads and SetGemTime resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class StoreScreen : MenuScreen
{
    /// <summary>
    /// Pairs one card colour with its background and border sprites. Name is hidden and filled from
    /// the colour in OnValidate, so inspector rows read as the colour.
    /// </summary>
    [Serializable]
    public class CardBackground
    {
        [HideInInspector] public string Name;
        public CardColorType color;
        public Sprite backgroundSprite;
        public Sprite borderSprite;
    }
    [Header("Store")]
    public RectTransform dailyOffersSection;
    public RectTransform gemsSection;
    public RectTransform freeOffersSection;
    public RectTransform adsOffersSection;
    public ScrollRect dailyScrollRect;
    public Image pageIconTemplate;
    public StoreCard storeCardTemplate;
    public Transform storeContentsHolder;
    public RectTransform dailyCardsHolder;
    public RectTransform coinCardsHolder;
    public RectTransform gemCardsHolder;
    public RectTransform freeCardsHolder;
    [Header("Data")]
    public OfferData removeAdsOffer;
    
    public OfferData[] dailyOffers;
    public OfferData[] dailyOffersSlot1;
    public OfferData[] dailyOffersSlot2;
    public OfferData[] regularOffers;

    [Header("Graphics")]
    public CardBackground[] cardBackgrounds;

    /// <summary>
    /// Both lists hold only objects cloned by Refresh. Refresh destroys and clears them first, so
    /// repeated calls do not pile up duplicates.
    /// </summary>
    private List<Image> pageIcons = new List<Image>();
    private List<StoreCard> generatedCards = new List<StoreCard>();
    /// <summary>
    /// Reseeded from Var.lastDay on each Refresh, so the same day value gives the same sequence.
    /// </summary>
    private System.Random rnd;
    /// <summary>
    /// Chosen by RandomizeDailyOffers, where null means no daily card and a hidden daily section.
    /// It keeps its value between Refresh calls made without refreshRandoms.
    /// </summary>
    OfferData dailyOffer;

    void Update()
    {
        // Icon 0 is fully opaque at scroll x = 0 and icon 1 at x = 1. At x = 0.25 they get alpha
        // 0.3 + 0.7 * 0.75 = 0.825 and 0.3 + 0.7 * 0.25 = 0.475.
        for (int i = 0, n = pageIcons.Count; i < n; i++)
        {
            var v = 0f;
            if (i == 0) v = 1f - dailyScrollRect.normalizedPosition.x;
            else v = dailyScrollRect.normalizedPosition.x;
            var col = Color.white;
            col.a = Mathf.Lerp(0.3f, 1f, v);
            pageIcons[i].color = col;
        }

        // With no button held, the push builds up each frame while the view sits strictly between
        // an end and the middle; exactly 0, 0.5 and 1 get no push. Positive ScrollRect velocity
        // moves content right and lowers normalizedPosition.x, so below 0.5 the view drifts toward
        // 0 and above 0.5 toward 1.
        if (!Input.GetMouseButton(0))
        {
            if (dailyScrollRect.normalizedPosition.x < 0.5f && dailyScrollRect.normalizedPosition.x > 0)
            {
                dailyScrollRect.velocity += new Vector2(3000 * Time.deltaTime, 0);
            }
            else if (dailyScrollRect.normalizedPosition.x > 0.5f && dailyScrollRect.normalizedPosition.x < 1)
            {
                dailyScrollRect.velocity += new Vector2(-3000 * Time.deltaTime, 0);
            }
        }
    }

    public override void Open()
    {
        base.Open();
        // Opening always re-rolls the daily offer. Other callers of Refresh keep the current one
        // unless they pass true.
        Refresh(true);
    }

    public void Refresh(bool refreshRandoms = false)
    {
        rnd = new System.Random(Var.lastDay);

        foreach (var card in generatedCards)
        {
            Destroy(card.gameObject);
        }
        generatedCards.Clear();
        foreach (var item in pageIcons)
        {
            Destroy(item.gameObject);
        }
        pageIcons.Clear();

        if (refreshRandoms)
        {
            RandomizeDailyOffers();
        }
        // The earlier pick is checked again here, so an offer that stopped being available since
        // the roll hides the whole section.
        if (dailyOffer != null && dailyOffer.IsAvailable())
        {
            dailyOffersSection.gameObject.SetActive(true);
            GenerateCard(storeCardTemplate, dailyOffer, CardColorType.Purple, 1, false, dailyCardsHolder, StoreCard.Design.Wide, StoreCard.ButtonType.Normal);
        }
        else
        {
            dailyOffersSection.gameObject.SetActive(false);
        }

        // Two page dots are cloned beside the template and named Page1 and Page2; Update fades
        // them by scroll position.
        for (int i = 0; i < 2; i++)
        {
            var parent = pageIconTemplate.transform.parent;
            var icon = Instantiate(pageIconTemplate, parent);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;
            icon.gameObject.SetActive(true);
            icon.gameObject.name = "Page" + (i + 1);
            pageIcons.Add(icon);
        }

        // regularOffers needs at least three entries. Indices 0 to 2 become gem cards with levels
        // 0, 1 and 2, and only the third is gold and marked popular.
        for (var i = 0; i < 3; i++)
        {
            var bgType = CardColorType.Blue;
            var popular = false;
            if (i == 2)
            {
                popular = true;
                bgType = CardColorType.Gold;
            }

            GenerateCard(storeCardTemplate, regularOffers[i], bgType, i, popular, gemCardsHolder, StoreCard.Design.Small, StoreCard.ButtonType.Normal);

        }

        // The watch-ad card appears only while today's ad rewards are below the daily maximum. Its
        // data is an OfferData made at runtime, not an asset.
        if (Var.gemsForAdsToday < Var.gemsForAdsDayMax)
        {
            var watchAdData = ScriptableObject.CreateInstance<OfferData>();
            watchAdData.gems = Var.gemsForAd;
            watchAdData.buttonType = StoreCard.ButtonType.WatchAd;
            GenerateCard(storeCardTemplate, watchAdData, CardColorType.Purple, 1, false, freeCardsHolder, StoreCard.Design.Small, StoreCard.ButtonType.Free);
        }

        // The timed free-gems card is always added, with its gem amount and wait time copied from
        // Var.
        var gemsData = ScriptableObject.CreateInstance<OfferData>();
        gemsData.gems = Var.gemsForTime;
        gemsData.buttonType = StoreCard.ButtonType.Free;
        gemsData.timedOffer = true;
        gemsData.offerWaitTimeHours = Var.freeGemsWaitTime;
        GenerateCard(storeCardTemplate, gemsData, CardColorType.Purple, 1, false, freeCardsHolder, StoreCard.Design.Small, StoreCard.ButtonType.Free);
        if (Var.adsEnabled)
        {
            GenerateCard(storeCardTemplate, removeAdsOffer, CardColorType.Purple, 1, false, freeCardsHolder, StoreCard.Design.Small, StoreCard.ButtonType.Free);
        }
    }

    /// <summary>
    /// Clones the template into holder, fills its fields, activates it, then calls its Refresh. The
    /// button type comes from data, except that a skin not named Duck forces BuyWithGems.
    /// </summary>
    void GenerateCard(StoreCard cardTemplate, OfferData data, CardColorType colorType, int level, bool popular, RectTransform holder, StoreCard.Design design, StoreCard.ButtonType buttonType)
    {
        var normalCard = Instantiate(cardTemplate, holder);
        normalCard.transform.localPosition = Vector3.zero;
        normalCard.transform.localScale = Vector3.one;
        normalCard.buttonType = data.buttonType;
        if (data.skin && data.skin.name != "Duck")
        {
            normalCard.buttonType = StoreCard.ButtonType.BuyWithGems;
        }
        else
        {
            normalCard.buttonType = data.buttonType;
        }
        normalCard.design = design;
        normalCard.data = data;
        normalCard.level = level;
        normalCard.isPopular = popular;
        normalCard.colorType = colorType;
        normalCard.gameObject.SetActive(true);
        normalCard.Refresh();
        generatedCards.Add(normalCard);
    }

    /// <summary>
    /// Returns the hours since the free gems were last reset, capped at 24. With no stored time it
    /// stores a time 3 h 57 min in the past, saves, and returns -1; a check an hour later then
    /// reads 4.95 hours. long.Parse throws if the stored string is not a number.
    /// </summary>
    public float TimedGemsWaitTimeHours()
    {
        var lastGemsTime = long.Parse(PlayerPrefs.GetString("lastGemsTime", "-1"));
        if (lastGemsTime == -1)
        {
            var rewindTime = DateTime.Now.Subtract(new TimeSpan(3, 57, 0));
            PlayerPrefs.SetString("lastGemsTime", rewindTime.ToFileTime().ToString());
            Var.SaveData();
            return -1;
        }
        // FILETIME ticks are 100 ns, so dividing by TicksPerSecond gives whole seconds; 7200 s comes
        // out as 2 hours.
        float currentWaitTime = (DateTime.Now.ToFileTime() - lastGemsTime) / TimeSpan.TicksPerSecond;
        // Seconds become hours: 5400 s gives 1.5, and anything past 86400 s reads 24.
        float waitTimeHours = Mathf.Min(24, currentWaitTime / 3600);
        return waitTimeHours;
    }

    /// <summary>
    /// Restarts the free-gems clock from now, so TimedGemsWaitTimeHours reads near 0 right
    /// afterward.
    /// </summary>
    public void SetGemTime()
    {
        PlayerPrefs.SetString("lastGemsTime", System.DateTime.Now.ToFileTime().ToString());
        Var.SaveData();
    }

    /// <summary>
    /// Keeps only offers whose IsAvailable is true and picks one uniformly with UnityEngine.Random.
    /// Its int Range excludes the upper bound, so with three candidates the index is 0, 1 or 2.
    /// </summary>
    void RandomizeDailyOffers()
    {
        var availableOffers = new List<OfferData>();
        foreach (var scanOffer in dailyOffers)
        {
            if (scanOffer.IsAvailable())
            {
                availableOffers.Add(scanOffer);
            }
        }

        if (availableOffers.Count > 0)
            dailyOffer = availableOffers[Random.Range(0, availableOffers.Count)];
        else
        {
            dailyOffer = null;
        }
    }

    /// <summary>
    /// Runs only in the editor outside play mode.
    /// </summary>
    void OnValidate()
    {
        if (!Application.isPlaying)
        {
            foreach (var bg in cardBackgrounds)
            {
                bg.Name = bg.color.ToString();
            }
        }
    }
}
