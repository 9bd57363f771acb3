using System;
using System.Collections.Generic;

/// <summary>
/// Process-wide publish/subscribe keyed by event name (the names are the constants in
/// ConnectionManager.cs). Listeners run in the order they registered; a listener registered twice
/// runs twice.
/// </summary>
public static class GlobalEvents
{
	private static Dictionary<string, List<Action<GlobalEventObject>>> mListeners = new Dictionary<string, List<Action<GlobalEventObject>>>();

	public static void RegisterEvent(string aEventName, Action<GlobalEventObject> aCallback)
	{
		List<Action<GlobalEventObject>> lListeners;
		if (!mListeners.TryGetValue(aEventName, out lListeners))
		{
			lListeners = new List<Action<GlobalEventObject>>();
			mListeners.Add(aEventName, lListeners);
		}
		lListeners.Add(aCallback);
	}

	public static void UnregisterEvent(string aEventName, Action<GlobalEventObject> aCallback)
	{
		UnregisterEvent(aEventName, aCallback, false);
	}

	/// <summary>
	/// Removes one registration of aCallback, or every registration of it when aAllOccurrences is
	/// true. A callback that is not registered is ignored.
	/// </summary>
	public static void UnregisterEvent(string aEventName, Action<GlobalEventObject> aCallback, bool aAllOccurrences)
	{
		List<Action<GlobalEventObject>> lListeners;
		if (!mListeners.TryGetValue(aEventName, out lListeners))
		{
			return;
		}
		if (aAllOccurrences)
		{
			lListeners.RemoveAll(lListener => lListener == aCallback);
		}
		else
		{
			lListeners.Remove(aCallback);
		}
	}

	/// <summary>
	/// Calls every listener of aEventName with the given arguments. Listeners added or removed by a
	/// listener take effect from the next dispatch.
	/// </summary>
	public static void Dispatch(string aEventName, params object[] aParameters)
	{
		List<Action<GlobalEventObject>> lListeners;
		if (!mListeners.TryGetValue(aEventName, out lListeners))
		{
			return;
		}
		GlobalEventObject lEvent = new GlobalEventObject(aParameters);
		foreach (Action<GlobalEventObject> lListener in lListeners.ToArray())
		{
			lListener(lEvent);
		}
	}
}
