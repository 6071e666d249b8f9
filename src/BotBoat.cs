using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A racing opponent. It takes a racer skin of the current level that no recent bot used (the boss
/// takes the level's boss skin) and, once moving, races on its own in its lane at full throttle, moving over for what lies ahead.
/// </summary>
public class BotBoat : Pawn
{
	public static Queue<int> usedSkins = new Queue<int>(4);
	public static int difficultyLevel = 0;

	public bool isBoss;

	private float lane;

	public override void Start()
	{
		base.Start();
		levelData level = The.generateTrack.currentlevel;
		if (isBoss && level.bossRacer)
		{
			The.boss = this;
			SetSkin(level.bossRacer);
			fastSpeed *= 1.1f;
		}
		else if (level.regularRacers.Length > 0)
		{
			SetSkin(level.regularRacers[PickSkin(level.regularRacers.Length)]);
		}
		fastSpeed *= 1f + difficultyLevel * 0.1f;
		lane = transform.position.x;
		if (The.gameLogic.gameState == GameState.Gameplay)
		{
			StartMoving();
		}
	}

	/// <summary>
	/// A random skin index that none of the last four bots used, when there is one.
	/// </summary>
	private static int PickSkin(int count)
	{
		List<int> fresh = new List<int>();
		for (int i = 0; i < count; i++)
		{
			if (!usedSkins.Contains(i))
			{
				fresh.Add(i);
			}
		}
		int pick = fresh.Count > 0 ? fresh[Random.Range(0, fresh.Count)] : Random.Range(0, count);
		usedSkins.Enqueue(pick);
		while (usedSkins.Count > 4)
		{
			usedSkins.Dequeue();
		}
		return pick;
	}

	public override void FixedUpdate()
	{
		accelerating = moving;
		// A solid ahead moves the lane past it, on the side nearer the middle.
		RaycastHit hit;
		if (Physics.Raycast(transform.position + Vector3.up, Vector3.forward, out hit, 30f, The.gameLogic.solidLayers))
		{
			Bounds obstacle = hit.collider.bounds;
			lane = obstacle.center.x > 0f ? obstacle.min.x - 2f : obstacle.max.x + 2f;
		}
		direction = Mathf.Clamp((lane - transform.position.x) * 5f, -20f, 20f);
		base.FixedUpdate();
	}
}
