// Stand-in for the MiniJSON plugin's string extensions: the parsing is handed to System.Text.Json;
// objects become Hashtable, arrays ArrayList, whole numbers boxed int, other numbers double, then
// strings, bools and null. (The game's own toList<T> is in src, same partial class.)
using System.Collections;
using System.Text.Json;

public static partial class MiniJsonExtensions
{
	public static ArrayList arrayListFromJson(this string json)
	{
		return Parse(json) as ArrayList;
	}

	public static Hashtable hashtableFromJson(this string json)
	{
		return Parse(json) as Hashtable;
	}

	static object Parse(string json)
	{
		using (JsonDocument doc = JsonDocument.Parse(json))
			return ToObject(doc.RootElement);
	}

	static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = ToObject(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.Number:
				int whole;
				if (e.TryGetInt32(out whole))
					return whole;
				return e.GetDouble();
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
