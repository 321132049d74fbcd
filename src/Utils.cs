/// <summary>
/// Pack keeps a value out of plain sight in memory by rotating its bits; Unpack rotates them back,
/// so Unpack(Pack(x)) == x, and 0 stays 0.
/// </summary>
public static class Utils {
	public static int Pack(int value) {
		uint v = (uint)value;
		return (int)((v << 13) | (v >> 19));
	}

	public static int Unpack(int value) {
		uint v = (uint)value;
		return (int)((v >> 13) | (v << 19));
	}
}
