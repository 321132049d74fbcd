// Stand-in for the Google Play Games social platform (GoogleSocial): signs the local user in at once,
// keeps the scores reported to each leaderboard, and ShowLeaderboardUI prints that board.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GoogleSocial : ISocialPlatform
{
	public class LocalUser : ILocalUser
	{
		public bool authenticated;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}

	readonly LocalUser user = new LocalUser();

	/// <summary>Scores reported so far, per leaderboard id, in the order reported (tests read it).</summary>
	public readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

	public ILocalUser localUser { get { return user; } }

	public void ReportScore(long score, string board, Action<bool> callback)
	{
		List<long> list;
		if (!scores.TryGetValue(board, out list))
			scores[board] = list = new List<long>();
		list.Add(score);
		if (callback != null)
			callback(true);
	}

	public void ShowLeaderboardUI(string board, TimeScope timeScope)
	{
		List<long> list;
		List<long> sorted = scores.TryGetValue(board, out list) ? new List<long>(list) : new List<long>();
		sorted.Sort((a, b) => b.CompareTo(a));
		Debug.Log("Leaderboard " + board + " (" + timeScope + "): " + string.Join(", ", sorted));
	}
}
