/*
 * Shop tests build NGUI widgets by hand under GameScene.Root and read back their labels, the coin
 * balance and the managers' state. Ownership is seeded by writing purchase flags with
 * PlayerPrefsExt and then re-creating the managers, so they reload those flags.
 * BillingStore.Requests records every real-money request the shop sends, and tests compare that
 * list to what they expect. The last test round-trips the setting, bin, trash-item and product
 * configs through Hashtables.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	public ShopTests()
	{
		// xUnit builds a new instance for each test, so clearing here leaves only that test's own
		// requests in the list.
		BillingStore.Requests.Clear();
	}

	static Product P(string sku)
	{
		return ShopManager.Instance.products.Find(p => p.sku == sku);
	}

	/// <summary>
	/// Keeps the shop's list order, which UpgradeItem reads as tier order; "bin_food" matches
	/// bin_food_0 upward.
	/// </summary>
	static BetterList<Product> Chain(string prefix)
	{
		var chain = new BetterList<Product>();
		foreach (var p in ShopManager.Instance.products.FindAll(p => p.sku.StartsWith(prefix)))
			chain.Add(p);
		return chain;
	}

	/// <summary>
	/// Marks the products bought and reloads the managers, as a later launch does.
	/// </summary>
	static void Own(params string[] skus)
	{
		// The managers are rebuilt after the flags are written, because they pick up owned
		// products only when they are created.
		foreach (var sku in skus)
			PlayerPrefsExt.SetInt("Bought_" + sku, 1);
		HeartsManager.Instantiate();
		BinItemsManager.Instantiate();
		TrashItemManager.Instantiate();
	}

	static T Ui<T>(string name, Transform parent, float y = 0) where T : Component
	{
		var go = new GameObject(name);
		// Parenting comes first, so the unit scale and the y offset are relative to the parent.
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(0, y, 0);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A shop screen's button above the columns, drawn over them.
	/// </summary>
	static GameObject Button(string name, float y)
	{
		var w = Ui<UIWidget>(name, GameScene.Root.transform, y);
		w.depth = 200;
		// Depth 200 draws the button over the columns, and the 200-unit collider is what Tap hits;
		// buttons at y 300 and 600 sit 300 apart, so their colliders never overlap.
		w.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(200, 200);
		w.gameObject.AddComponent<UIButton>();
		w.gameObject.AddComponent<UIButtonScale>();
		return w.gameObject;
	}

	static UpgradeItem Upgrade(int tiers)
	{
		var t = Button("UpgradeItem", 300).transform;
		var u = t.gameObject.AddComponent<UpgradeItem>();
		u.icon = Ui<UISprite>("Icon", t);
		u.nameTitle = Ui<UILabel>("Title", t);
		u.description = Ui<UILabel>("Description", t);
		u.descriptionFirst = Ui<UILabel>("Next", t);
		u.price = Ui<UILabel>("Price", t).gameObject;
		u.allBought = Ui<UIWidget>("AllBought", t).gameObject;
		// The tiers count must match the chain length, because each product in the chain gets one
		// bought sprite and one can-buy marker.
		u.boughtList = new UISprite[tiers];
		u.canBuyList = new GameObject[tiers];
		for (int i = 0; i < tiers; i++)
		{
			u.boughtList[i] = Ui<UISprite>("Bought" + i, t);
			u.canBuyList[i] = Ui<UISprite>("CanBuy" + i, t).gameObject;
		}
		return u;
	}

	static UnlockItemPopup Unlock(string sku)
	{
		// Buys the product before the popup opens, so the popup shows the state after the
		// purchase.
		ShopManager.Instance.Purchase(P(sku));
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(GameScene.Root, GameScene.UnlockPopupPrefab));
		var popup = PopupStack.CurrentPopup.GetComponent<UnlockItemPopup>();
		popup.ShowUnlockedItem(P(sku));
		return popup;
	}

	static int Balance { get { return PlayerInfo.Instance.Balance; } }

	[Fact]
	public void OwnedProductsSetBinsLivesAndItems()
	{
		Own("bin_food_1", "bin_food_2", "bin_glass_3", "heart_1", "item_plastic_1");
		Play();
		var bins = GameScene.Bins;
		// 25 is the base food capacity of 10 (see the unknown-sku test) plus the 15 from the two
		// owned food tiers, which crocked shows as +15.
		Assert.Equal("0/25", bins[0].labelCapacity.text);
		Assert.Equal("+15", bins[0].crocked.text);
		Assert.False(bins[1].labelCapacity.gameObject.activeSelf);
		Assert.Equal("8", bins[1].crocked.text);
		Assert.Equal("0/10", bins[2].labelCapacity.text);
		Assert.False(bins[2].crocked.gameObject.activeSelf);
		Assert.Equal("4", Lives);
		// Fifty draws sample the item pool; the owned plastic_1 must turn up and the unowned
		// food_1 must not.
		var skus = Enumerable.Range(0, 50).Select(i => TrashItemManager.Instance.GetConfigTrashItem().sku).ToList();
		Assert.Contains("plastic_1", skus);
		Assert.DoesNotContain("food_1", skus);
	}

	[Fact]
	public void UpgradeItemBuysTheNextTierWithCoinsAndStoreItemNeedsPayment()
	{
		Play();
		Still();
		PlayerInfo.Instance.Balance = 60;
		var chain = Chain("bin_food");
		var u = Upgrade(4).UpdateInfo(chain);
		// Only the first marker is lit: the free tier 0 counts as bought, and the three paid tiers
		// can still be bought.
		Assert.Equal(new[] { true, false, false, false }, u.boughtList.Select(b => b.gameObject.activeSelf));
		Assert.Equal(new[] { false, true, true, true }, u.canBuyList.Select(b => b.activeSelf));
		Assert.Equal("Capacity +5", u.description.text);
		Assert.Equal("50", u.price.GetComponent<UILabel>().text);
		Assert.Equal("Next level", u.descriptionFirst.text);
		Tap(u);
		// The first tap pays the 50 shown, so 60 drops to 10 and the food bin gains 5 capacity.
		Assert.Equal(10, Balance);
		Assert.True(ShopManager.Instance.IsProductBought("bin_food_1", false));
		Assert.Equal(5, BinItemsManager.Instance.GetPlusBinCapacity(TrashType.Food));
		Assert.Equal("150", u.UpdateInfo(chain).price.GetComponent<UILabel>().text);
		Tap(u);
		// The next tier costs 150, so a second tap with 10 coins changes nothing.
		Assert.Equal(10, Balance);

		// Placed at 600, away from the upgrade button, so the tap reaches only the store item.
		var t = Button("StoreItem", 600).transform;
		var store = t.gameObject.AddComponent<StoreItem>();
		store.icon = Ui<UISprite>("Icon", t);
		store.productTile = Ui<UILabel>("Title", t);
		store.price = Ui<UILabel>("Price", t);
		store.bonus = Ui<UISprite>("Bonus", t).gameObject;
		Ui<UILabel>("BonusLabel", store.bonus.transform);
		store.UpdateInfo(P("coins_2"));
		Assert.Equal("2000 Coins", store.productTile.text);
		Assert.Equal("save 25%", store.bonus.GetComponentInChildren<UILabel>().text);
		Tap(store);
		Assert.Equal(new[] { "coins_2" }, BillingStore.Requests);
		// A coin pack only sends a billing request; the balance stays the same until payment comes
		// back.
		Assert.Equal(10, Balance);
		// A product with no description hides the bonus badge.
		store.UpdateInfo(new Product { sku = "coins_0", title = "100 Coins" });
		Assert.False(store.bonus.activeSelf);
	}

	[Fact]
	public void UnknownSkusAddNothingToOwnedBinsOrTheItemPool()
	{
		BinItemsManager.Instance.SetItem("bin_none");
		TrashItemManager.Instance.SetItem("none");
		// 10 is the food bin's base capacity, unchanged by the unknown sku.
		Assert.Equal(10, BinItemsManager.Instance.GetMainBinCapacity(TrashType.Food));
		Assert.NotNull(TrashItemManager.Instance.GetConfigTrashItem());
	}

	[Fact]
	public void CoinsSpentAfterGameOverStaySpentInTheNextRound()
	{
		PlayerInfo.Instance.Balance = 300;
		Play();
		GameController.Instance.GameOver(true, 0);
		Wait(0.5f);
		// Spends 50 of the 300 on the first food tier after the game has ended.
		Tap(Upgrade(4).UpdateInfo(Chain("bin_food")));
		Program.Run("again");
		// The label and the stored balance must both hold 250 after the restart.
		Assert.Equal("250", Coins);
		Assert.Equal(250, Balance);
	}

	/// <summary>
	/// A coin pack stays buyable, an owned or free product isn't sold again, no-ads is remembered.
	/// </summary>
	[Fact]
	public void PurchaseRules()
	{
		// Paid makes billing requests complete at once, so the effects of coin packs show
		// directly.
		BillingStore.Paid = true;
		var shop = ShopManager.Instance;
		shop.Purchase(P("coins_1"));
		shop.Purchase(P("coins_1"));
		// Both coin purchases are requested and both credit coins.
		Assert.Equal(1000, Balance);
		shop.Purchase(P("heart_1"));
		shop.Purchase(P("heart_1"));
		// Only the first heart purchase charges 100; the second is refused because the heart is
		// already owned.
		Assert.Equal(900, Balance);
		Assert.Equal(4, HeartsManager.Instance.GetLives());
		shop.Purchase(P("noads"));
		shop.Purchase(P("noads"));
		shop.Purchase(P("bin_food_0"));
		// The second no-ads purchase and the free bin_food_0 send no request.
		Assert.Equal(new[] { "coins_1", "coins_1", "noads" }, BillingStore.Requests);
		Assert.Equal(1, PlayerPrefsExt.GetInt("NoAdsBouth"));
	}

	/// <summary>
	/// Each kind's description; a finished chain shows the top level and buys nothing.
	/// </summary>
	[Fact]
	public void UpgradeItemDescribesEachKindAndTheTopLevel()
	{
		Play();
		Still();
		Assert.Equal("+1 lives", Upgrade(3).UpdateInfo(Chain("heart")).description.text);
		Assert.Equal("Earn 2 Coins", Upgrade(1).UpdateInfo(Chain("item_food")).description.text);
		Own("item_food_1");
		PlayerInfo.Instance.Balance = 100;
		// With item_food_1 owned, the one-tier chain is finished.
		var top = Upgrade(1).UpdateInfo(Chain("item_food"));
		Assert.False(top.price.activeSelf);
		Assert.True(top.allBought.activeSelf);
		Assert.Equal("Max level reached", top.descriptionFirst.text);
		// Calling the purchase handler on a finished chain leaves the balance at 100.
		top.OnPurchaseProductEvent();
		Assert.Equal(100, Balance);
	}

	[Fact]
	public void UnlockPopupShowsBinHeartAndItem()
	{
		Play();
		Still();
		PlayerInfo.Instance.Balance = 1000;
		var bin = Unlock("bin_food_1");
		Assert.Equal("Bin upgraded", bin.titleDescription.text);
		// A score of 15 is the base 10 plus the tier's 5, matching the "0/15" capacity label.
		Assert.Equal(new[] { "15", "+5", "0/15" }, new[] { bin.scoreItem.text, bin.plusCapacityLabel.text, bin.capacityBin.text });
		Assert.Equal(new Color32(71, 134, 24, 255), (Color32)bin.capacityBackround.color);
		var heart = Unlock("heart_1");
		Assert.Equal("New life unlocked", heart.titleDescription.text);
		Assert.Equal("4", heart.scoreItem.text);
		// A heart earns no coins, so the coin label is hidden.
		Assert.False(heart.coinsItem.gameObject.activeSelf);
		var item = Unlock("item_paper_1");
		Assert.Equal("New item unlocked", item.titleDescription.text);
		Assert.Equal(new[] { "Paper_2", "25", "2" }, new[] { item.itemIcon.spriteName, item.scoreItem.text, item.coinsItem.text });
		var unlimited = Unlock("bin_glass_3");
		// The glass tier shows "Unlimited" in place of a capacity number.
		Assert.Equal(new[] { "Unlimited", "8" }, new[] { unlimited.scoreItem.text, unlimited.plusCapacityLabel.text });
	}

	[Fact]
	public void UpgradePopupClonesTheButtonAndBuysThroughIt()
	{
		Play();
		Still();
		PlayerInfo.Instance.Balance = 100;
		var button = Button("Upgrade", 300);
		var upgrade = button.AddComponent<AvailableUpgrade>();
		// heart_1 costs 100, exactly the balance set above.
		upgrade.product = P("heart_1");
		button.GetComponent<UIButton>().onClick.Add(new EventDelegate(upgrade, "OnClickEvent"));
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(GameScene.Root, GameScene.UpgradePopupPrefab));
		var popup = PopupStack.CurrentPopup;
		popup.GetComponent<UpgradePopup>().ShowUpgrade(button.transform, 0, button.transform, upgrade);
		// The wait lets the popup finish building the clone.
		Wait(0.5f);
		var clone = popup.GetComponentInChildren<AvailableUpgrade>();
		// The clone's own AvailableUpgrade is disabled; the tap still buys through it.
		Assert.False(clone.enabled);
		Assert.Equal(204, clone.GetComponent<UIWidget>().depth);
		// While the popup is open, the original button is shrunk to 0.9 and its scaler is turned
		// off.
		Assert.Equal(0.9f, button.transform.localScale.x, 3);
		Assert.False(button.GetComponent<UIButtonScale>().enabled);
		Tap(clone);
		Assert.Equal(0, Balance);
		Assert.Equal(4, HeartsManager.Instance.GetLives());
		// Buying closes the popup, restores the scale to 1 and turns the scaler back on.
		Assert.Null(PopupStack.CurrentPopup);
		Assert.Equal(1, button.transform.localScale.x, 3);
		Assert.True(button.GetComponent<UIButtonScale>().enabled);
	}

	static Hashtable Json(JsonInterface config)
	{
		// Writes the config into a fresh Hashtable through its own ToJsonObject.
		var json = new Hashtable();
		config.ToJsonObject(json);
		return json;
	}

	/// <summary>
	/// Round-trips the config: its JSON is read into a new instance, so the asserts check reading
	/// and writing together.
	/// </summary>
	static T Again<T>(T config) where T : JsonInterface, new()
	{
		var again = new T();
		again.FromJson(Json(config));
		return again;
	}

	static string[] Keys(JsonInterface config)
	{
		// Sorted so the key list can be compared regardless of Hashtable order.
		return Json(config).Keys.Cast<string>().OrderBy(k => k).ToArray();
	}

	[Fact]
	public void ConfigsReadTheirJsonAndWriteItBack()
	{
		var s = new SettingConfig();
		s.FromJson(MiniJsonExtensions.hashtableFromJson(Resources.Load<TextAsset>("Settings").text));
		var level = Again(s.levelConfig[1]);
		Assert.Equal(new[] { 10, 18, 5 }, new[] { level.catchCount, (int)level.speed, level.quantity });
		Assert.Equal(20, Again(s.comboConfigs[2]).comboPoints);
		var table = Again(s.scoreCoinsConfig[1]);
		Assert.Equal(new[] { 25, 2 }, new[] { table.score, table.coins });
		Assert.Equal(60, Json(s)["AdTimeDelayAtStart"]);
		// Assert.Same shows that the levels entry holds the config's own list object.
		Assert.Same(s.levelConfig, Json(s)["levels"]);

		var bin = MiniJsonExtensions.arrayListFromJson(Resources.Load<TextAsset>("ItemsCash/BinItems").text).toList<BinItemConfig>()[1];
		Assert.Equal(("bin_food_1", TrashType.Food, 10, 5, true), (bin.sku, bin.typeOfTrash, bin.capacity, bin.plusCapacity, bin.isInShop));
		// A bin config writes back only these two keys, even though it reads more fields.
		Assert.Equal(new[] { "in", "sp" }, Keys(bin));
		var item = MiniJsonExtensions.arrayListFromJson(Resources.Load<TextAsset>("ItemsCash/TrashItems").text).toList<TrashItemConfig>()[6];
		Assert.Equal(("food_1", TrashType.Food, 25, 2, true), (item.sku, item.typeOfTrash, item.score, item.coins, item.isInShop));
		Assert.Equal(new[] { "c", "in", "s", "sp" }, Keys(item));

		var product = Again(P("coins_2"));
		// The product checks cover nested values: the external price quantity and the first item's
		// sku and quantity.
		Assert.Equal(("coins_2", "save 25%", 2.99f, "$", "coins", 2000), (product.sku, product.description, product.externalPrice.quantity, product.price_currency, product.items[0].sku, product.items[0].quantity));
	}
}
