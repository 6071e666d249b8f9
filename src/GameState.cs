/// <summary>
/// The game's state machine. Ready and beforeGame are other names of MainMenu, kept for the
/// screens that read the menu state by those names.
/// </summary>
public enum GameState
{
	MainMenu,
	Gameplay,
	GameOver,
	GameOverCoinsCollected,
	Ready = MainMenu,
	beforeGame = MainMenu
}
