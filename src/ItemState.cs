/// <summary>
/// State of a trash item or a bin. Idle, the default, is an item riding its slot or a bin at rest;
/// only an Idle item or bin can be dragged.
/// </summary>
public enum ItemState {
	Idle,
	Drag,
	DragHeap,
	Slide,
	SlideHeap,
	Parking,
	CleanerEffect,
	Cleaning,
	InCache,
	InHeap,
	LearPlayTutorial
}
