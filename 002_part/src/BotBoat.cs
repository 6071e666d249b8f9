using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A racing opponent.
/// </summary>
public class BotBoat : Pawn
{
	public static Queue<int> usedSkins = new Queue<int>(4);
	public static int difficultyLevel = 0;

	public bool isBoss;
}
