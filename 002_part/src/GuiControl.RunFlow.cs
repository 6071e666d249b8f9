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

	public void Refresh()
	{
	}

	public void FacebookButton()
	{
	}

	public void InstagramButton()
	{
	}
}
