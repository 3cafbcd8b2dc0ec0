using System;
using SimpleJSON;

/// <summary>
/// Leaves a type out of the saved state: the fresh engine's value is kept as built from the
/// config.
/// </summary>
[Serializable]
public class NullCodec : ObjectCodec
{
	public virtual JSONNode encode(object value)
	{
		return null;
	}

	public virtual object decode(JSONNode data, Type type, object current)
	{
		return current;
	}
}
