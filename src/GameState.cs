/// <summary>
/// Names the game's three states: playing, paused and over.
/// </summary>
public enum GameState {
	Play,
	Pause,
	GameOver
}
