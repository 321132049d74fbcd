/// <summary>
/// Statistics of the last finished round, as GameController sets them at game over.
/// </summary>
public static class ParametrProcessor {
	public static double GameDurationSec;
	public static int UserScore;
	public static int UserCoinsPerSession;
	public static int ItemsCatch;
	public static int BinSentToReload;
	public static int ItemsMissed;
	public static int ItemsToFullBin;
	public static int BatteryTaps;
	public static bool GameEndWithBattery;
	public static int HeapTaps;
}
