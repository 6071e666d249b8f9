/*
 * Purchase popup for one ship skin. Open shows the store price. CompletePurchase plays the buy
 * effect, then either resets the game after game over or closes the popup. ClosePopup shrinks the
 * graphics before returning to the screen that fits the current state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DuckyPopup : MenuScreen
{
	public UIShipSkin shipSkin;

	public Text buyButtonText;

	public GameObject buyEffect;

	public GameObject graphicsHolder;

	public GameObject gemIcon;

	public ShipSkin duckySkin;

	private Vector3 startingScale;

	public GameObject gradient;

	public override void Awake()
	{
		this.startingScale = this.graphicsHolder.transform.localScale;
		base.Awake();
	}

	public override void Open()
	{
		base.Open();
		SetPriceString();
	}

	private void SetPriceString()
	{
		string price = The.purchaser.GetPrice(this.shipSkin.skin.androidPurchaseString);
		// A null or whitespace-only price falls back to "BUY".
		if (price == null || price.Trim() == string.Empty)
		{
			price = "BUY";
		}
		this.buyButtonText.text = price;
	}

	public void CompletePurchase()
	{
		this.buyEffect.SetActive(true);
		// After game over the run's score is cleared before the reset.
		if (The.gameLogic.gameState == GameState.GameOver)
		{
			LeanTween.delayedCall(1f, delegate
			{
				// The game-over screen has already added the run's score to the total, so it is
				// only cleared here.
				Var.score = 0.0;
				LeanTween.scale(this.graphicsHolder, Vector3.zero, 0.15f).setEaseOutQuad();
				// The reset waits for the 0.15 s shrink to finish.
				LeanTween.delayedCall(0.15f, delegate
				{
					The.guiControl.ResetGame();
				});
			});
		}
		else
		{
			LeanTween.delayedCall(2f, delegate
			{
				this.ClosePopup();
			});
		}
	}

	public void ClosePopup()
	{
		// Clears the skin's try-ship flag whenever the popup is dismissed.
		this.shipSkin.skin.tryShip = false;
		LeanTween.scale(this.graphicsHolder, Vector3.zero, 0.15f).setEaseOutQuad();
		LeanTween.delayedCall(0.15f, delegate
		{
			this.Close(true);
			// The game state is read after the 0.15 s delay, so a state change during the shrink
			// decides which screen comes back.
			if (The.gameLogic.gameState == GameState.GameOver)
			{
				The.guiControl.gameOverMenu.anim.SetTrigger("Open");
			}
			else if (The.gameLogic.gameState == GameState.MainMenu)
			{
				MenuScreen.Open(The.guiControl.mainScreen, true);
			}
		});
	}
}
