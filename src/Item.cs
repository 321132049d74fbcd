using System.Collections;

/// <summary>
/// One thing a product gives: the sku of a bin or trash item config, or a quantity (lives, coins).
/// </summary>
public class Item : JsonInterface {
	public string sku;
	public int quantity;

	public override void FromJson(Hashtable json) {
		if(json.Contains("sku"))
			sku = (string)json["sku"];
		if(json.Contains("quantity"))
			quantity = (int)json["quantity"];
	}

	public override void ToJsonObject(Hashtable json) {
		json["sku"] = sku;
		json["quantity"] = quantity;
	}
}
