// Stand-in for the Unity engine: the social platform interfaces (UnityEngine.SocialPlatforms).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI(string board, TimeScope timeScope);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// Null until set, whereas Unity creates a default platform on first use.
		/// </summary>
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
	}
}
