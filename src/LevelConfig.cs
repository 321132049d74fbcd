/*
 * Classes that copy values between a parsed JSON Hashtable and typed fields, and back again. Each
 * FromJson assigns a field only when its key is present, and each ToJsonObject writes every field
 * under the same key FromJson reads. SettingConfig also holds lists of the smaller entry classes,
 * and each list is built from the ArrayList under its key through the toList extension. Int fields
 * are read with an unboxing cast, so the stored value must be boxed as an int. A key whose value
 * is null makes that unbox throw.
 */
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// Tuning for one level. A missing key leaves its field at its current value.
/// </summary>
public class LevelConfig : JsonInterface
{
    /// <summary>
    /// Read from the "Catch" key. The names differ, so searching the JSON for "catchCount" finds
    /// nothing.
    /// </summary>
    public int catchCount;
    public int quantity;
    /// <summary>
    /// Unlike the int fields, this is read through its string form, so it accepts a number of any
    /// boxed type.
    /// </summary>
    public float speed;

    /// <summary>
    /// The three keys are checked one by one. A table holding only "Speed" changes speed and leaves
    /// catchCount and quantity as they were.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        // Keys are case sensitive and must match the JSON as written.
        if(json.Contains("Catch"))
            catchCount = (int)json["Catch"];
        // ToString then Convert.ToSingle accepts a boxed int, long or double alike. For example, a
        // boxed 2 becomes "2" and then 2f, where an (int)-style unbox would throw for anything
        // that is not an int.
        if(json.Contains("Speed"))
            speed = Convert.ToSingle(json["Speed"].ToString());
        if(json.Contains("Quantity"))
            quantity = (int)json["Quantity"];
    }

    /// <summary>
    /// Existing entries under these keys in the passed table are overwritten. Speed goes in as a
    /// boxed float, which FromJson's ToString path reads back, and the two ints go in as boxed
    /// ints, which its unboxing casts accept.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["Catch"] = catchCount;
        json["Speed"] = speed;
        json["Quantity"] = quantity;
    }
}


/// <summary>
/// Points for one combo entry in the "ComboNames" array.
/// </summary>
public class ComboPointsConfig : JsonInterface
{
    public int comboPoints;
    /// <summary>
    /// A missing "ComboPoints" key leaves comboPoints unchanged, which is 0 on a freshly created
    /// object.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if(json.Contains("ComboPoints")) 
            comboPoints = (int)json["ComboPoints"];
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["ComboPoints"] = comboPoints;
    }
}

/// <summary>
/// One score-to-coins entry from the "ScoreCoinsBalanse" array. The keys here are lower case.
/// </summary>
public class ScoreCointsConfig : JsonInterface
{
    public int score;
    public int coins;

    /// <summary>
    /// Both keys are optional. An entry with only "score" keeps coins at its current value.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if(json.Contains("score"))
            score = (int)json["score"];
        if(json.Contains("coins"))
            coins = (int)json["coins"];
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["score"] = score;
        json["coins"] = coins;
    }
}

/// <summary>
/// One entry of the update popup table, holding only a repeat count.
/// </summary>
public class UpdatePopUpShowTable : JsonInterface
{
    public int repeat;
    /// <summary>
    /// A missing "repeat" key leaves repeat unchanged.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("repeat"))
            repeat = (int) json["repeat"];
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["repeat"] = repeat;
    }
}

/// <summary>
/// One entry of the "pushTimeDays" array, holding a day count.
/// </summary>
public class PushTimerDays : JsonInterface
{
    public int days;
    /// <summary>
    /// A missing "days" key leaves days unchanged.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("days"))
            days = (int)json["days"];
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["days"] = days;
    }
}

/// <summary>
/// Game-wide tuning. Several JSON keys differ from the field names: "AdTimeDelayAtStart" fills
/// adsFirstLaunchDelay, and "ComboNames" fills comboConfigs. Renaming a field therefore leaves the
/// file format unchanged, while renaming a key changes it.
/// </summary>
public class SettingConfig : JsonInterface
{
    public int toxicCoinsPrice;
    public int scorePercentToNewRecord;
    /// <summary>
    /// Filled from the "AdTimeDelayAtStart" key.
    /// </summary>
    public int adsFirstLaunchDelay;
    /// <summary>
    /// Filled from "AdTimeInterval", not from a key named after this field.
    /// </summary>
    public int adsCooldownDelay;
    public int adsGamesPlayedCount;
    public int adsRewardCoinsQuantity;
    public int pushTimerEnable;
    public int pushTimerTime;
    /// <summary>
    /// Starts as an empty list, so a JSON without "pushTimeDays" leaves an empty list here rather
    /// than null.
    /// </summary>
    public List<PushTimerDays> pushTimeDays = new List<PushTimerDays>();
    public int showRateUsAfterGame;
    public int showRateUsGap;
    public int toxicItemSpawnFrequency;
    public int heapSpawnFrequency;
    /// <summary>
    /// Filled from the "levels" key, with one LevelConfig per array entry.
    /// </summary>
    public List<LevelConfig> levelConfig = new List<LevelConfig>();
    public List<ComboPointsConfig> comboConfigs = new List<ComboPointsConfig>();
    /// <summary>
    /// Filled from "ScoreCoinsBalanse", spelled as written there.
    /// </summary>
    public List<ScoreCointsConfig> scoreCoinsConfig = new List<ScoreCointsConfig>();
    public List<UpdatePopUpShowTable> updatePopUpShowTable = new List<UpdatePopUpShowTable>();
    public int coinsWatchAd;
    public int showIAPDialog;
    public int chartBoostSessionStart;
    public int chartBoostDelayAtStart;
    public int chartboostAdTimeInterval;
    public int chartboostAdGamesPlayedCount;
    public int minLifeRefillScore; 
    public int maxLifeRefillScore;
    public int restoreLivesFreeTimesAtStart;
    public int restoreLivesFreeTimer;
    public int stepSpeed; 
    public int gamePlayedMinScore; 
    public int showMultiplaiSaveMePopup;

    /// <summary>
    /// Each list key replaces its whole list with a newly built one rather than appending to it.
    /// Its value must be an ArrayList, or the cast throws.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        // Every int field below uses the same unboxing cast and needs an int-boxed value. A key
        // absent from the JSON keeps the current value.
        if(json.Contains("ToxicCoinsPrice"))
            toxicCoinsPrice = (int)json["ToxicCoinsPrice"];
        if(json.Contains("ScorePercentToNewRecord"))
            scorePercentToNewRecord = (int)json["ScorePercentToNewRecord"];
        if(json.Contains("AdTimeDelayAtStart"))
            adsFirstLaunchDelay = (int)json["AdTimeDelayAtStart"];
        if(json.Contains("AdTimeInterval"))
            adsCooldownDelay = (int)json["AdTimeInterval"];
        if(json.Contains("AdGamesPlayedCount"))
            adsGamesPlayedCount = (int)json["AdGamesPlayedCount"];
        if(json.Contains("AdRewardCoinsQuantity"))
            adsRewardCoinsQuantity = (int)json["AdRewardCoinsQuantity"];
        if(json.Contains("PushTimerEnable"))
            pushTimerEnable = (int)json["PushTimerEnable"];
        if(json.Contains("PushTimerTime"))
            pushTimerTime = (int)json["PushTimerTime"];
        // Unlike the other keys, this one starts with a lower-case letter, matching the field
        // name.
        if (json.Contains("pushTimeDays"))
            pushTimeDays = ((ArrayList)json["pushTimeDays"]).toList<PushTimerDays>();
        if(json.Contains("ShowRateUsAfterGame"))
            showRateUsAfterGame = (int)json["ShowRateUsAfterGame"];
        if(json.Contains("ShowRateUsGap"))
            showRateUsGap = (int)json["ShowRateUsGap"];
        if (json.Contains("UpdatePopUpShowTable"))
            updatePopUpShowTable = ((ArrayList)json["UpdatePopUpShowTable"]).toList<UpdatePopUpShowTable>();
        // The JSON key "ComboNames" fills comboConfigs, and each entry yields only its ComboPoints
        // value.
        if(json.Contains("ComboNames"))
            comboConfigs = ((ArrayList)json["ComboNames"]).toList<ComboPointsConfig>();
        if(json.Contains("ScoreCoinsBalanse"))
            scoreCoinsConfig = ((ArrayList)json["ScoreCoinsBalanse"]).toList<ScoreCointsConfig>();
        if(json.Contains("ToxicItemSpawnFrequency"))
            toxicItemSpawnFrequency = (int)json["ToxicItemSpawnFrequency"];
        if(json.Contains("HeapSpawnFrequency"))
            heapSpawnFrequency = (int)json["HeapSpawnFrequency"];
        // Existing LevelConfig objects are discarded, so a level entry missing "Speed" gets the
        // new object's default of 0 rather than the speed that level had before.
        if(json.Contains("levels"))
            levelConfig = ((ArrayList)json["levels"]).toList<LevelConfig>();
        if(json.Contains("CoinsWatchAd"))
            coinsWatchAd = (int)json["CoinsWatchAd"];
        if(json.Contains("ShowIAPDialog"))
            showIAPDialog = (int)json["ShowIAPDialog"];
        if(json.Contains("ChartBoostSessionStart"))
            chartBoostSessionStart = (int)json["ChartBoostSessionStart"];
        if(json.Contains("ChartboostAdTimeDelayAtStart"))
            chartBoostDelayAtStart = (int)json["ChartboostAdTimeDelayAtStart"];
        if(json.Contains("ChartboostAdTimeInterval"))
            chartboostAdTimeInterval = (int)json["ChartboostAdTimeInterval"];
        if(json.Contains("ChartboostAdGamesPlayedCount"))
            chartboostAdGamesPlayedCount = (int)json["ChartboostAdGamesPlayedCount"];
        if(json.Contains("MinLifeRefillScore"))
            minLifeRefillScore = (int)json["MinLifeRefillScore"];
        if(json.Contains("MaxLifeRefillScore"))
            maxLifeRefillScore = (int)json["MaxLifeRefillScore"];
        // The order of these checks does not matter, because each key sets only its own field.
        if(json.Contains("RestoreLivesFreeTimer"))
            restoreLivesFreeTimer = (int)json["RestoreLivesFreeTimer"];
        if(json.Contains("RestoreLivesFreeTimesAtStart"))
            restoreLivesFreeTimesAtStart = (int)json["RestoreLivesFreeTimesAtStart"];
        if(json.Contains("StepSpeed"))
            stepSpeed = (int)json["StepSpeed"];
        if(json.Contains("GamePlayedMinScore"))
            gamePlayedMinScore = (int)json["GamePlayedMinScore"];
        if(json.Contains("ShowMultiplaiSaveMePopup"))
            showMultiplaiSaveMePopup = (int)json["ShowMultiplaiSaveMePopup"];
        
    }

    /// <summary>
    /// Uses the same key names FromJson reads. Lists are stored as the List objects themselves, not
    /// as ArrayLists of Hashtables.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        // Every field is written on each call, including fields that FromJson never received a key
        // for, so a default of 0 is written out as an explicit 0.
        json["ToxicCoinsPrice"] = toxicCoinsPrice;
        json["ScorePercentToNewRecord"] = scorePercentToNewRecord;
        json["AdTimeDelayAtStart"] = adsFirstLaunchDelay;
        json["AdTimeInterval"] = adsCooldownDelay;
        json["AdGamesPlayedCount"] = adsGamesPlayedCount;
        json["AdRewardCoinsQuantity"] = adsRewardCoinsQuantity;
        json["PushTimerEnable"] = pushTimerEnable;
        json["PushTimerTime"] = pushTimerTime;
        json["ShowRateUsAfterGame"] = showRateUsAfterGame;
        json["ShowRateUsGap"] = showRateUsGap;
        // The list objects themselves are placed in the table, so later changes to a list are also
        // seen through the table.
        json["UpdatePopUpShowTable"] = updatePopUpShowTable;
        json["ComboNames"] = comboConfigs;
        json["ScoreCoinsBalanse"] = scoreCoinsConfig;
        json["ToxicItemSpawnFrequency"] = toxicItemSpawnFrequency;
        json["HeapSpawnFrequency"] = heapSpawnFrequency;
        // The level list goes under "levels", the same key FromJson reads it from.
        json["levels"] = levelConfig;
        json["pushTimeDays"] = pushTimeDays;
        json["CoinsWatchAd"] = coinsWatchAd;
        json["ShowIAPDialog"] = showIAPDialog;
        json["ChartBoostSessionStart"] = chartBoostSessionStart;
        json["ChartboostAdTimeDelayAtStart"] = chartBoostDelayAtStart;
        json["ChartboostAdTimeInterval"] = chartboostAdTimeInterval;
        json["ChartboostAdGamesPlayedCount"] = chartboostAdGamesPlayedCount;
        json["MinLifeRefillScore"] = minLifeRefillScore;
        json["MaxLifeRefillScore"] = maxLifeRefillScore;
        json["RestoreLivesFreeTimer"] = restoreLivesFreeTimer;
        json["RestoreLivesFreeTimesAtStart"] = restoreLivesFreeTimesAtStart;
        json["StepSpeed"] = stepSpeed;
        json["GamePlayedMinScore"] = gamePlayedMinScore;
        // The key is written with the same spelling FromJson reads, so its value is found again
        // when a table in the input format is read back.
        json["ShowMultiplaiSaveMePopup"] = showMultiplaiSaveMePopup;
    }
}
