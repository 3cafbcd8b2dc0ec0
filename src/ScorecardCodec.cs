using System;
using SimpleJSON;

/// <summary>
/// Saves the between-games Scorecard component by its public fields, each written through the
/// engine codec so nested values use the same codecs as the rest of the engine.
/// </summary>
[Serializable]
public class ScorecardCodec : ObjectCodec
{
	private JsonEngineCodec engineCodec;

	public ScorecardCodec(JsonEngineCodec engineCodec)
	{
		this.engineCodec = engineCodec;
	}

	public virtual JSONNode encode(object value)
	{
		return engineCodec.encodeFields(value);
	}

	public virtual object decode(JSONNode data, Type type, object current)
	{
		engineCodec.decodeFields(data, current);
		return current;
	}
}
