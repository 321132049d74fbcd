/// <summary>
/// Kinds of trash; a bin takes one of them. Toxic and Heap are the special items tapped in a column.
/// </summary>
public enum TrashType {
	Food,
	Glass,
	Paper,
	Plastic,
	Metal,
	Toxic,
	Heap
}
