/*
 * Holds one trash type's score, coins, sprite, shop sku and type, read from and written to a
 * Hashtable with short keys. FromJson changes only fields whose key is present; ToJsonObject
 * writes four keys: s, c, sp and in.
 */
using UnityEngine;
using System;
using System.Collections;

public class TrashItemConfig : JsonInterface
{
    #region Variables

    public int score;

    public int coins;

    public TrashType typeOfTrash;

    public string spriteName;

    public string sku;

    public bool isInShop = true;
    #endregion

    #region Methods

    public override void FromJson(Hashtable json)
    {
        if(json.Contains("s"))
        score = (int)json["s"];
        if (json.Contains("c"))
        coins = (int)json["c"];
        if (json.Contains("sp"))
        spriteName = (string)json["sp"];
        if (json.Contains("k"))
        sku = (string)json["k"];
        // Any value but 1 reads as false; the (int) casts need boxed ints.
        if (json.Contains("in"))
        isInShop = (int)json["in"] == 1;
        // Enum.Parse throws on a name that TrashType lacks.
        if (json.Contains("t"))
        typeOfTrash = (TrashType)Enum.Parse(typeof(TrashType), (string)json["t"]);
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["s"] = score;
        json["c"] = coins;
        json["sp"] = spriteName;
        json["in"] = isInShop ? 1 : 0;
    }
    #endregion
}
