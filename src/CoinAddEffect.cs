/*
 * Keeps its world-to-canvas follower aimed at the player's position on every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAddEffect : GameEffect
{
	public Animator anim;

	public WorldToCanvasRect worldToCanvasRect;

	public Text text;

	public void FixedUpdate()
	{
		this.worldToCanvasRect.vectorTarget = The.playerControl.transform.position;
	}
}
