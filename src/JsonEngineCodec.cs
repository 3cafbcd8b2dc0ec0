using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Saves a match engine's state as JSON text and lays it back over a freshly built engine of the
/// same match. The text holds each entity (by name, in order) with its components by type name;
/// a component is written by the codec registered for its type or, without one, as its public
/// fields. A field value is written by its type's codec, or as itself when it is a number, bool,
/// string or enum; anything else (Unity objects, references) is left to the fresh engine.
/// </summary>
[Serializable]
public class JsonEngineCodec
{
	private Dictionary<Type, ObjectCodec> codecs = new Dictionary<Type, ObjectCodec>();

	/// <summary>
	/// Uses the codec for the types and their subclasses.
	/// </summary>
	public virtual void addCustomCodec(ObjectCodec codec, Type[] types)
	{
		foreach (Type type in types)
			codecs[type] = codec;
	}

	public virtual string encodeEngine(Engine engine)
	{
		JSONArray entities = new JSONArray();
		foreach (Transform child in engine.entityParent.transform)
		{
			JSONClass components = new JSONClass();
			foreach (Component component in child.gameObject.GetComponents(typeof(Component)))
			{
				string key = component.GetType().Name;
				// Only the first component of a type is kept.
				if (components[key] != null)
					continue;
				ObjectCodec codec = codecFor(component.GetType());
				JSONNode data = codec != null ? codec.encode(component) : encodeFields(component);
				if (data != null)
					components.Add(key, data);
			}
			JSONClass entity = new JSONClass();
			entity.Add("name", new JSONData(child.name));
			entity.Add("components", components);
			entities.Add(entity);
		}
		JSONClass root = new JSONClass();
		root.Add("entities", entities);
		return root.ToString();
	}

	/// <summary>
	/// Each saved entity goes over the fresh entity of the same name (the n-th of that name for
	/// the n-th saved one); saved entities or components the fresh engine lacks are skipped.
	/// </summary>
	public virtual void decodeOverEngine(string state, Engine engine)
	{
		JSONNode root = JSON.Parse(state);
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (JSONNode entity in root["entities"].Children)
		{
			string name = entity["name"].Value;
			int index;
			seen.TryGetValue(name, out index);
			seen[name] = index + 1;
			GameObject target = findEntity(engine, name, index);
			if (target == null)
				continue;
			JSONNode components = entity["components"];
			foreach (Component component in target.GetComponents(typeof(Component)))
			{
				JSONNode data = components[component.GetType().Name];
				if (data == null)
					continue;
				ObjectCodec codec = codecFor(component.GetType());
				if (codec != null)
					codec.decode(data, component.GetType(), component);
				else
					decodeFields(data, component);
			}
		}
	}

	private static GameObject findEntity(Engine engine, string name, int index)
	{
		foreach (Transform child in engine.entityParent.transform)
			if (child.name == name && index-- == 0)
				return child.gameObject;
		return null;
	}

	private ObjectCodec codecFor(Type type)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			ObjectCodec codec;
			if (codecs.TryGetValue(t, out codec))
				return codec;
		}
		return null;
	}

	/// <summary>
	/// The object's public fields, each through its codec or as a plain value.
	/// </summary>
	public virtual JSONClass encodeFields(object value)
	{
		JSONClass data = new JSONClass();
		foreach (FieldInfo field in savedFields(value.GetType()))
		{
			JSONNode node = encodeValue(field.GetValue(value));
			if (node != null)
				data.Add(field.Name, node);
		}
		return data;
	}

	public virtual void decodeFields(JSONNode data, object target)
	{
		foreach (FieldInfo field in savedFields(target.GetType()))
		{
			JSONNode node = data[field.Name];
			if (node != null)
				field.SetValue(target, decodeValue(node, field.FieldType, field.GetValue(target)));
		}
	}

	public virtual JSONNode encodeValue(object value)
	{
		if (value == null)
			return null;
		ObjectCodec codec = codecFor(value.GetType());
		return codec != null ? codec.encode(value) : encodePlain(value);
	}

	public virtual object decodeValue(JSONNode data, Type type, object current)
	{
		ObjectCodec codec = codecFor(current != null ? current.GetType() : type);
		return codec != null ? codec.decode(data, type, current) : decodePlain(data, type, current);
	}

	/// <summary>
	/// The public instance fields worth saving: not readonly, not [NonSerialized], not the engine's
	/// own (Component, MonoBehaviour).
	/// </summary>
	public static List<FieldInfo> savedFields(Type type)
	{
		List<FieldInfo> fields = new List<FieldInfo>();
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (!field.IsInitOnly && !field.IsNotSerialized && !field.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour)))
				fields.Add(field);
		return fields;
	}

	/// <summary>
	/// A number, bool, string or enum as JSON; null for any other value.
	/// </summary>
	public static JSONNode encodePlain(object value)
	{
		if (value is string)
			return new JSONData((string)value);
		if (value is bool)
			return new JSONData((bool)value);
		if (value is Enum)
			return new JSONData(value.ToString());
		if (value == null || !value.GetType().IsPrimitive || value is char || value is IntPtr || value is UIntPtr)
			return null;
		double number = Convert.ToDouble(value);
		// JSON has no NaN or infinity; such a value is left to the fresh engine.
		return double.IsNaN(number) || double.IsInfinity(number) ? null : new JSONData(number);
	}

	/// <summary>
	/// The saved plain value as the type; current when the type is not a plain one.
	/// </summary>
	public static object decodePlain(JSONNode data, Type type, object current)
	{
		if (type == typeof(string))
			return data.Value;
		if (type == typeof(bool))
			return data.AsBool;
		if (type.IsEnum)
			return Enum.Parse(type, data.Value);
		if (type.IsPrimitive && type != typeof(char) && type != typeof(IntPtr) && type != typeof(UIntPtr))
			return Convert.ChangeType(data.AsDouble, type);
		return current;
	}
}
