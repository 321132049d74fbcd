using UnityEngine;
using System.Collections.Generic;
using System;

public class GameAnalyticsManager : AnalyticsInterface
{	
	public string gameAndroidKey;
	public string secretAndroidKey;
	public string gameIsoKey;
	public string secretIosKey;

	Dictionary<string, string> currencySign = new Dictionary<string, string>();

	public void Start()
	{
#if UNITY_IOS
		GA.SettingsGA.SetKeys( gameIsoKey, secretIosKey );
#else
		GA.SettingsGA.SetKeys( gameAndroidKey, secretAndroidKey );
#endif
	}
	
	/// <summary>
	/// With parameters, the last value that is neither a number nor a bool becomes a segment of
	/// each event name. Every parameter holding a number or a bool is sent as its own design
	/// event. Example: {"score":"12","mode":"easy"} sends an event ending ":easy:score" with value
	/// 12.
	/// </summary>
	public override void LogEvent(string eventName,Dictionary<string, string> parameters)
	{
		if (parameters != null)
		{
			float number = 0;
			bool isFloatParsed = false;
			string sortValue = string.Empty;
			bool boolValue = false;
			
			foreach(KeyValuePair<string, string> parameter in parameters)
			{
				isFloatParsed = float.TryParse(parameter.Value, out number);
				if (!isFloatParsed)
				{
					isFloatParsed = bool.TryParse(parameter.Value, out boolValue);
					if (!isFloatParsed)
					{
						sortValue = parameter.Value;
					}
				}
			}
			
			foreach (KeyValuePair<string, string> parameter in parameters)
			{
				if (float.TryParse(parameter.Value, out number) || bool.TryParse(parameter.Value, out boolValue))
				{
					string value = parameter.Value;
					if (bool.TryParse(parameter.Value, out boolValue))
					{
						// Design events take a number, so true and false are sent as 1 and 0.
						value = boolValue ? "1" : "0";
					}
					GA.API.Design.NewEvent( eventName + ":" + ( !string.IsNullOrEmpty(sortValue) ? sortValue + ":" : string.Empty ) + parameter.Key, Convert.ToSingle(value));
				}
			}
		}
		else
		{
			GA.API.Design.NewEvent(eventName);
		}
	}

	public override void GA_BusinessEvent(string eventName, string currency, int amount)
	{
		// Events with no name, no currency or a zero amount are not sent.
		if(!string.IsNullOrEmpty(eventName) &&
		   !string.IsNullOrEmpty(currency) &&
		   amount != 0)
		{
			if(GameSettings.Instance.debugMode)
				Debug.Log("Submit Business event:\n eventName:" + eventName + " currency:" + currency + " amount:" + amount);
			GA.API.Business.NewEvent(eventName, ChecCurrency(currency), amount);
		}
	}

	/// <summary>
	/// Maps the four listed symbols to codes and passes any other string unchanged. For example,
	/// "€" becomes "EUR" and "USD" stays "USD".
	/// </summary>
	string ChecCurrency(string currency)
	{
		if(currencySign.Count == 0)
		{
			InicialiceCurrency();
		}

		if(currencySign.ContainsKey(currency))
		{
			return currencySign[currency];
		}
		return currency;
	}

	void InicialiceCurrency()
	{
		currencySign.Add("$","USD");
		currencySign.Add("¥", "JPY");
		currencySign.Add("€", "EUR");
		currencySign.Add("£", "GBP");
	}
}
