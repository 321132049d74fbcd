using System.Collections;

/// <summary>
/// Base of the config classes: each fills itself from one parsed JSON object and writes itself back.
/// </summary>
public abstract class JsonInterface {
	public abstract void FromJson(Hashtable json);
	public abstract void ToJsonObject(Hashtable json);
}
