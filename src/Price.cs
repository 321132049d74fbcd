using System;
using System.Collections;

/// <summary>
/// A real-money price; quantity 0 means the product has none.
/// </summary>
public class Price : JsonInterface {
	public float quantity;

	public override void FromJson(Hashtable json) {
		if(json.Contains("quantity"))
			quantity = Convert.ToSingle(json["quantity"]);
	}

	public override void ToJsonObject(Hashtable json) {
		json["quantity"] = quantity;
	}
}
