using System;
using System.Reflection;
using SimpleJSON;

/// <summary>
/// Writes a plain value (a point, a vector, a score record) as its public number, bool, string and
/// enum fields, and reads it back into the fresh value, or a new one when there is none. Works on
/// structs too: decode gives the filled copy.
/// </summary>
[Serializable]
public class ReflectionObjectCodec : ObjectCodec
{
	public virtual JSONNode encode(object value)
	{
		JSONClass data = new JSONClass();
		foreach (FieldInfo field in JsonEngineCodec.savedFields(value.GetType()))
		{
			JSONNode node = JsonEngineCodec.encodePlain(field.GetValue(value));
			if (node != null)
				data.Add(field.Name, node);
		}
		return data;
	}

	public virtual object decode(JSONNode data, Type type, object current)
	{
		object target = current != null ? current : Activator.CreateInstance(type);
		foreach (FieldInfo field in JsonEngineCodec.savedFields(target.GetType()))
		{
			JSONNode node = data[field.Name];
			if (node != null)
				field.SetValue(target, JsonEngineCodec.decodePlain(node, field.FieldType, field.GetValue(target)));
		}
		return target;
	}
}
