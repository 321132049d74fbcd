/*
 * Moves a catalogue product to and from a Hashtable of JSON values. FromJson sets only the keys
 * present, so absent keys keep their current values, and it reads externalPrice into the existing
 * Price object. ToJsonObject writes every field, null ones included, with externalPrice as a
 * nested table and items as a list of tables.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One catalogue entry. The sku says what it is ("bin", "heart", "item", "coins", "noads"); a
/// product with neither internalPrice (coins) nor externalPrice (real money) is owned from the start.
/// </summary>
public class Product : JsonInterface {
	public string sku;
	public string title;
	public string description;
	public string image;
	public string subType;
	public int internalPrice;
	public Price externalPrice = new Price();
	public string price_currency;
	public int qty;
	public List<Item> items = new List<Item>();

	public override void FromJson(Hashtable json) {
		if(json.Contains("sku"))
			sku = (string)json["sku"];
		if(json.Contains("title"))
			title = (string)json["title"];
		if(json.Contains("description"))
			description = (string)json["description"];
		if(json.Contains("image"))
			image = (string)json["image"];
		if(json.Contains("subType"))
			subType = (string)json["subType"];
		if(json.Contains("internalPrice"))
			internalPrice = (int)json["internalPrice"];
		if(json.Contains("externalPrice"))
			externalPrice.FromJson((Hashtable)json["externalPrice"]);
		if(json.Contains("price_currency"))
			price_currency = (string)json["price_currency"];
		if(json.Contains("qty"))
			qty = (int)json["qty"];
		if(json.Contains("items"))
			items = ((ArrayList)json["items"]).toList<Item>();
	}

	public override void ToJsonObject(Hashtable json) {
		json["sku"] = sku;
		json["title"] = title;
		json["description"] = description;
		json["image"] = image;
		json["subType"] = subType;
		json["internalPrice"] = internalPrice;
		Hashtable price = new Hashtable();
		externalPrice.ToJsonObject(price);
		json["externalPrice"] = price;
		json["price_currency"] = price_currency;
		json["qty"] = qty;
		ArrayList list = new ArrayList();
		foreach(Item item in items) {
			Hashtable itemJson = new Hashtable();
			item.ToJsonObject(itemJson);
			list.Add(itemJson);
		}
		json["items"] = list;
	}
}
