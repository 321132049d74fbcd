// Stand-in for the GameAnalytics plugin (GA): nothing is sent; each event is kept in GA.events and logged.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	/// <summary>Events sent so far: kind "design" or "business", value null for a design event without one,
	/// the amount for a business event (tests read and clear it).</summary>
	public static readonly List<(string kind, string name, string currency, float? value)> events = new List<(string, string, string, float?)>();

	public static string gameKey, secretKey;

	static void Keep(string kind, string name, string currency, float? value)
	{
		events.Add((kind, name, currency, value));
		Debug.Log("GA " + kind + " " + name + " " + currency + " " + value);
	}

	public static class SettingsGA
	{
		public static void SetKeys(string gameKey, string secretKey)
		{
			GA.gameKey = gameKey;
			GA.secretKey = secretKey;
		}
	}

	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName) { Keep("design", eventName, null, null); }
			public static void NewEvent(string eventName, float eventValue) { Keep("design", eventName, null, eventValue); }
		}

		public static class Business
		{
			public static void NewEvent(string eventName, string currency, int amount) { Keep("business", eventName, currency, amount); }
		}
	}
}
