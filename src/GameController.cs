/*
 * Runs one round of the sorting game: it listens on Messenger for drops, score, coin, balance and
 * bin events, keeps lives, score and coins, and refreshes the HUD labels. VerifyTypes judges each
 * drop on a bin. It either pays out, costs a life, or ends the round at once for a toxic item, and
 * every path ends in ShowHUDScore, which starts the game-over path when lives reach zero. That
 * path first asks CheckBestScore, which can pause the round behind a save-me popup when the score
 * is close to the best; RestoreLives and ResumeGame then continue it. SaveData pushes results to
 * PlayerInfo at game over, on reload and when the app pauses, and ResetValues prepares each new
 * round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameController : MonoBehaviour
{
    #region Variables

    #region Singleton
    /// <summary>
    /// Assigned by Awake and cleared by OnDestroy, so it points at the live scene component while
    /// one exists.
    /// </summary>
    private static GameController instance = null;
    public static GameController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameController();
            }
            return instance;
        }
    }
    #endregion
    public UILabel labelScore;

    public UILabel labelLives;

    public UILabel labelCoins;

    public Transform spriteCoins;

    public UILabel addedScore;

    public UISprite trashFail;

    public BoxCollider2D boxColliderGameOver;

    /// <summary>
    /// Backing field; assign through currentStateGame so that listeners hear of the change.
    /// </summary>
    public GameState _currentStateGame;

    public GameState currentStateGame
    {
        get
        {
            return _currentStateGame;
        }

        // Every assignment broadcasts "StateGameChange", even when the new state equals the old
        // one.
        set
        {
            _currentStateGame = value;
            Messenger.Broadcast("StateGameChange");
        }
    }

    public GameObject FX_heap;

    public GameObject FX_Toxic;

    public GameObject save_MePopup;

    /// <summary>
    /// Score, Coins and GameCoins are held only in the form Utils.Pack returns; each read goes
    /// through Utils.Unpack, so code should use the properties, not these fields.
    /// </summary>
    private int _score;

    private int Score
    {
        get
        {
            return Utils.Unpack(_score);
        }
        set
        {
            _score = Utils.Pack(value);
        }
    }

    /// <summary>
    /// The player's whole coin balance, seeded from PlayerInfo.Instance.Balance in ResetValues and
    /// raised by every payout.
    /// </summary>
    private int _coins;

    private int Coins
    {
        get
        {
            return Utils.Unpack(_coins);
        }
        set
        {
            _coins = Utils.Pack(value);
        }
    }

    /// <summary>
    /// Coins earned in the current round only; starts at 0 in ResetValues and feeds BalanceInGames
    /// and the analytics.
    /// </summary>
    private int _gameCoins;

    private int GameCoins
    {
        get
        {
            return Utils.Unpack(_gameCoins);
        }
        set
        {
            _gameCoins = Utils.Pack(value);
        }
    }

    /// <summary>
    /// The part of GameCoins that SaveData has already added to BalanceInGames.
    /// </summary>
    private int savedGameCoins;

    /// <summary>
    /// Items caught this round, counted once per item, so a stack of three adds 3; compared with
    /// catchNeed to raise the level.
    /// </summary>
    private int cathTrash = 0;

    /// <summary>
    /// Cumulative catch total that unlocks the next level, read from levelConfig[level +
    /// 1].catchCount.
    /// </summary>
    private int catchNeed;

    /// <summary>
    /// Index into GameSettings.Instance.levelConfig of the level in play.
    /// </summary>
    private int level = 0;

    public int speedUpEvery = 30;

    public float speedUp = 2f;

    /// <summary>
    /// The amount that started the current "+N" animation.
    /// </summary>
    private int oldScore;

    /// <summary>
    /// Catches counted for the toxic and heap spawn schedule; nextEveryToxic and nextEveryHeap hold
    /// the next count at which each is requested.
    /// </summary>
    private int count;

    private int nextEveryToxic;

    private int nextEveryHeap;

    public UIPanel transferingPanel;

    /// <summary>
    /// failCatch through heapTaps, together with binReloaded, are per-round counters read only by
    /// SetAnaliticsParametrs.
    /// </summary>
    private int failCatch = 0;

    private int itemToFullBin = 0;

    private int batteryTaps = 0;

    private bool gameEndWithToxic = false;

    private int heapTaps = 0;

    /// <summary>
    /// Number of entries in levelConfig; ScenarioGame reads no catch count past the last one.
    /// </summary>
    private int countOfLevev;

    private DateTime startTimeGame;

    private int binReloaded = 0;

    /// <summary>
    /// Replaced by HeartsManager's count in ResetValues before a round starts.
    /// </summary>
    private int lives = 5;

    /// <summary>
    /// True once the save-me popup has been opened this round; while the state is Pause it makes
    /// CheckBestScore hold off game over.
    /// </summary>
    private bool showPopupSaveMe = false;

    private bool _showSaveMePopup = true;
    /// <summary>
    /// With showMultiplaiSaveMePopup set to 1 this always reads true, so the popup may open again
    /// in the same round; otherwise it reads the flag that CheckBestScore clears after opening it.
    /// </summary>
    public bool showSaveMePopup
    {
        get
        {
            return GameSettings.Instance.showMultiplaiSaveMePopup == 1 ? true : _showSaveMePopup;
        }
        set
        {
            _showSaveMePopup = value;
        }
    }

    /// <summary>
    /// Start of the free-restore cooldown, kept in PlayerPrefs under "RealTimeCouldown"; MinValue
    /// means no cooldown is running.
    /// </summary>
    public DateTime timeStartForRestoreSaveMe = DateTime.MinValue;

    /// <summary>
    /// The "+N" label starts deltaDown units below endPositionForAddScore, at (70, 1075), and moves
    /// up to it over showTimeAddedScore seconds while fading to alphaDown.
    /// </summary>
    private float showTimeAddedScore = 1.0f;

    private Vector3 endPositionForAddScore = new Vector3(70f, 1175f);

    private float deltaDown = 100f;

    private float alphaDown = 0.3f;

    /// <summary>
    /// Real-time delay that WaitAfterResume waits before play resumes; set by ResumeGame.
    /// </summary>
    private float second = 1f;
    #endregion

    #region Methods

    #region MONO

    /// <summary>
    /// Claims the singleton, renames the object to the class name and keeps it across scene loads.
    /// </summary>
    void Awake()
    {
        instance = this;
        name = GetType().ToString();
        DontDestroyOnLoad(this);
    }

    void LoadUserData()
    {
        PlayerInfo.Instance.Score = 0;
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable with the same signatures, so the handlers
    /// run only while the component is enabled.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<GameObject, GameObject, bool>("VerifyTypes", VerifyTypes);
        Messenger.AddListener<int>("AddScore", AddScore);
        Messenger.AddListener<int>("AddCoins", AddCoins);
        Messenger.AddListener<int, bool>("OnBalance", OnBalance);
        Messenger.AddListener("BinRecycle", BinRecycle);
        ResetValues();
        // If HeartsManager reports no lives, this call already reaches the game-over path.
        ShowHUDScore();
        LoadUserData();
        currentStateGame = GameState.Play;
        Messenger.Broadcast("StartGame");
        startTimeGame = DateTime.Now;
        // The stored string is read back with Convert.ToDateTime; "1", the default, stands for no
        // cooldown.
        timeStartForRestoreSaveMe = PlayerPrefsExt.GetString("RealTimeCouldown", "1") == "1" ? DateTime.MinValue : Convert.ToDateTime(PlayerPrefsExt.GetString("RealTimeCouldown"));
    }

    DateTime DateTimefromSec(int sec)
    {
        return DateTime.MinValue;
    }

    void OnDisable()
    {

        Messenger.RemoveListener<GameObject, GameObject, bool>("VerifyTypes", VerifyTypes);
        Messenger.RemoveListener<int>("AddScore", AddScore);
        Messenger.RemoveListener<int>("AddCoins", AddCoins);
        Messenger.RemoveListener<int, bool>("OnBalance", OnBalance);
        Messenger.RemoveListener("BinRecycle", BinRecycle);
        ResetValues();
        Collider2DActive(true);
        // Only a running cooldown is written, as the Convert.ToString form that OnEnable parses
        // back.
        if (timeStartForRestoreSaveMe != DateTime.MinValue)
        {
            PlayerPrefsExt.SetString("RealTimeCouldown", Convert.ToString(timeStartForRestoreSaveMe));
            PlayerPrefsExt.Save();
        }
    }

    void OnDestroy()
    {
        instance = null;
        // Game over and the save-me pause leave timeScale at 0; resetting it keeps later scenes
        // from starting frozen.
        Time.timeScale = 1;
    }
    #endregion

    #region Incremets
    /// <summary>
    /// Adds the same amount to the balance and to this round's coins, and counts it toward the coin
    /// achievement.
    /// </summary>
    private void AddCoins(int coins)
    {
        Coins = Coins + coins;
        GameCoins = GameCoins + coins;
        AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.COLLECTED_COINS, coins);
        ShowHUDScore();
    }

    /// <summary>
    /// A balance announced through "OnBalance" (a purchase, a reset) becomes the whole balance,
    /// so that SaveData keeps it. The HUD shows it at the next round.
    /// </summary>
    private void OnBalance(int balance, bool flag)
    {
        Coins = balance;
    }

    /// <summary>
    /// Also starts or extends the floating "+N" label before the HUD refresh.
    /// </summary>
    private void AddScore(int score)
    {
        Score = Score + score;
        ShowAddedScore(score);
        ShowHUDScore();
    }
    #endregion

    #region Conditions

    private void BinRecycle()
    {
        binReloaded++;
    }

    /// <summary>
    /// Sums configured score over the dropped item and the items stacked as its children; for a
    /// stack of three worth 10 each the result is 30.
    /// </summary>
    private int SumaScore(TrashItem[] trashItems)
    {
        int sumScore = 0;
        for (int i = 0; i < trashItems.Length; i++)
        {
            sumScore += trashItems[i].configurate.score;
        }
        return sumScore;
    }

    private int SumaCoins(TrashItem[] trashItems)
    {
        int sumCoins = 0;
        for (int i = 0; i < trashItems.Length; i++)
        {
            sumCoins += trashItems[i].configurate.coins;
        }
        return sumCoins;
    }

    public void TapOnToxicItem()
    {
        batteryTaps = batteryTaps + 1;
        AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.REMOVED_BATTERIES, 1);
    }

    public void TapOnHeapItem()
    {
        heapTaps = heapTaps + 1;
    }

    /// <summary>
    /// Handles a drop of trashObject on binObject; isFull tells whether the bin has room.
    /// </summary>
    private void VerifyTypes(GameObject binObject, GameObject trashObject, bool isFull)
    {
        var bin = binObject.GetComponent<Bin>();
        var trash = trashObject.GetComponent<TrashItem>();
        // Includes trashObject's own TrashItem along with any stacked children.
        var trashItems = trashObject.GetComponentsInChildren<TrashItem>();

        if (binObject != null && trashObject != null && trash != null)
        {

            // Toxic items end the round whatever the bin or its fill.
            if (trash.configurate.typeOfTrash == TrashType.Toxic)
            {
                gameEndWithToxic = true;
                // The ShowHUDScore below sees 0 lives and runs GameOver.
                lives = 0;
            }
            else if (bin.trashType == trash.configurate.typeOfTrash && isFull == false)
            {
                // A matching type with room pays score and coins for the whole stack.
                Score = Score + SumaScore(trashItems);
                Coins = Coins + SumaCoins(trashItems);
                GameCoins = GameCoins + SumaCoins(trashItems);
                AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.COLLECTED_COINS, SumaCoins(trashItems));
                // A stack advances the catch counters one item at a time through
                // ScenarioGame(int).
                if (trashItems.Length > 1)
                {
                    ScenarioGame(trashItems.Length);
                }
                else
                {
                    cathTrash++;
                    ScenarioGame();
                }
            }
            else
            {
                // A wrong bin, or the right bin when full, costs one life and, from level 1 on, a
                // slowdown.
                lives--;
                ShowTrashAlert();
                failCatch++;
                // Reaching here with a matching type means the bin was full.
                if (bin.trashType == trash.configurate.typeOfTrash)
                {
                    itemToFullBin = itemToFullBin + 1;
                }
            }
        }
        ShowHUDScore();
    }


    #endregion

    #region Show actions
    private void ShowHUDScore()
    {
        // Zero or fewer lives end the round; the label never shows a negative count.
        if (lives <= 0)
        {
            labelLives.text = "0";
            this.GameOver();
        }
        else
        {
            labelLives.text = lives.ToString();
        }
        labelScore.text = Score.ToString();
        labelCoins.text = Coins.ToString();
    }

    private void ShowTrashAlert()
    {
        TweenAlpha tweenAlpha = TweenAlpha.Begin(trashFail.gameObject, 0.3f, 0.35f);
        // One-shot: after the fade in to 0.35 alpha over 0.3 s, ResetTrashAlert fades the overlay
        // back out.
        EventDelegate.Add(tweenAlpha.onFinished, ResetTrashAlert, true);
        // SlowlyForError sends nothing at level 0.
        SlowlyForError(7);
    }

    private void ResetTrashAlert()
    {
        TweenAlpha.Begin(trashFail.gameObject, 0.3f, 0f);
    }
    #endregion

    #region Reset actions
    /// <summary>
    /// Puts every per-round value back to its start; runs on enable, disable and reload.
    /// </summary>
    void ResetValues()
    {
        lives = HeartsManager.Instance.GetLives();
        boxColliderGameOver.enabled = false;
        // Coins begins at the saved balance, while GameCoins and savedGameCoins begin at 0 so
        // SaveData counts only this round's earnings.
        Coins = PlayerInfo.Instance.Balance;
        GameCoins = 0;
        savedGameCoins = 0;
        Score = 0;
        cathTrash = 0;
        level = 0;
        currentStateGame = GameState.Play;
        // The first toxic and heap requests come when count reaches the configured frequency; with
        // a frequency of 15 that is the 15th catch.
        nextEveryHeap = GameSettings.Instance.heapSpawnFrequency;
        nextEveryToxic = GameSettings.Instance.toxicItemSpawnFrequency;
        count = 0;
        countOfLevev = GameSettings.Instance.levelConfig.Count;
        Time.timeScale = 1;
        failCatch = 0;
        binReloaded = 0;
        itemToFullBin = 0;
        batteryTaps = 0;
        gameEndWithToxic = false;
        heapTaps = 0;

        // Allows one save-me popup in the new round.
        showSaveMePopup = true;
        showPopupSaveMe = false;
    }

    /// <summary>
    /// Starts a new round without leaving the scene.
    /// </summary>
    public void OnReloadScene()
    {
        Time.timeScale = 1;
        // A round that ended in game over was counted by WaitAndGameOver.
        if (currentStateGame != GameState.GameOver)
            PlayerInfo.Instance.GamesPlayed++;
        // Saving before ResetValues keeps the finished round's score and coins.
        SaveData();
        ResetValues();
        ShowHUDScore();
        Messenger.Broadcast("ReloadScene");
    }

    void Collider2DActive(bool isActive)
    {
        boxColliderGameOver.enabled = true;
    }
    #endregion

    #region Game Over
    /// <summary>
    /// Like GameOver() but skips the save-me check and waits timeGameOver real seconds; false does
    /// nothing.
    /// </summary>
    public void GameOver(bool isGameOver, float timeGameOver)
    {
        if (isGameOver == true)
        {
            Messenger.Broadcast("UnderGameOver");
            SaveData();
            currentStateGame = GameState.GameOver;
            GameSoundManager.Instance.PlaySound("Game_complete");
            Collider2DActive(false);
            SetAnaliticsParametrs();
            StartCoroutine(WaitAndGameOver(timeGameOver));
            // Set after StartCoroutine; WaitAndGameOver measures real time, so it still finishes
            // while time is frozen.
            Time.timeScale = 0;
        }
    }

    private void GameOver()
    {
        // A true result means the save-me popup is open or has just opened, and the round stays
        // alive.
        if (CheckBestScore() == false)
        {
            Messenger.Broadcast("UnderGameOver");
            SaveData();
            currentStateGame = GameState.GameOver;
            GameSoundManager.Instance.PlaySound("Game_complete");
            Collider2DActive(false);
            SetAnaliticsParametrs();
            StartCoroutine(WaitAndGameOver(1.5f));
            Time.timeScale = 0;
        }
    }
    #endregion

    #region Analitics
    private void SetAnaliticsParametrs()
    {
        // Seconds since startTimeGame was set in OnEnable, rounded to a whole number; 83.6 becomes
        // 84.
        ParametrProcessor.GameDurationSec = Math.Round((DateTime.Now - startTimeGame).TotalSeconds);
        ParametrProcessor.UserScore = Score;
        ParametrProcessor.UserCoinsPerSession = GameCoins;
        ParametrProcessor.ItemsCatch = cathTrash;
        ParametrProcessor.BinSentToReload = binReloaded;
        ParametrProcessor.ItemsMissed = failCatch;
        ParametrProcessor.ItemsToFullBin = itemToFullBin;
        ParametrProcessor.BatteryTaps = batteryTaps;
        ParametrProcessor.GameEndWithBattery = gameEndWithToxic;
        ParametrProcessor.HeapTaps = heapTaps;
    }
    #endregion

    /// <summary>
    /// Saving on pause keeps progress if the app is closed in the background; savedGameCoins stops
    /// a later save from counting the same coins twice.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            SaveData();
        }
    }

    /// <summary>
    /// Also runs when the app pauses, so it can run more than once per round; each run adds to
    /// BalanceInGames only the coins earned since the last. Passing -1 as the best score means
    /// there is no new record.
    /// </summary>
    public void SaveData()
    {
        // Both record checks compare against the best score before SetData runs.
        if (Score > PlayerInfo.Instance.BestScore)
        {
            LeaderBoardsManager.Instance.OnAddScoreToLeaderBoard(Score);
        }
        // Example: with GameCoins 30 and 10 already saved, BalanceInGames grows by 20.
        PlayerInfo.Instance.SetData(Coins, PlayerInfo.Instance.BalanceInGames + GameCoins - savedGameCoins, Score,
            Score > PlayerInfo.Instance.BestScore ? Score : -1, GameCoins);
        savedGameCoins = GameCoins;
    }

    #region Game logic
    /// <summary>
    /// Counts one catch toward the spawn schedule, then raises the level when the cumulative catch
    /// total equals the next level's catchCount.
    /// </summary>
    private void ScenarioGame()
    {
        EveryCautch();
        // On the last level catchNeed keeps its last value, which cathTrash has already reached,
        // so the equality below never holds again.
        if (level + 1 < countOfLevev)
        {
            catchNeed = GameSettings.Instance.levelConfig[level + 1].catchCount;
        }
        if (cathTrash == catchNeed)
        {
            // level += 1 yields the new level, so that level's speed and quantity are broadcast.
            SetNewSpeedAndQuantity(level += 1);
        }
    }

    /// <summary>
    /// Steps through each item so no level threshold is skipped: at 8 catches with a threshold of
    /// 10, a stack of 3 still levels up at 10. The parameter hides the count field.
    /// </summary>
    private void ScenarioGame(int count)
    {
        for (int i = count; i > 0; i--)
        {
            cathTrash++;
            ScenarioGame();
        }
    }


    void SetNewSpeedAndQuantity(int index)
    {
        Messenger.Broadcast<float>("SpeedUp", GameSettings.Instance.levelConfig[index].speed);
        Messenger.Broadcast<int>("RandomChange", GameSettings.Instance.levelConfig[index].quantity);
    }

    void SlowlyForError(float change)
    {
        if (level != 0)
        {
            Messenger.Broadcast<float>("ErrorSpeed", change);
        }
    }

    /// <summary>
    /// Uses equality, so each request fires once per step of the frequency: with 15 it fires at 15,
    /// 30 and 45.
    /// </summary>
    private void EveryCautch()
    {
        count++;
        if (count == nextEveryToxic)
        {
            nextEveryToxic += GameSettings.Instance.toxicItemSpawnFrequency;
            TrashItemManager.Instance.isMakeToxic = true;
        }
        if (count == nextEveryHeap)
        {
            nextEveryHeap += GameSettings.Instance.heapSpawnFrequency;
            TrashItemManager.Instance.isMakeHeap = true;
        }
    }
    #endregion

    #region is? actions
    /// <summary>
    /// Returns true to delay game over, either because the popup is already up in Pause or because
    /// it opens now.
    /// </summary>
    private bool CheckBestScore()
    {
        int bestScore = PlayerInfo.Instance.BestScore;
        if (showPopupSaveMe == true && currentStateGame == GameState.Pause)
        {
            return true;
        }

        // bestScore > 0 guards the division. Best 1000 and score 900 give a gap of 100 and 100 -
        // 90000/1000 = 10 percent; the gap must lie inside the refill range and the percent above
        // 0 and at most scorePercentToNewRecord. Integer division truncates, so 999 of 1000 gives
        // 1.
        if (showSaveMePopup == true && bestScore > 0 &&
            bestScore - Score >= GameSettings.Instance.minLifeRefillScore &&
            bestScore - Score <= GameSettings.Instance.maxLifeRefillScore && 100 - Score * 100 / bestScore <= GameSettings.Instance.scorePercentToNewRecord
            && 100 - Score * 100 / bestScore > 0)
        {
            currentStateGame = GameState.Pause;
            showPopupSaveMe = true;
            Time.timeScale = 0;
            // -1 means the key was never written, so it is seeded with the configured number of
            // free restores.
            if (PlayerPrefsExt.GetInt("RestoreLivesFreeTimesAtStart", -1) == -1)
            {
                PlayerPrefsExt.SetInt("RestoreLivesFreeTimesAtStart", GameSettings.Instance.restoreLivesFreeTimesAtStart);
                PlayerPrefsExt.Save();
            }
            else
                if (PlayerPrefsExt.GetInt("RestoreLivesFreeTimesAtStart", -1) == 0 && timeStartForRestoreSaveMe != DateTime.MinValue)
            {
                // With no free restores left and a cooldown running, one free restore returns once
                // restoreLivesFreeTimer seconds have passed.
                if ((DateTime.Now - timeStartForRestoreSaveMe).TotalSeconds >= GameSettings.Instance.restoreLivesFreeTimer)
                {
                    PlayerPrefsExt.SetInt("RestoreLivesFreeTimesAtStart", 1);
                    PlayerPrefsExt.Save();
                }
            }
            PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), save_MePopup));
            // Cleared after opening, so the round shows no second popup unless the multi-popup
            // setting is on.
            showSaveMePopup = false;
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Adds lives, refreshes the HUD and resumes after 0.4 s of real time.
    /// </summary>
    public void RestoreLives(int live)
    {
        lives += live;
        ShowHUDScore();
        Instance.ResumeGame(0.4f);
    }

    #region Added score

    private void ShowAddedScore(int score)
    {
        // A hidden label starts a new animation; a visible one only changes its text.
        if (addedScore.gameObject.activeSelf == false)
        {
            addedScore.gameObject.SetActive(true);
            addedScore.alpha = 1;
            addedScore.enabled = true;
            addedScore.text = "+" + score;
            addedScore.transform.localPosition = new Vector3(endPositionForAddScore.x, endPositionForAddScore.y - deltaDown);
            oldScore = score;
            EventDelegate.Add(TweenPosition.Begin(addedScore.gameObject, showTimeAddedScore, endPositionForAddScore).onFinished, DisableAddedScore, true);
            // ignoreTimeScale false makes the fade stop while time is frozen.
            TweenAlpha.Begin(addedScore.gameObject, showTimeAddedScore, alphaDown).ignoreTimeScale = false;
        }
        else
        {
            // Shows this amount added to the one that started the current animation.
            addedScore.text = "+" + (score + oldScore);
        }
    }

    private void DisableAddedScore()
    {
        addedScore.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// The delay is real time because the game sits at timeScale 0 while waiting.
    /// </summary>
    public void ResumeGame(float sec)
    {
        second = sec;
        StartCoroutine(WaitAfterResume());
    }

    private IEnumerator WaitAfterResume()
    {
        var start = Time.realtimeSinceStartup;
        // realtimeSinceStartup keeps advancing when timeScale is 0, so the wait ends.
        while (Time.realtimeSinceStartup < start + second)
        {
            yield return null;
        }
        Time.timeScale = 1;
        currentStateGame = GameState.Play;
    }

    private IEnumerator WaitAndGameOver(float sec)
    {
        // The game-over round is counted here, which is why OnReloadScene skips counting it.
        PlayerInfo.Instance.GamesPlayed++;
        var start = Time.realtimeSinceStartup;
        Time.timeScale = 0;
        while (Time.realtimeSinceStartup < start + sec)
        {
            yield return null;
        }
        Messenger.Broadcast("GameOver");
        // "GameOverEvent" goes out only while the GAME_OVER_TRACKED key is unsaved, and only for a
        // round whose PlayerInfo score reaches gamePlayedMinScore.
        if (PlayerPrefsExt.GetInt("GAME_OVER_TRACKED", -1) == -1 && PlayerInfo.Instance.Score >= GameSettings.Instance.gamePlayedMinScore)
        {
            Messenger.Broadcast("GameOverEvent");
            PlayerPrefsExt.SetInt("GAME_OVER_TRACKED", 1);
            PlayerPrefsExt.Save();
        }
    }
    #endregion
}
