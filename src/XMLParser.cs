using System;
using System.Linq;
using System.Xml.Linq;
using Boo.Lang;

/// <summary>
/// Reads XML text into Hashes: Parse gives a Hash holding the root element under its name. An
/// element is a Hash of its attributes by name, its text under "_text", and its child elements
/// under their names, as a UnityScript Array of element Hashes in document order.
/// </summary>
[Serializable]
public class XMLParser
{
	public virtual Hash Parse(string xml)
	{
		XElement root = XDocument.Parse(xml).Root;
		Hash result = new Hash();
		result[root.Name.LocalName] = element(root);
		return result;
	}

	private Hash element(XElement xml)
	{
		Hash node = new Hash();
		foreach (XAttribute attribute in xml.Attributes())
			node[attribute.Name.LocalName] = attribute.Value;
		node["_text"] = string.Concat(xml.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
		foreach (XElement child in xml.Elements())
		{
			string name = child.Name.LocalName;
			if (!(node[name] is UnityScript.Lang.Array))
				node[name] = new UnityScript.Lang.Array();
			((UnityScript.Lang.Array)node[name]).Add(element(child));
		}
		return node;
	}
}
