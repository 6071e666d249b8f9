/// <summary>
/// Records how a run ended; a revive resets it to None, and WinRace or LoseRace count as finishing.
/// </summary>
public enum GameOverType
{
	None,
	Crash,
	LoseRace,
	WinRace,
	Failed,
	NoEnergy,
	CompleteLevel,
	CompleteLevelFirstTime
}
