// Stand-in for the Messenger message hub the scripts share: listeners kept per message name and
// called in the order they were added, for the Callback signature they were added with.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public static class Messenger
{
	static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	static void Add(string eventType, Delegate handler)
	{
		List<Delegate> list;
		if (!listeners.TryGetValue(eventType, out list))
			listeners[eventType] = list = new List<Delegate>();
		list.Add(handler);
	}

	static void Remove(string eventType, Delegate handler)
	{
		List<Delegate> list;
		if (listeners.TryGetValue(eventType, out list))
			list.Remove(handler);
	}

	// A copy, so listeners may add or remove listeners while the broadcast runs.
	static Delegate[] Get(string eventType)
	{
		List<Delegate> list;
		return listeners.TryGetValue(eventType, out list) ? list.ToArray() : new Delegate[0];
	}

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		// This stub silently skips a listener added under this name with another Callback
		// signature. The Messenger it imitates throws when such a listener is added and when a
		// broadcast's signature does not match.
		foreach (Delegate d in Get(eventType)) { Callback c = d as Callback; if (c != null) c(); }
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		foreach (Delegate d in Get(eventType)) { Callback<T> c = d as Callback<T>; if (c != null) c(arg1); }
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		foreach (Delegate d in Get(eventType)) { Callback<T, U> c = d as Callback<T, U>; if (c != null) c(arg1, arg2); }
	}

	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
	{
		foreach (Delegate d in Get(eventType)) { Callback<T, U, V> c = d as Callback<T, U, V>; if (c != null) c(arg1, arg2, arg3); }
	}
}
