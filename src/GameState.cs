/// <summary>
/// Phases of the game, from the map through play to a win or game over.
/// </summary>
public enum GameState
{
	Map,
	PrepareGame,
	Playing,
	PreWin,
	Win,
	PreFailed,
	GameOver
}
