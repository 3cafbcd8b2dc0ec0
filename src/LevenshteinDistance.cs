using System;

[Serializable]
public class LevenshteinDistance
{
	/// <summary>
	/// The least number of one-character insertions, deletions and substitutions that turn s into
	/// t, e.g. "abcd" and "abce" give 1.
	/// </summary>
	public static int Compute(string s, string t)
	{
		int[] previous = new int[t.Length + 1];
		int[] current = new int[t.Length + 1];
		for (int j = 0; j <= t.Length; j++)
			previous[j] = j;
		for (int i = 1; i <= s.Length; i++)
		{
			current[0] = i;
			for (int j = 1; j <= t.Length; j++)
			{
				int cost = s[i - 1] == t[j - 1] ? 0 : 1;
				current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
			}
			int[] swap = previous;
			previous = current;
			current = swap;
		}
		return previous[t.Length];
	}
}
