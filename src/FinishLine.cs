/*
 * Finish line that publishes itself as The.finishline and gives the track its z in Start. It ends
 * the race once the player passes it during gameplay.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour
{
	public GameObject passEffects;

	public bool passed;

	private void Awake()
	{
		The.finishline = this;
	}

	private void Start()
	{
		The.generateTrack.finishPosition = base.transform.position.z;
	}

	private void LateUpdate()
	{
		if (!this.passed && The.gameLogic.gameState == GameState.Gameplay && The.playerControl.transform.position.z > base.transform.position.z)
		{
			this.Pass();
		}
	}

	private void Pass()
	{
		if (this.passed)
		{
			return;
		}
		this.passed = true;
		// Only race position 1 counts as a win.
		if (The.playerControl.racePosition == 1)
		{
			The.guiControl.GameOver(GameOverType.WinRace, 1.25f);
		}
		else
		{
			The.guiControl.GameOver(GameOverType.LoseRace, 1.25f);
		}
	}
}
