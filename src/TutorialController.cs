/*
 * Queues trash items reported by gameplay for the learn-to-play, heap and toxic tutorials, and
 * each frame opens the first tutorial whose item is ready, pausing play with Time.timeScale 0. The
 * bin tutorial opens at once when called, and slide-grab opens on the StartGame message. Each
 * tutorial shows only while its GameSettings flag is true. A count of finished games, kept in
 * PlayerPrefsExt, decides when slide-grab appears.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	private static TutorialController instance;
	public GameObject HeapPopup;
	public GameObject LearnToPLayPopup;
	public GameObject ReloadBinPopup;
	public GameObject ToxicPopup;
	public GameObject UpgradePopup;
	public GameObject ItemUnlockedPopup;
	public GameObject SlideGrabPopup;

	/// <summary>
	/// Finished games, raised on each GameOver message and persisted under CountGameForTutorial.
	/// </summary>
	private int countGame;
	/// <summary>
	/// Filled by the public tutorial methods and drained by Update; cleared on ReloadScene,
	/// GameOver and ResetTutorial.
	/// </summary>
	private BetterList<TrashItem> lastItems = new BetterList<TrashItem>();
	private BetterList<TrashItem> heapItems = new BetterList<TrashItem>();
	private BetterList<TrashItem> toxicItems = new BetterList<TrashItem> ();
	/// <summary>
	/// World y an item must fall below before its queued tutorial opens.
	/// </summary>
	private float upBoard = 0.77f;

	/// <summary>
	/// Awake overwrites instance with the latest component; the getter constructs one only when no
	/// Awake has run.
	/// </summary>
	public static TutorialController Instance{
		get
		{
			if(instance == null){
				instance = new TutorialController();
			}
			return instance;
		}
	}
   
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
	}
   
	void OnEnable()
	{	
		Messenger.AddListener("ReloadScene", ResetValues);
		Messenger.AddListener("GameOver", AddedCountGame);
		Messenger.AddListener("StartGame", StartGame);

		// -1 marks a missing key, and countGame then keeps its default 0.
		if(PlayerPrefsExt.GetInt("CountGameForTutorial", -1) != -1)
		{
			countGame = PlayerPrefsExt.GetInt("CountGameForTutorial");
		}
	}

	void OnDisable()
	{
		Messenger.RemoveListener("ReloadScene", ResetValues);
		Messenger.RemoveListener("GameOver", AddedCountGame);
		Messenger.RemoveListener("StartGame", StartGame);
	}

	public void ResetValues(){
		lastItems.Clear();
		heapItems.Clear();
		toxicItems.Clear();
	}

	/// <summary>
	/// Example: the first GameOver on a fresh install clears the queues and saves 1, so the next
	/// StartGame can show slide-grab.
	/// </summary>
	void AddedCountGame(){
		ResetValues();
		SaveCountGame(++countGame);
	}

	void SaveCountGame(int count)
	{
		PlayerPrefsExt.SetInt("CountGameForTutorial", countGame);
		PlayerPrefsExt.Save();
	}

	/// <summary>
	/// Turns all five tutorials back on and zeroes the saved count, so slide-grab waits for the
	/// first GameOver again.
	/// </summary>
	public void ResetTutorial(bool isReset)
	{
		GameSettings.Instance.IsPlayBinTutorial 		= true;
		GameSettings.Instance.IsPlayHeapTutorial 		= true;
		GameSettings.Instance.IsPlayLearnToPlay  		= true;
		GameSettings.Instance.IsPlayToxicTutorial 		= true;
		GameSettings.Instance.IsPlaySlideGrabTutorial 	= true;
		ResetValues();
		countGame = 0;
		SaveCountGame(countGame);
	}

	/// <summary>
	/// Opens at once instead of queueing and leaves IsPlayBinTutorial unchanged, so it repeats on
	/// every call while that flag is true.
	/// </summary>
	public void BinTutorial(Bin binItem)
	{
		if (GameSettings.Instance.IsPlayBinTutorial)
		{
			binItem.CurrentState = ItemState.LearPlayTutorial;
			GameController.Instance.currentStateGame = GameState.Pause;
			PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), ReloadBinPopup)); 
			// The popup is read back from PopupStack.CurrentPopup after OpenPopup; a missing
			// TutorialPopup component skips ShowTutorial but leaves the game paused.
			TutorialPopup popup = PopupStack.CurrentPopup.GetComponent<TutorialPopup>();
			Time.timeScale = 0;
			if (popup != null)
			{
				popup.ShowTutorial(binItem.transform, TutorialPopups.BinFull);
			}
		}
	}

	/// <summary>
	/// Only queues the item; Update opens the popup once the item settles, and only while
	/// IsPlayLearnToPlay is true.
	/// </summary>
	public void LearnToPlayTutorial(TrashItem trashItem)
	{
		lastItems.Add(trashItem);
	}

	/// <summary>
	/// Locks the item by its state and by turning dragging off, clears the flag so this tutorial
	/// shows once, and pauses both game state and time.
	/// </summary>
	private void LearnToPlayTutorial(TrashItem trashItem, bool open)
	{
		trashItem.CurrentState = ItemState.LearPlayTutorial;
		trashItem.dragDropItem.enabled = false;
		GameSettings.Instance.IsPlayLearnToPlay = false;
		GameController.Instance.currentStateGame = GameState.Pause;
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), LearnToPLayPopup));    
		TutorialPopup popup = PopupStack.CurrentPopup.GetComponent<TutorialPopup>();
		Time.timeScale = 0;
		if (popup != null)
		{
			popup.ShowTutorial(trashItem.transform, TutorialPopups.LearnToPlay);
		}
	}

	/// <summary>
	/// Heap items are checked only when no learn-to-play item opened a popup that frame.
	/// </summary>
	public void HeapTutorial(TrashItem heapitem)
	{
		heapItems.Add(heapitem);
	}

	private void HeapTutorial(TrashItem heapItem, bool open)
	{
		heapItem.CurrentState = ItemState.LearPlayTutorial;
		heapItem.dragDropItem.enabled = false;
		GameSettings.Instance.IsPlayHeapTutorial = false;
		GameController.Instance.currentStateGame = GameState.Pause;
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), HeapPopup));
		TutorialPopup popup = PopupStack.CurrentPopup.GetComponent<TutorialPopup>();
		Time.timeScale = 0;
		if (popup != null)
		{
			popup.ShowTutorial(heapItem.transform, TutorialPopups.HeapItem);
		}
	}

	/// <summary>
	/// Toxic items are checked last in Update, after learn-to-play and heap.
	/// </summary>
	public void ToxicTutorial(TrashItem toxicitem)
	{
		toxicItems.Add(toxicitem);
	}

	private void ToxicTutorial(TrashItem toxicItem, bool open)
	{
		toxicItem.CurrentState = ItemState.LearPlayTutorial;
		toxicItem.dragDropItem.enabled = false;
		GameSettings.Instance.IsPlayToxicTutorial = false;
		GameController.Instance.currentStateGame = GameState.Pause;
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), ToxicPopup));
		TutorialPopup popup = PopupStack.CurrentPopup.GetComponent<TutorialPopup>();
		Time.timeScale = 0;
		if (popup != null)
		{
			popup.ShowTutorial(toxicItem.transform, TutorialPopups.ToxicItem);
		}
	}

	/// <summary>
	/// Has no item to point at, so ShowTutorial gets a null transform; the game state is left as it
	/// is.
	/// </summary>
	private void SlideGrabTutorial()
	{
		GameSettings.Instance.IsPlaySlideGrabTutorial = false;
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), SlideGrabPopup));
		TutorialPopup popup = PopupStack.CurrentPopup.GetComponent<TutorialPopup>();
		Time.timeScale = 0;
		if (popup != null)
		{
			popup.ShowTutorial(null, TutorialPopups.SlideGrab);
		}
	}
	
	/// <summary>
	/// Checks run in priority order: learn-to-play, then heap, then toxic. A queued item triggers
	/// its tutorial once it is active, Idle in its slot and below upBoard (y 0.77). Items that are inactive
	/// or no longer Idle are dropped from the queue.
	/// </summary>
	void Update()
	{
		if (GameSettings.Instance.IsPlayLearnToPlay)
		{
			for (int i = 0; i < lastItems.size; i++)
			{
				if (lastItems[i].gameObject.activeSelf && lastItems[i].dragDropItem.CurrentItemState == ItemState.Idle)
				{
					if (lastItems[i].transform.position.y < upBoard)
					{
						// Returning after a popup opens keeps to one tutorial per frame.
						LearnToPlayTutorial(lastItems[i], true);
						lastItems.Clear();
						return;
					}
				}
				else
				{
					lastItems.Remove(lastItems[i]);
				}
			}
		}

		if (GameSettings.Instance.IsPlayHeapTutorial)
		{
			for (int i = 0; i < heapItems.size; i++)
			{
				if (heapItems[i].gameObject.activeSelf && heapItems[i].dragDropItem.CurrentItemState == ItemState.Idle)
				{
					if (heapItems[i].transform.position.y < upBoard)
					{
						HeapTutorial(heapItems[i], true);
						heapItems.Clear();
						return;
					}
				}
				else
				{
					heapItems.Remove(heapItems[i]);
				}
			}
		}

		if (GameSettings.Instance.IsPlayToxicTutorial)
		{
			for (int i = 0; i < toxicItems.size; i++)
			{
				if (toxicItems[i].gameObject.activeSelf && toxicItems[i].dragDropItem.CurrentItemState == ItemState.Idle)
				{
					if (toxicItems[i].transform.position.y < upBoard)
					{
						ToxicTutorial(toxicItems[i], true);
						toxicItems.Clear();
						return;
					}
				}
				else
				{
					toxicItems.Remove(toxicItems[i]);
				}
			}
		}
	}

	void StartGame()
	{
		// countGame is 1 only after the first GameOver, so this fires at the start of the second
		// game while play is running.
		if (GameSettings.Instance.IsPlaySlideGrabTutorial && GameController.Instance.currentStateGame == GameState.Play && countGame == 1)
		{
			SlideGrabTutorial();
		}
	}
}
