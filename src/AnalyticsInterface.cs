using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What an analytics service takes from the game: design events and business (purchase) events.
/// </summary>
public abstract class AnalyticsInterface : MonoBehaviour {
	public abstract void LogEvent(string eventName, Dictionary<string, string> parameters);
	public abstract void GA_BusinessEvent(string eventName, string currency, int amount);
}
