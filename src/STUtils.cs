using System;
using UnityEngine;

/// <summary>
/// Small helpers shared by the views and the match systems: making prefab instances, parenting,
/// plain number helpers and a database check.
/// </summary>
[Serializable]
public class STUtils
{
	/// <summary>
	/// Makes an instance of the prefab at the Resources path and gives its component of the given
	/// type, added when the prefab does not carry one.
	/// </summary>
	public static Component createObject(string path, Type type)
	{
		UnityEngine.Object prefab = Resources.Load(path, typeof(GameObject));
		GameObject instance;
		if (prefab != null)
			instance = (GameObject)UnityEngine.Object.Instantiate(prefab);
		else
		{
			UnityEngine.Debug.LogError("createObject: no prefab at " + path);
			instance = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		}
		return AddComponentIfNotAdded(instance, type);
	}

	public static Component AddComponentIfNotAdded(GameObject gameObject, Type type)
	{
		Component component = gameObject.GetComponent(type);
		return component != null ? component : gameObject.AddComponent(type);
	}

	/// <summary>
	/// Parents the child (a GameObject or a component's object) under the parent, keeping the
	/// child's local position, rotation and scale.
	/// </summary>
	public static void AddChild(UnityEngine.Object parent, UnityEngine.Object child)
	{
		transformOf(child).SetParent(transformOf(parent), false);
	}

	private static Transform transformOf(UnityEngine.Object o)
	{
		GameObject gameObject = o as GameObject;
		return gameObject != null ? gameObject.transform : ((Component)o).transform;
	}

	/// <summary>
	/// Days to seconds, e.g. 1.5 days gives 129600.
	/// </summary>
	public static double GetSeconds(double days)
	{
		return days * 24 * 60 * 60;
	}

	public static double Abs(double value)
	{
		return value < 0 ? -value : value;
	}

	public static double Max(double a, double b)
	{
		return a > b ? a : b;
	}

	public static double Min(double a, double b)
	{
		return a < b ? a : b;
	}

	/// <summary>
	/// True when the file opens as an SQLite database and its integrity check answers "ok"; false
	/// for a missing, truncated or corrupt file.
	/// </summary>
	public static bool IsDatabaseIntegrityOk(string path)
	{
		if (!System.IO.File.Exists(path))
			return false;
		SqliteDatabase database = new SqliteDatabase();
		try
		{
			database.Open(path);
			DataTable table = database.ExecuteQuery("PRAGMA integrity_check");
			return table.Rows.Count > 0 && "ok".Equals(table.Rows[0]["integrity_check"] as string);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log("Database integrity check failed for " + path + ": " + e.Message);
			return false;
		}
		finally
		{
			database.Close();
		}
	}

	/// <summary>
	/// The address of a court bundle shipped with the game, in StreamingAssets/assetBundles, e.g.
	/// "file://.../StreamingAssets/assetBundles/parkgrass@2x.unity3d"; screens at twice the native
	/// size or more take the @4x file.
	/// </summary>
	public static string constructInGameBundleUrl(string venueId)
	{
		string fileName = venueId + (ScreenSize.scale >= 2 ? "@4x" : "@2x") + ".unity3d";
		return "file://" + System.IO.Path.Combine(Application.streamingAssetsPath, "assetBundles", fileName);
	}
}
