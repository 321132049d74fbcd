/// <summary>
/// Names the five tutorial popups the game can show.
/// </summary>
public enum TutorialPopups {
	LearnToPlay,
	HeapItem,
	ToxicItem,
	BinFull,
	SlideGrab
}
