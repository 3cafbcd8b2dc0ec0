using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A promotion tile shown on the main menu between startTime and endTime: a picture per language
/// (images, a JSON object of language code to URL), a link and a background colour.
/// </summary>
[Serializable]
public class Promo
{
	public int id;

	public string campaign;

	public Color colour;

	public JSONNode images;

	public string link;

	/// <summary>
	/// Whether link is fetched for the address to open, rather than opened itself.
	/// </summary>
	public bool redirects;

	public DateTime startTime;

	public DateTime endTime;

	/// <summary>
	/// The picture for the current language, chosen by selectImageUrl.
	/// </summary>
	public string imageUrl;

	public Promo()
	{
	}

	/// <summary>
	/// A row of the promos table (settings.db).
	/// </summary>
	public Promo(DataRow row)
	{
		id = DBScript.toInt(row["id"]);
		campaign = DBScript.toStr(row["campaign"]);
		colour = STCommon.HexToRGB(DBScript.toStr(row["colour"]) ?? "FFFFFF");
		images = JSON.Parse(DBScript.toStr(row["imageJson"]) ?? "{}");
		link = DBScript.toStr(row["link"]);
		redirects = DBScript.toBool(row["redirects"]);
		startTime = timestamp.unixTimeStampToDateTime((uint)DBScript.toDouble(row["startTime"]));
		endTime = timestamp.unixTimeStampToDateTime((uint)DBScript.toDouble(row["endTime"]));
	}

	/// <summary>
	/// A promo as the server lists it: campaign, colour (hex), images, link, redirects, startTime
	/// and endTime (unix seconds).
	/// </summary>
	public Promo(JSONNode node)
	{
		campaign = node["campaign"].Value;
		colour = STCommon.HexToRGB(string.IsNullOrEmpty(node["colour"].Value) ? "FFFFFF" : node["colour"].Value);
		images = node["images"];
		link = node["link"].Value;
		redirects = node["redirects"].AsBool;
		startTime = timestamp.unixTimeStampToDateTime((uint)node["startTime"].AsDouble);
		endTime = timestamp.unixTimeStampToDateTime((uint)node["endTime"].AsDouble);
	}

	/// <summary>
	/// Picks the picture of the strings store's language, else the English one.
	/// </summary>
	public virtual void selectImageUrl(StringsStoreSqlite stringsStore)
	{
		string language = (stringsStore != null) ? stringsStore.getDeviceLanguage() : null;
		imageUrl = null;
		if (images != null && !string.IsNullOrEmpty(language))
			imageUrl = images[language].Value;
		if (string.IsNullOrEmpty(imageUrl) && images != null)
			imageUrl = images["en"].Value;
	}
}
