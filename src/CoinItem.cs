/*
 * Coin pickup that is listed in GameLogic.generatedCoins for its lifetime. It pays out through
 * Collect, either on direct pickup or after DistanceCollect pulls it to the player.
 */
using System.Collections;
using UnityEngine;

public class CoinItem : Item
{
	private int amount = 1;

	private bool collected;

	private Coroutine distanceCollectingCoroutine;

	private void Start()
	{
		The.gameLogic.generatedCoins.Add(this);
	}

	public override void Collect()
	{
		this.collected = true;
		Vibration.Impact(1, false);
		if (Var.earningLevel == 1)
		{
			this.amount = 1;
		}
		The.playerControl.AddCoins(this.amount);
		Audio.PlayClip(The.sound.coinCollect, 1f);
		// Stops any pull still running, so a coin picked up directly is not collected a second
		// time when the pull ends.
		if (this.distanceCollectingCoroutine != null)
		{
			base.StopCoroutine(this.distanceCollectingCoroutine);
		}
		base.Collect();
	}

	public void DistanceCollect()
	{
		if (this.distanceCollecting)
		{
			return;
		}
		this.distanceCollecting = true;
		if (this.distanceCollectingCoroutine != null)
		{
			base.StopCoroutine(this.distanceCollectingCoroutine);
		}
		this.distanceCollectingCoroutine = base.StartCoroutine(this.DistanceCollecting());
	}

	/// <summary>
	/// Advances t by five per second, so the pull lasts about 0.2 s. The end point is re-read each
	/// frame, so the coin follows a moving player.
	/// </summary>
	private IEnumerator DistanceCollecting()
	{
		float t = 0f;
		Vector3 origPos = base.transform.position;
		while (t < 1f)
		{
			t += Time.deltaTime * 5f;
			base.transform.position = Vector3.Lerp(origPos, The.playerControl.transform.position, t);
			yield return null;
		}
		this.Collect();
	}

	private void OnDestroy()
	{
		The.gameLogic.generatedCoins.Remove(this);
		// A coin destroyed uncollected while still active in the scene clears the all-coins flag.
		if (!this.collected && base.gameObject.activeInHierarchy)
		{
			The.gameLogic.allCoinsCollected = false;
			UnityEngine.Debug.Log("Coin not collected! Pos: " + base.transform.position);
		}
	}
}
