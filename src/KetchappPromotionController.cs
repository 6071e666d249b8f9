/*
 * Handles promotion SDK callbacks. A consent result is stored and saved, passed to Heyzap, and ads
 * are started the first time only. When a promotion closes or fails to load, the game is frozen
 * behind a fade until the promotion-closed callback restores time.
 */
using Heyzap;
using UnityEngine;

public class KetchappPromotionController : Ketchapp.KetchappCallbackBehaviour
{
	public override void OnGDPRResult(Ketchapp.KetchappPromo.OnGDPRResultArgs args)
	{
		Debug.Log("KetchappPromotionController > OnGDPRResult: " + args.HasBeenAccepted);
		Var.telbetorGdprOptIn = args.HasBeenAccepted;
		Var.SaveData();
		// The adsInit flag keeps ads from starting twice; consent is given to Heyzap before
		// StartAds.
		if (!Var.adsInit) {
			Debug.Log("KetchappPromotionController > OnGDPRResult: adsinit");
			HeyzapAds.SetGdprConsent(Var.telbetorGdprOptIn);
			Ads.StartAds();
			Var.adsInit = true;
		}
	}

	public override void OnPromotionLoadResult(Ketchapp.KetchappPromo.OnPromotionResultArgs args)
	{
		if (args.PromotionResult == Ketchapp.KetchappPromo.OnPromotionResultArgs.PromotionResultEnum.Closed
			|| args.PromotionResult == Ketchapp.KetchappPromo.OnPromotionResultArgs.PromotionResultEnum.LoadFail) {
			// A time scale of 0 freezes scaled gameplay until OnPromotionClosed sets it back to 1.
			Time.timeScale = 0;
			The.guiControl.ketchappFade.SetActive(true);
		}
	}

	public override void OnPromotionClosed()
	{
		Time.timeScale = 1;
		The.guiControl.ketchappFade.SetActive(false);
	}
}
