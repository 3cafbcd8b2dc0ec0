using System;

[Serializable]
public class StringUtils
{
	/// <summary>
	/// Compares two values as text, ordinally; they may be typed object (a tile's duck-typed id).
	/// Two nulls are equal, a null and a value are not.
	/// </summary>
	public static bool equals(object a, object b)
	{
		if (a == null || b == null)
			return a == null && b == null;
		return string.Equals(a.ToString(), b.ToString(), StringComparison.Ordinal);
	}
}
