using System;
using SimpleJSON;

/// <summary>
/// Saves an entity's Audio by its volume; the audio source it plays through is the fresh
/// engine's.
/// </summary>
[Serializable]
public class AudioComponentCodec : ObjectCodec
{
	public virtual JSONNode encode(object value)
	{
		JSONClass data = new JSONClass();
		data.Add("volume", new JSONData(((Audio)value).volume));
		return data;
	}

	public virtual object decode(JSONNode data, Type type, object current)
	{
		if (data["volume"] != null)
			((Audio)current).volume = data["volume"].AsDouble;
		return current;
	}
}
