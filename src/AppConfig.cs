using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Build configuration: server addresses, platform, languages and the in-app purchase ids.
/// </summary>
[Serializable]
public class AppConfig
{
	/// <summary>
	/// Set from the settings database when the settings store starts.
	/// </summary>
	[NonSerialized]
	public static string deviceId;

	/// <summary>
	/// Language codes in the order of App.SupportedLanguage: the app language index points into
	/// this list, and each code names its strings database ("en" opens en.db). The first is the
	/// fallback.
	/// </summary>
	[NonSerialized]
	public static readonly UnityScript.Lang.Array availableLanguages = new UnityScript.Lang.Array("en", "fr", "es", "pt", "de", "it");

	/// <summary>
	/// The store (Apple or Google) the build sells through and reports to the server: "ios" on an
	/// iPhone; every other platform runs as the Android build.
	/// </summary>
	public static string platform
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android"; }
	}

	/// <summary>
	/// The base address of the game server, from the setting GAME_SERVER (default
	/// http://127.0.0.1:5080/), always ending with '/'. Read anew each time.
	/// </summary>
	public static string serverDomain()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (string.IsNullOrEmpty(url))
			url = "http://127.0.0.1:5080/";
		return url.EndsWith("/") ? url : url + "/";
	}

	/// <summary>
	/// Where the server's API calls live: serverDomain() + "api/".
	/// </summary>
	public static string apiDomain()
	{
		return serverDomain() + "api/";
	}

	/// <summary>
	/// Where the static files (player and language databases, version lists, promos) are served
	/// from: the server's root, e.g. staticConfigsDomain() + "players.db".
	/// </summary>
	public static string staticConfigsDomain()
	{
		return serverDomain();
	}

	/// <summary>
	/// The folder downloaded pictures are kept in, inside the data folder.
	/// </summary>
	public static string pngCachePath
	{
		get { return STCommon.connectionString + "pngCache" + System.IO.Path.DirectorySeparatorChar; }
	}

	private const string storePrefix = "com.garteno.sticktennistour.";

	/// <summary>
	/// Game item id to store product id. Racquets, shoes and clothes are sold under the prefix
	/// and their id in lower case (the prefix PromotionBundleBase gives its packs); the energy
	/// tiles map to the three energy packs; a promotion pack, asked for as M_ or F_ and its name
	/// ("M_Propack"), maps to its pack for that gender. The free standard items are not sold.
	/// </summary>
	[NonSerialized]
	public static readonly Hashtable IAPIds = makeIAPIds();

	/// <summary>
	/// Store product id to the Adjust event token reported with its revenue: the product id
	/// without the store prefix.
	/// </summary>
	[NonSerialized]
	public static readonly Hashtable adjustIapTokens = makeAdjustIapTokens();

	private static Hashtable makeIAPIds()
	{
		Hashtable ids = new Hashtable();
		string[] items = { "sI135", "cheetah", "proPower", "proAccura", "ultimaGS5", "ultimaX900", "ultimaX900R", "stickReact", "stickSpeed", "stickResponders" };
		foreach (string item in items)
			ids[item] = storePrefix + item.ToLower();
		for (int i = 1; i <= 9; i++)
		{
			ids["M_" + i] = storePrefix + "m_" + i;
			ids["F_" + i] = storePrefix + "f_" + i;
		}
		ids["energyPack3"] = storePrefix + "energy_pack_1";
		ids["energyPack6"] = storePrefix + "energy_pack_2";
		ids["energyPack20"] = storePrefix + "energy_pack_3";
		foreach (string coach in new string[] { Id.semiProCoachId, Id.proCoachId, Id.expertCoachId })
			ids[coach] = storePrefix + "coach_" + coach.ToLower();
		string[] packs = { "Propack", "pro_pack_", "ElitePack", "elite_pack_", "DominatorPack", "dominator_pack_", "BeacherPack", "beacher_pack_" };
		for (int i = 0; i < packs.Length; i += 2)
		{
			ids["M_" + packs[i]] = storePrefix + packs[i + 1] + "m";
			ids["F_" + packs[i]] = storePrefix + packs[i + 1] + "f";
		}
		return ids;
	}

	private static Hashtable makeAdjustIapTokens()
	{
		Hashtable tokens = new Hashtable();
		foreach (string productId in IAPIds.Values)
			tokens[productId] = productId.Substring(storePrefix.Length);
		return tokens;
	}

	/// <summary>
	/// True for a store product id this build sells.
	/// </summary>
	public static bool isValidIAPId(string productId)
	{
		return productId != null && IAPIds.ContainsValue(productId);
	}
}
