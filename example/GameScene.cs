/*
 * Build is the only entry point, and every other method is a helper it calls. The helpers rely on
 * the Prefabs holder and Root, which Build creates first. Each step makes objects with Make and
 * Widget and fills the scripts' fields with the widgets, colliders and prefabs it has just made.
 * It also stores in the static fields whatever other code reads. Taps, releases and animation
 * events reach the scripts by method name.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Prime31;

/// <summary>
/// Loads the game's scene as the engine would from its scene file: makes the objects that the
/// scene and its prefabs hold from the game's own classes, wires the fields the scripts name and
/// activates them in scene order (the pool before the columns that draw from it). Geometry is in
/// the UI root's pixels: the screen is 1080 x 1920, centre 0, and the root scales 960 pixels to
/// one world unit.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Four lanes: ColumnX, both Build loops and the Bins and ColumnControllers arrays all rely on
	/// this count, so BinTypes must hold exactly Columns entries.
	/// </summary>
	public const int Columns = 4;
	/// <summary>
	/// Bin i takes BinTypes[i], so from left to right the bins take food, glass, paper and plastic.
	/// </summary>
	public static readonly TrashType[] BinTypes = { TrashType.Food, TrashType.Glass, TrashType.Paper, TrashType.Plastic };

	/// <summary>
	/// These are filled by Build as its steps run and stay null until then; the arrays run from
	/// index 0, the leftmost lane.
	/// </summary>
	public static GameObject Root;
	public static GameController Controller;
	public static ColumnController[] ColumnControllers;
	public static Bin[] Bins;
	/// <summary>
	/// These three prefabs live under the inactive Prefabs holder, so their own scripts get no
	/// Awake or OnEnable while they stay there.
	/// </summary>
	public static GameObject TrashItemPrefab, UpgradePopupPrefab, UnlockPopupPrefab;

	static Transform prefabs;

	public static float ColumnX(int column)
	{
		// The lanes are centred on x 0 and spaced 256 pixels apart: column 0 gives (0 - 1.5) * 256
		// = -384 and column 3 gives 384, so the four 256-wide lanes span -512 to 512 of the
		// 1080-pixel width.
		return (column - (Columns - 1) * 0.5f) * 256;
	}

	/// <summary>
	/// Builds the scene inactive, then activates it: Awake and OnEnable run in hierarchy order.
	/// </summary>
	public static void Build()
	{
		prefabs = Make("Prefabs", null).transform;
		// The holder is deactivated at once, so no prefab made under it later ever wakes in place.
		prefabs.gameObject.SetActive(false);
		Root = Make("UI Root", null);
		// Root stays inactive while it is filled, so no script under it wakes before its fields
		// are wired.
		Root.SetActive(false);
		Root.transform.localScale = Vector3.one / 960f;

		var camera = Make("Camera", Root.transform);
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();

		// The step order becomes the hierarchy order and so the wake order: managers and tutorials
		// come first, and the pool comes before the controller, bins and columns.
		BuildManagers();
		BuildTutorials();
		BuildPool();
		BuildController();
		BuildBins();
		BuildColumns();
		Root.SetActive(true);
	}

	static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			// In Unity, assigning parent keeps the world scale, so under the 1/960 root the child
			// would otherwise get a local scale of 960.
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(x, y, 0);
		}
		return go;
	}

	static T Widget<T>(string name, Transform parent, int depth, float x = 0, float y = 0, int size = 100) where T : UIWidget
	{
		var widget = Make(name, parent, x, y).AddComponent<T>();
		widget.depth = depth;
		widget.width = widget.height = size;
		return widget;
	}

	static BoxCollider2D Box(GameObject go, float width, float height)
	{
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>
	/// SetLocalization gets one entry per .txt file in the Resources folder beside the assembly
	/// holding GameController. The files are sorted by ordinal name, so the list order never
	/// depends on the file system.
	/// </summary>
	static void BuildManagers()
	{
		var managers = Make("Managers", Root.transform);
		var localization = managers.AddComponent<SetLocalization>();
		var dir = Path.Combine(Path.GetDirectoryName(typeof(GameController).Assembly.Location), "Resources");
		var files = new List<string>(Directory.GetFiles(dir, "*.txt"));
		files.Sort(System.StringComparer.Ordinal);
		foreach (var file in files)
		{
			var entry = new SetLocalization.ListLocalizationFiles();
			entry.localizationFile = (TextAsset)Resources.Load(Path.GetFileNameWithoutExtension(file), typeof(TextAsset));
			localization.localizationList.Add(entry);
		}
		managers.AddComponent<GameSoundManager>();
		managers.AddComponent<LeaderBoardsManager>().leaderboardAndroidID = "best_score";
		managers.AddComponent<SocialManager>();
		managers.AddComponent<FacebookController>();
		managers.AddComponent<GameAnalyticsManager>();
		managers.AddComponent<CharboostManager>();
		managers.AddComponent<TriggerChartboost>();
	}

	static void BuildTutorials()
	{
		// Each tutorial field gets its own prefab under Prefabs. The upgrade and unlock prefabs
		// are also kept in the static fields as the same objects, not copies.
		var tutorials = Make("TutorialController", Root.transform).AddComponent<TutorialController>();
		tutorials.LearnToPLayPopup = TutorialPopupPrefab("LearnToPlayPopup");
		tutorials.HeapPopup = TutorialPopupPrefab("HeapPopup");
		tutorials.ToxicPopup = TutorialPopupPrefab("ToxicPopup");
		tutorials.ReloadBinPopup = TutorialPopupPrefab("ReloadBinPopup");
		tutorials.SlideGrabPopup = TutorialPopupPrefab("SlideGrabPopup");
		ResumeButton(tutorials.SlideGrabPopup);
		tutorials.UpgradePopup = UpgradePopupPrefab = UpgradePrefab();
		tutorials.ItemUnlockedPopup = UnlockPopupPrefab = UnlockPrefab();
	}

	/// <summary>
	/// A popup opens by scaling in on real time, so it also opens while the game is paused.
	/// </summary>
	static GameObject PopupPrefab<T>(string name, out T popup) where T : Component
	{
		var go = Make(name, prefabs);
		Widget<UIWidget>("Background", go.transform, 50, 0, 0, 1080);
		popup = go.AddComponent<T>();
		var open = go.AddComponent<TweenScale>();
		open.from = Vector3.one * 0.5f;
		open.to = Vector3.one;
		open.duration = 0.3f;
		open.ignoreTimeScale = true;
		return go;
	}

	static Transform Hand(Transform parent)
	{
		var hand = Widget<UITexture>("Hand", parent, 60);
		hand.gameObject.SetActive(false);
		return hand.transform;
	}

	/// <summary>
	/// The popup is layered above its background: bin front at 51, cover at 52, then labels and
	/// type icon at 53, so the text draws over the bin.
	/// </summary>
	static GameObject TutorialPopupPrefab(string name)
	{
		TutorialPopup popup;
		var go = PopupPrefab(name, out popup);
		popup.heand = Hand(go.transform);
		popup.binFront = Widget<UISprite>("BinFront", go.transform, 51);
		popup.binCover = Widget<UISprite>("BinCover", go.transform, 52);
		popup.crocked = Widget<UILabel>("Crocked", go.transform, 53);
		popup.typeItem = Widget<UILabel>("TypeItem", go.transform, 53);
		popup.iconTypeItem = Widget<UISprite>("IconTypeItem", go.transform, 53);
		popup.scoreItem = Widget<UILabel>("ScoreItem", go.transform, 53);
		popup.coinsItem = Widget<UILabel>("CoinsItem", go.transform, 53);
		return go;
	}

	/// <summary>
	/// The slide-grab popup has no target to tap: its button, 300 pixels below the centre, closes it
	/// and resumes the game.
	/// </summary>
	static void ResumeButton(GameObject popup)
	{
		// The button is a 300-pixel square at depth 54, with a collider of the same size, so only
		// that square takes the tap.
		var button = Widget<UIWidget>("Button", popup.transform, 54, 0, -300, 300);
		Box(button.gameObject, 300, 300);
		// ClosePopup is looked up by name on the popup's TutorialPopup, so renaming that method
		// breaks the button without a compile error.
		button.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(popup.GetComponent<TutorialPopup>(), "ClosePopup"));
	}

	static GameObject UpgradePrefab()
	{
		UpgradePopup popup;
		var go = PopupPrefab("UpgradePopup", out popup);
		popup.heand = Hand(go.transform);
		return go;
	}

	static GameObject UnlockPrefab()
	{
		UnlockItemPopup popup;
		var go = PopupPrefab("UnlockItemPopup", out popup);
		var t = go.transform;
		popup.itemIcon = Widget<UISprite>("ItemIcon", t, 51);
		popup.typeDescr = Widget<UILabel>("TypeDescr", t, 51);
		popup.typeItem = Widget<UILabel>("TypeItem", t, 51);
		popup.typeItemIcon = Widget<UISprite>("TypeItemIcon", t, 51);
		popup.scoreItemDescr = Widget<UILabel>("ScoreItemDescr", t, 51);
		popup.scoreItem = Widget<UILabel>("ScoreItem", t, 51);
		popup.scoreIcon = Widget<UISprite>("ScoreIcon", t, 51);
		popup.coinsDescr = Widget<UILabel>("CoinsDescr", t, 51);
		popup.coinsItem = Widget<UILabel>("CoinsItem", t, 51);
		popup.plusCapacityLabel = Widget<UILabel>("PlusCapacity", t, 51);
		popup.typeOfBin = Widget<UISprite>("TypeOfBin", t, 51);
		popup.capacityBin = Widget<UILabel>("CapacityBin", t, 51);
		popup.capacityBackround = Widget<UISprite>("CapacityBackground", t, 51);
		popup.titleDescription = Widget<UILabel>("Title", t, 51);
		return go;
	}

	/// <summary>
	/// The trash item prefab: its sprite is a slot wide, since the heap measures in sprite widths.
	/// </summary>
	static void BuildPool()
	{
		var item = Make("TrashItem", prefabs);
		var trash = item.AddComponent<TrashItem>();
		// The sprite and the widget are 256 wide but the collider is only 240. Items in
		// neighbouring slots, whose centres are 256 apart, therefore keep a 16-pixel gap and never
		// overlap.
		trash.spriteObject = Widget<UISprite>("Sprite", item.transform, 3, 0, 0, 256);
		trash.itemCollider = Box(item, 240, 240);
		// The Rigidbody2D gives the item trigger contacts with the slot and bin colliders, which
		// have no body of their own.
		item.AddComponent<Rigidbody2D>();
		trash.dragDropItem = item.AddComponent<DragDropItem>();
		trash.itemEventTrigger = item.AddComponent<UIEventTrigger>();
		trash.itemEventTrigger.onClick.Add(new EventDelegate(trash, "OnClickEvent"));
		trash.trashItemWidget = item.AddComponent<UIWidget>();
		trash.trashItemWidget.depth = 4;
		trash.trashItemWidget.width = trash.trashItemWidget.height = 256;
		TrashItemPrefab = item;

		var cache = Make("CacheManager", Root.transform).AddComponent<CacheManager>();
		// The pool is handed the prefab object itself and a size of 120. Because it is created
		// before the controller, bins and columns, it wakes ahead of them.
		cache.prefabGameObject = item;
		cache.sizeListTrashItems = 120;
	}

	static GameObject Effect(string name)
	{
		var fx = Make(name, prefabs);
		fx.AddComponent<ParticleSystem>().duration = 0.5f;
		fx.AddComponent<AutoDestroyParticle>();
		return fx;
	}

	static void BuildController()
	{
		var go = Make("GameController", Root.transform);
		var hud = go.transform;
		var controller = go.AddComponent<GameController>();
		// The HUD row sits at y 880, 80 pixels below the 960 top edge: score at x -400, lives at
		// 0, coins at 300, and the coin icon at 420.
		controller.labelScore = Widget<UILabel>("Score", hud, 20, -400, 880);
		controller.labelLives = Widget<UILabel>("Lives", hud, 20, 0, 880);
		controller.labelCoins = Widget<UILabel>("Coins", hud, 20, 300, 880);
		controller.spriteCoins = Widget<UISprite>("CoinIcon", hud, 20, 420, 880).transform;
		controller.addedScore = Widget<UILabel>("AddedScore", hud, 20, 70, 1075);
		controller.addedScore.gameObject.SetActive(false);
		controller.trashFail = Widget<UISprite>("TrashFail", hud, 19, 0, 0, 1920);
		controller.trashFail.alpha = 0;
		var blocker = Widget<UIWidget>("GameOverBlocker", hud, 100, 0, 0, 1920);
		controller.boxColliderGameOver = Box(blocker.gameObject, 1080, 1920);
		controller.transferingPanel = Make("TransferingPanel", Root.transform).AddComponent<UIPanel>();
		controller.FX_heap = Effect("FX_heap");
		controller.FX_Toxic = Effect("FX_Toxic");
		Popup saveMe;
		controller.save_MePopup = PopupPrefab("SaveMePopup", out saveMe);
		Controller = controller;
	}

	static UISprite Sprite(string name, Transform parent, int depth)
	{
		return Widget<UISprite>(name, parent, depth, 0, 0, 256);
	}

	/// <summary>
	/// Under each column a holder takes drops; the bin in it moves only sideways, a tap empties it,
	/// and its CleaningBin state fires the sound and then the clean event.
	/// </summary>
	static void BuildBins()
	{
		var bins = Make("Bins", Root.transform);
		Bins = new Bin[Columns];
		for (int i = 0; i < Columns; i++)
		{
			// Holder i sits under lane i at y -720, which is 240 pixels above the bottom edge at
			// -960. Its 256 x 320 collider and UIDragDropContainer take the drops.
			var holder = Widget<UIWidget>("BinHolder" + i, bins.transform, 2, ColumnX(i), -720, 256);
			Box(holder.gameObject, 256, 320);
			holder.gameObject.AddComponent<UIDragDropContainer>();

			var go = Widget<UIWidget>("Bin", holder.transform, 6, 0, 0, 256).gameObject;
			var bin = go.AddComponent<Bin>();
			bin.trashType = BinTypes[i];
			Box(go, 220, 280);
			bin.binDragDropItem = go.AddComponent<DragDropItem>();
			bin.binDragDropItem.MoveOnlyX = true;
			bin.binEventtrigger = go.AddComponent<UIEventTrigger>();
			bin.binEventtrigger.onClick.Add(new EventDelegate(bin, "OnBinCleanEvent"));
			bin.animatorBin = go.AddComponent<Animator>();
			// The one-second CleaningBin state fires the sound at 0.2 s and the clean event at 0.8
			// s, each called by name on the bin's scripts.
			bin.animatorBin.AddState("CleaningBin", 1f, new AnimationEvent { time = 0.2f, functionName = "OnAnimationSoundPlay" },
				new AnimationEvent { time = 0.8f, functionName = "OnAnimationCleanEvent" });

			// Body stacks the bin art by depth: back at 7, sprite at 8, front at 9, then cover and
			// capacity at 10, both hidden at the start.
			var body = Make("Body", go.transform).transform;
			bin.back = Sprite("Back", body, 7).gameObject;
			bin.spriteObject = Sprite("Sprite", body, 8);
			bin.front = Sprite("Front", body, 9).gameObject;
			bin.coverSprite = Sprite("Cover", body, 10);
			bin.coverSprite.gameObject.SetActive(false);
			bin.capacityBin = Sprite("Capacity", body, 10);
			bin.capacityBin.gameObject.SetActive(false);

			// Info holds overlays at depths 11 and 12, above the body. The two trace sprites at 5
			// sit even below the bin widget at 6.
			var info = Make("Info", go.transform).transform;
			bin.capacityBinBackground = Sprite("CapacityBackground", info, 11);
			bin.labelCapacity = Widget<UILabel>("CapacityLabel", info, 12);
			bin.crocked = Widget<UILabel>("Crocked", info, 12);
			bin.crockedBackground = Sprite("CrockedBackground", info, 11).gameObject;
			bin.trace = Sprite("Trace", info, 5);
			bin.traceLigth = Sprite("TraceLight", info, 5).gameObject;
			bin.addScoreLabel = Widget<UILabel>("AddScore", info, 12);
			bin.addScoreLabel.gameObject.SetActive(false);
			bin.trasher_COG = Make("Trasher_COG", info).transform;
			Make("Cog", bin.trasher_COG);

			var combo = Make("Combo", info);
			bin.comboStaff = combo.AddComponent<ComboStaff>();
			combo.AddComponent<Animator>();
			bin.comboStaff.comboName = bin.labelComboName = Widget<UILabel>("ComboName", combo.transform, 13);
			bin.comboStaff.comboScore = bin.labelComboValue = Widget<UILabel>("ComboScore", combo.transform, 13);
			bin.comboStaff.circleCombo = Widget<UITexture>("Circle", combo.transform, 12);
			Bins[i] = bin;
		}
	}

	/// <summary>
	/// Two parts of 11 slots, 256 pixels apart and ordered from the top; a part at local y -2816
	/// fills the screen from its top, so a new part enters from above as the other leaves below the
	/// bins.
	/// </summary>
	static void BuildColumns()
	{
		ColumnControllers = new ColumnController[Columns];
		for (int i = 0; i < Columns; i++)
		{
			// Each column starts at y 1088, which is 128 pixels above the top edge at 960.
			var column = Make("Column" + i, Root.transform, ColumnX(i), 1088);
			var controller = column.AddComponent<ColumnController>();
			controller.numberOfCollumn = i + 1;
			controller.FirstPart = Part("FirstPart", column.transform);
			controller.SecondPart = Part("SecondPart", column.transform);
			ColumnControllers[i] = controller;
		}
	}

	static GameObject Part(string name, Transform column)
	{
		var part = Make(name, column);
		// The tween is added disabled, so a part does not move until its tween is enabled or
		// restarted.
		part.AddComponent<TweenPosition>().enabled = false;
		for (int k = 0; k < 11; k++)
		{
			// Slot k sits at local y (10 - k) * 256, so slot 0 is highest at 2560 and slot 10 is
			// at 0. With the part at -2816 and the column at 1088, slot 0 is centred at 832, with
			// its top at the screen's 960 edge. Depth 1 keeps slots under items and bins.
			var slot = Widget<UIWidget>("Slot" + k, part.transform, 1, 0, (10 - k) * 256, 256);
			Box(slot.gameObject, 256, 256);
			slot.gameObject.AddComponent<UIDragDropContainer>();
			var controller = slot.gameObject.AddComponent<SlotController>();
			slot.gameObject.AddComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(controller, "OnRealeaseSlideDownEvent"));
		}
		return part;
	}
}
