/*
 * Zeroes the coin balance through an OnBalance broadcast and both scores.
 */
using UnityEngine;

public class ConfigLoader : MonoBehaviour
{
	public void ResetCoins()
	{
		Messenger.Broadcast("OnBalance", 0, false);
	}

	public void ResetScore()
	{
		PlayerInfo.Instance.SetScores(0,0);
	}
}
