/*
 * Exercises the game's service and UI helpers outside a full round. These cover localization, the
 * checkbox and toggle group, the interstitial ad rules, analytics events, and social sign-in,
 * sharing and leaderboards. They also cover the config loader's resets, and view announcements,
 * effects and the combo reset on GameOver. Settings and the language read when each test object is
 * made are written back in Dispose, after the undo list has removed every Messenger listener that
 * Hear added. Receiver picks up messages by method name, and Output captures console writes, where
 * the Debug stub logs, so printed service calls can be checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
	/// <summary>
	/// These are the ad settings the tests change; they are captured here and written back in
	/// Dispose.
	/// </summary>
	readonly int delay = GameSettings.Instance.chartBoostDelayAtStart, interval = GameSettings.Instance.chartboostAdTimeInterval;
	readonly string language = Localization.language;
	readonly List<Action> undo = new List<Action>();

	public override void Dispose()
	{
		// Runs the removals that Hear queued, so no listener outlives its test.
		undo.ForEach(u => u());
		GameSettings.Instance.chartBoostDelayAtStart = delay;
		GameSettings.Instance.chartboostAdTimeInterval = interval;
		Application.systemLanguage = SystemLanguage.English;
		SocialManager.AuthenticationCallback = null;
		base.Dispose();
		Localization.language = language;
	}

	/// <summary>
	/// Its private methods are reached only by message name: SM_OnActivate records the checkbox's
	/// state as on or off, and OnViewEnter records enter.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public readonly List<string> got = new List<string>();
		void SM_OnActivate(bool on) { got.Add(on ? "on" : "off"); }
		void OnViewEnter() { got.Add("enter"); }
	}

	List<T> Hear<T>(string message)
	{
		var heard = new List<T>();
		// The delegate is kept in one variable so RemoveListener later gets the same instance
		// AddListener registered.
		Callback<T> c = heard.Add;
		Messenger.AddListener(message, c);
		undo.Add(() => Messenger.RemoveListener(message, c));
		return heard;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static string Output(Action run)
	{
		var was = Console.Out;
		var text = new StringWriter();
		Console.SetOut(text);
		// Console.Out is put back in finally, so a throwing run does not leave later output
		// captured; the Debug stub writes to the console, so logged lines show up here too.
		try { run(); } finally { Console.SetOut(was); }
		return text.ToString();
	}

	static int Shown { get { return Chartboost.interstitialsShown; } }

	/// <summary>
	/// The manager's localization list, as the scene's managers hold it.
	/// </summary>
	static SetLocalization Languages()
	{
		var go = new GameObject("Localization");
		// The object stays inactive while the list is filled from the English and Russian text
		// resources; by the time activation returns, the language is chosen, as the tests read
		// Localization right after.
		go.SetActive(false);
		var localization = go.AddComponent<SetLocalization>();
		foreach (var file in new[] { "English", "Russian" })
			localization.localizationList.Add(new SetLocalization.ListLocalizationFiles { localizationFile = Resources.Load<TextAsset>(file) });
		go.SetActive(true);
		return localization;
	}

	[Fact]
	public void LocalizationPicksTheDeviceLanguageAndMovesToTheNext()
	{
		Application.systemLanguage = SystemLanguage.Russian;
		Languages();
		Assert.Equal("Еда", Localization.Get("FOOD"));
		// Clearing the prefs drops the saved language, so the English device starts in English.
		// Each ChoseNextLanguage then moves to the next file, wrapping back to English, saves it
		// as CurrentLanguage and broadcasts its name.
		PlayerPrefs.DeleteAll();
		Application.systemLanguage = SystemLanguage.English;
		var localization = Languages();
		var heard = Hear<string>("OnLanguageChanged");
		localization.ChoseNextLanguage();
		Assert.Equal("Еда", Localization.Get("FOOD"));
		Assert.Equal("Russian", PlayerPrefsExt.GetString("CurrentLanguage"));
		localization.ChoseNextLanguage();
		Assert.Equal("Food", Localization.Get("FOOD"));
		Assert.Equal(new[] { "Russian", "English" }, heard);
	}

	/// <summary>
	/// A device language without a file gets the first file; a saved language wins over the device's.
	/// </summary>
	[Fact]
	public void UnmatchedDeviceGetsTheFirstFileAndSavedLanguageWins()
	{
		Application.systemLanguage = SystemLanguage.German;
		Languages();
		Assert.Equal("English", Localization.language);
		PlayerPrefsExt.SetString("CurrentLanguage", "Russian");
		Application.systemLanguage = SystemLanguage.English;
		Languages();
		Assert.Equal("Russian", Localization.language);
	}

	[Fact]
	public void CheckboxTellsEachChangeAndToggleGroupSetsItsToggles()
	{
		var box = new GameObject("Music");
		// Sprites and the event receiver are set while the box is inactive, and only then is it
		// activated.
		box.SetActive(false);
		var check = box.AddComponent<ToggleCheckbox>();
		check.checkSprite = Child<UISprite>(box, "Check");
		check.uncheckSprite = Child<UISprite>(box, "Uncheck");
		var receiver = new GameObject("Settings").AddComponent<Receiver>();
		check.eventReceiver = receiver.gameObject;
		box.SetActive(true);
		Host.Frame(Program.Frame);
		// Each OnClick flips the box: the receiver hears on, then off, and setting isChecked true
		// adds a third on; the box last changed is ToggleCheckbox.current.
		box.SendMessage("OnClick");
		Wait(0.3f);
		Assert.Equal(new[] { 0f, 1f }, new[] { check.checkSprite.alpha, check.uncheckSprite.alpha });
		box.SendMessage("OnClick");
		check.isChecked = true;
		Assert.Equal(new[] { "on", "off", "on" }, receiver.got);
		Assert.Same(check, ToggleCheckbox.current);

		var group = new GameObject("Tabs").AddComponent<ToggleDeActivate>();
		var tabs = new[] { "Shop", "Upgrades", "Settings" }.Select(n => Child<UIToggle>(group.gameObject, n)).ToArray();
		Host.Frame(Program.Frame);
		// OnDeActivateAllToggle leaves every tab's value true; ActivateToggle then makes the named
		// tab false and the rest true, with or without its second argument.
		group.OnDeActivateAllToggle();
		Assert.All(tabs, t => Assert.True(t.value));
		group.ActivateToggle("Upgrades", true);
		Assert.Equal(new[] { true, false, true }, tabs.Select(t => t.value));
		tabs[0].value = false;
		group.ActivateToggle("Shop");
		Assert.Equal(new[] { false, true, true }, tabs.Select(t => t.value));
	}

	static void AdsAllowed()
	{
		// Zero start delay and interval, and a launch count already at 1, since the first launch
		// gets no interstitial in the test below.
		GameSettings.Instance.chartBoostDelayAtStart = GameSettings.Instance.chartboostAdTimeInterval = 0;
		PlayerPrefsExt.SetInt("SessionLaunches", 1);
	}

	[Fact]
	public void TriggerAsksForInterstitialsOnStartEnableAndViewEnter()
	{
		AdsAllowed();
		Play();
		// One interstitial comes when the round starts, another when the trigger is re-enabled,
		// and a third on OnViewEnter.
		Assert.Equal(1, Shown);
		var trigger = GameScene.Root.GetComponentInChildren<TriggerChartboost>();
		trigger.enabled = false;
		trigger.enabled = true;
		Assert.Equal(2, Shown);
		trigger.SendMessage("OnViewEnter");
		Assert.Equal(3, Shown);
	}

	/// <summary>
	/// No interstitial before the start delay, on the first launch, within the interval after one or with no-ads.
	/// </summary>
	[Fact]
	public void InterstitialWaitsForTimeLaunchesAndNoAds()
	{
		Play();
		Assert.Equal(0, Shown);
		// On the first launch none is shown, even with no start delay and settings loaded.
		GameSettings.Instance.chartBoostDelayAtStart = 0;
		Messenger.Broadcast("SettingsLoaded");
		CharboostManager.Instance.ShowInterstitial();
		Assert.Equal(0, Shown);
		NewLaunch();
		Play();
		// The second launch shows one at start, and a second request within the interval shows
		// none.
		Assert.Equal(1, Shown);
		var ads = CharboostManager.Instance;
		ads.ShowInterstitial();
		Assert.Equal(1, Shown);
		Messenger.Broadcast("SettingsLoaded");
		// With payment set to succeed, buying the noads product stops further interstitials even
		// after a settings reload.
		BillingStore.Paid = true;
		ShopManager.Instance.Purchase(ShopManager.Instance.products.Find(p => p.sku == "noads"));
		ads.ShowInterstitial();
		Assert.Equal(1, Shown);
	}

	[Fact]
	public void AnalyticsNamesDesignEventsAndMapsCurrencySigns()
	{
		var ga = new GameObject("Analytics").AddComponent<GameAnalyticsManager>();
		// The score and won pairs become design events named event:level:key, with the level's
		// value in the name and the pair's value as a number, so "true" counts as 1. The mode pair
		// gives none, and the € sign is sent as EUR.
		ga.LogEvent("GameOver", new Dictionary<string, string> { { "score", "12" }, { "mode", "easy" }, { "level", "hard" }, { "won", "true" } });
		ga.GA_BusinessEvent("Coins", "€", 99);
		Assert.Equal(new (string, string, string, float?)[] { ("design", "GameOver:hard:score", null, 12), ("design", "GameOver:hard:won", null, 1),
			("business", "Coins", "EUR", 99) }, GA.events);
	}

	/// <summary>
	/// Business events lacking a name, a currency or an amount aren't sent; other codes pass as they are.
	/// </summary>
	[Fact]
	public void AnalyticsSkipsIncompleteBusinessEvents()
	{
		var ga = new GameObject("Analytics").AddComponent<GameAnalyticsManager>();
		// An empty name, an empty currency or a zero amount drops the event; UAH passes unchanged,
		// and LogEvent with no data gives one design event with no value.
		ga.GA_BusinessEvent("", "$", 1);
		ga.GA_BusinessEvent("Coins", "", 1);
		ga.GA_BusinessEvent("Coins", "$", 0);
		ga.GA_BusinessEvent("Coins", "UAH", 5);
		ga.LogEvent("Start", null);
		Assert.Equal(new (string, string, string, float?)[] { ("business", "Coins", "UAH", 5), ("design", "Start", null, null) }, GA.events);
	}

	[Fact]
	public void SocialSignsInSharesAndReportsToTheBoard()
	{
		var signedIn = new List<bool>();
		SocialManager.AuthenticationCallback = signedIn.Add;
		// Starting a round logs the FacebookAndroid.init call and signs in, calling the callback
		// once with true.
		Assert.Contains("FacebookAndroid.init", Output(() => Play()));
		Assert.Equal(new[] { true }, signedIn);
		var social = GameScene.Root.GetComponentInChildren<SocialManager>();
		Assert.Contains("share: Best 40 http://x", Output(() => social.ShowShareDialog("Best 40", "http://x")));
		// Reporting 40 stores it on the best_score board, and showing the board prints it for
		// AllTime.
		LeaderBoardsManager.Instance.OnAddScoreToLeaderBoard(40);
		Assert.Equal(new long[] { 40 }, ((GoogleSocial)Social.Active).scores["best_score"]);
		Assert.Contains("best_score (AllTime): 40", Output(LeaderBoardsManager.Instance.OnShowLeaderBoard));
	}

	[Fact]
	public void ConfigLoaderZeroesCoinsAndScores()
	{
		var player = PlayerInfo.Instance;
		player.Balance = 70;
		// Nonzero values come first, so the zeros after ResetCoins and ResetScore show the resets.
		player.SetScores(30, 90);
		var loader = new GameObject("Config").AddComponent<ConfigLoader>();
		loader.ResetCoins();
		loader.ResetScore();
		Assert.Equal(new[] { 0, 0, 0 }, new[] { player.Balance, player.Score, player.BestScore });
	}

	[Fact]
	public void ViewsAnnounceThemselvesCombosHideAndEffectsGo()
	{
		var titles = Hear<ViewStuff>("ShowTittle");
		var view = new GameObject("AchievementsView");
		view.SetActive(false);
		view.AddComponent<AchievementsView>();
		var receiver = view.AddComponent<Receiver>();
		var stuff = view.AddComponent<ViewStuff>();
		// Activating the view sends OnViewEnter to its Receiver; by the time the language is set,
		// ShowTittle has carried the ViewStuff twice.
		view.SetActive(true);
		Assert.Equal(new[] { "enter" }, receiver.got);
		Localization.language = "English";
		Assert.Equal(new[] { stuff, stuff }, titles);

		Play();
		// The heap effect added under Root is still alive after 0.3 s and gone after 0.6 s.
		var effect = NGUITools.AddChild(GameScene.Root, GameScene.Controller.FX_heap);
		Wait(0.3f);
		Assert.True(effect);
		Wait(0.3f);
		Assert.False(effect);

		var combo = GameScene.Bins[0].comboStaff;
		// A nonzero position comes first, so the zero after GameOver shows the combo name being
		// reset along with the combo being hidden.
		combo.comboName.transform.localPosition = Vector3.one;
		GameController.Instance.GameOver(true, 0);
		Assert.False(combo.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, combo.comboName.transform.localPosition);
	}
}
