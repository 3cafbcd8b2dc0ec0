using System;
using System.Collections.Generic;

/// <summary>
/// Looks up the text for a strings key. The last store made answers the static Get, whose answers
/// are cached until clearCache (App clears it on every view change).
/// </summary>
[Serializable]
public class StringsStore
{
	[NonSerialized]
	private static StringsStore current;

	[NonSerialized]
	private static Dictionary<string, string> cache = new Dictionary<string, string>();

	public StringsStore()
	{
		current = this;
		clearCache();
	}

	/// <summary>
	/// The text for id; the base store has none and gives the key back.
	/// </summary>
	public virtual string retrieve(string id)
	{
		return id;
	}

	public static string Get(string id)
	{
		if (id == null)
			return null;
		string text;
		lock (cache)
		{
			if (cache.TryGetValue(id, out text))
				return text;
		}
		text = (current != null) ? current.retrieve(id) : id;
		lock (cache)
		{
			cache[id] = text;
		}
		return text;
	}

	public static void clearCache()
	{
		lock (cache)
		{
			cache.Clear();
		}
	}
}
