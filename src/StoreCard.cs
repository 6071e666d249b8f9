/*
 * Drives one store offer card. Each frame it fades the card's boat mesh materials with the store
 * menu's canvas alpha. GetPriceText picks the button label by ButtonType, and SetRectHolder moves
 * one RectTransform into another's slot. For a timed offer, LateUpdate enables the free buttons
 * once enough hours have passed. Otherwise it shows the timer and starts TimerCoroutine once; the
 * coroutine counts down and then calls Refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StoreCard : MonoBehaviour {

    public enum Design
    {
        Small,
        Medium,
        Wide
    }

	public enum ButtonType
	{
		Normal,
		Free,
		WatchAd,
        BuyWithGems
	}

	internal OfferData data;

	public CardColorType colorType;
	public int level;
	public bool isPopular;

	public RectTransform rect;


    [Header("Design")]
    public Design design;
    public RectTransform underButtonRect;
    public RectTransform insideButtonRect;
    public RectTransform rewardRect;
    public HorizontalLayoutGroup rewardHorLayoutGroup;

	[Header("Buy Button")]
	public ButtonType buttonType;
	public RectTransform buttonHolder;
	public Button invisibleBuyButton;
	public Button normalBuyButton;
	public Button watchAdButton;
    public Button buyWithGemsButton;
    public Button tryNowButton;
	public Button freeButton;
    public Image gemIconImage;

	[Header("Info")]
	public Text boatNameText;
	public Text gemsRewardText;
    public GameObject gemsRewardHolder;
    public GameObject rewardSeperator;
    public GameObject rewardBoatSeperator;
    public Text coinsRewardText;
    public GameObject coinsRewardHolder;
    public PowerDescription powerDescription;

    public GameObject exclamationCircle;

    public GameObject timerHolder;
	public Text timerText;

	[Header("Graphics")]
	public Transform boatGraphics;
	public Transform boatHolder;
	public RectTransform boatContents;
	public Text gemsPriceText;
	public Text priceText;
	public Image backgroundImage;
    public Image borderImage;
    public GameObject removeAdsGraphics;
    public GameObject[] coinPiles;
    public GameObject[] gemPiles;
    public GameObject gemsAndCoinsPile;
    public GameObject popularGraphics;
    public GameObject bigPopularGraphics;

	/// <summary>
	/// Renderers whose materials follow the store menu's alpha through the "_Visibility" property
	/// each frame.
	/// </summary>
	List<MeshRenderer> rends = new List<MeshRenderer>();

	Transform spawnedBoat = null;

	public static Transform currentOffer = null;

	// Update is called once per frame
	void Update () {
		// The 3D boat does not belong to the UI canvas, so its materials receive the canvas group
		// alpha to fade in step with the menu.
		float alpha = The.guiControl.storeMenu.canvasGroup.alpha;

		foreach (MeshRenderer rend in rends)
		{
			foreach (Material mat in rend.materials)
			{
				mat.SetFloat("_Visibility", alpha);
			}
		}
	}

	string GetPriceText()
	{
		// Normal shows the store price; Free shows "FREE"; WatchAd shows no text; BuyWithGems
		// shows the skin's price. Any other value yields an empty string.
		switch (buttonType)
		{
			case ButtonType.Normal:
                string price = null;                
				price = The.purchaser.GetPrice (data.purchaseIdAndroid);
                
                
                // An empty or missing store price shows "BUY" instead.
                if(price == null || price.Trim() == string.Empty)
                {
                    price = "BUY";
                }
                return price;
			case ButtonType.Free:
				return "FREE";
			case ButtonType.WatchAd:
				return string.Empty;
            case ButtonType.BuyWithGems:
                if(data.skin != null)
                {
                    return data.skin.price.ToString();
                }
                // A gem card with no skin attached shows "???".
                return "???";
		}

		return string.Empty;
	}

	void SetRectHolder(RectTransform sourceRect, RectTransform targetRect)
	{
		// Reparents first, then copies anchors, offsets and anchored position, so the source fills
		// the target's place under the same parent.
		sourceRect.SetParent(targetRect.parent);
		sourceRect.anchorMax = targetRect.anchorMax;
		sourceRect.anchorMin = targetRect.anchorMin;
		sourceRect.offsetMax = targetRect.offsetMax;
		sourceRect.offsetMin = targetRect.offsetMin;
		sourceRect.anchoredPosition3D = targetRect.anchoredPosition3D;
	}

	IEnumerator TimerCoroutine()
	{
		// "lastGemsTime" holds a file time as a string and defaults to "0". The reward moment is
		// that time plus the offer's wait hours.
		long timeSinceLastSession = long.Parse(PlayerPrefs.GetString ("lastGemsTime","0"));
		System.DateTime rewardTime = new System.DateTime(timeSinceLastSession);
		rewardTime = System.DateTime.FromFileTime(timeSinceLastSession);
		rewardTime = rewardTime.AddHours (data.offerWaitTimeHours);

		while (true)
		{
			if (System.DateTime.Now.CompareTo(rewardTime) < 0)
			{            
				// Formats the remaining time as HH:MM:SS from the Hours, Minutes and Seconds parts
				// of the difference.
				timerText.text = rewardTime.Subtract(System.DateTime.Now).Hours.ToString("00") + ":" + rewardTime.Subtract(System.DateTime.Now).Minutes.ToString("00") + ":" + rewardTime.Subtract(System.DateTime.Now).Seconds.ToString("00");
			}
			else
			{
				break;
			}

			// The countdown uses real time, so a changed time scale does not slow it.
			yield return new WaitForSecondsRealtime(1);
		}

		// When the wait ends, the stored time is reset to "0" before the card refreshes.
		PlayerPrefs.SetString ("lastGemsTime", "0");
		Refresh ();
	}

	Coroutine timerCoroutine = null;
	void LateUpdate()
	{
		if (data.timedOffer)
		{
			// Once the store's elapsed wait exceeds this offer's hours, the free and invisible
			// buttons are enabled and the timer is hidden.
			if (The.guiControl.storeMenu.TimedGemsWaitTimeHours() > data.offerWaitTimeHours)
            {
                timerHolder.SetActive(false);

				freeButton.interactable = true;
				invisibleBuyButton.interactable = true;
            }
            else
            {                
				timerHolder.SetActive(true);
                
                freeButton.interactable = false;
				invisibleBuyButton.interactable = false;

				// The null check starts the countdown only once, instead of on every frame.
				if (timerCoroutine == null)
				{
					timerCoroutine = StartCoroutine(TimerCoroutine());
				}
            }
        }
	}
}
