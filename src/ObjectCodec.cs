using System;
using SimpleJSON;

/// <summary>
/// Turns one kind of value into JSON and back, for JsonEngineCodec.
/// </summary>
public interface ObjectCodec
{
	/// <summary>The value as JSON, or null to leave it out of the saved state.</summary>
	JSONNode encode(object value);

	/// <summary>
	/// Lays the data over current, the fresh engine's value of the type (null when it has none),
	/// and gives the value to keep.
	/// </summary>
	object decode(JSONNode data, Type type, object current);
}
