/*
 * Holds the data of one bin item and maps it to and from a JSON hashtable with short keys.
 * FromJson sets only the fields whose keys are present, and ToJsonObject writes only the sprite
 * and the shop flag.
 */
using UnityEngine;
using System.Collections;

public class BinItemConfig : JsonInterface {
	public TrashType typeOfTrash;
	public string spriteName;
	public string sku;
	public int capacity;
	public int plusCapacity;
	public bool isInShop = true;
	
	public override void FromJson (Hashtable json) {
		if (json.Contains("sp"))
			spriteName = (string)json["sp"];
		if (json.Contains("k"))
			sku = (string)json["k"];
		if (json.Contains ("in"))
			isInShop = ((int)json["in"])==1;
		if(json.Contains("t")) {
			typeOfTrash = (TrashType)System.Enum.Parse(typeof(TrashType), (string)json["t"]);
		}
		if(json.Contains("c")) {
			capacity = (int)json["c"];
		}
		if(json.Contains("pc")) {
			plusCapacity = (int)json["pc"];
		}
	}
	
	public override void ToJsonObject (Hashtable json) {
		json["sp"] = spriteName;
		json["in"] = isInShop?1:0;
		
	}
}
