using UnityEngine;

/// <summary>
/// The run's flow: start, game over, rewards and reset.
/// </summary>
public partial class GuiControl
{
	public void StartGame()
	{
	}

	public void GameOver(GameOverType type, float delay = 0f)
	{
	}

	public void ShowGameOver(GameOverType type, bool animate)
	{
	}

	public void ResetGame()
	{
	}

	/// <summary>
	/// Redraws the currencies, the level, the upgrade buttons on screen and the best distance mark.
	/// </summary>
	public void Refresh()
	{
		RefreshCurrency();
		RefreshLevel();
		foreach (UpgradeButton upgrade in FindObjectsOfType<UpgradeButton>())
		{
			upgrade.Refresh();
		}
		RefreshBestDistance();
	}

	public void FacebookButton()
	{
	}

	public void InstagramButton()
	{
	}
}
