using System.Collections;
using System.Collections.Generic;

public static partial class MiniJsonExtensions {
	/// <summary>
	/// One new T per entry, each filled by FromJson from that entry's Hashtable.
	/// </summary>
	public static List<T> toList<T>(this ArrayList list) where T : JsonInterface, new() {
		List<T> result = new List<T>();
		foreach(Hashtable json in list) {
			T item = new T();
			item.FromJson(json);
			result.Add(item);
		}
		return result;
	}
}
