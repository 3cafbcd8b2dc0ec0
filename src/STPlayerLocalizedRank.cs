using System;
using UnityScript.Lang;

/// <summary>
/// The ranking tables shown in the rankings scene; world is the worldwide table.
/// </summary>
[Serializable]
public class STPlayerLocalizedRank
{
	public RankTable world;

	public STPlayerLocalizedRank()
	{
		world = new RankTable();
	}

	[Serializable]
	public class RankTable
	{
		/// <summary>
		/// The ranked players, best first.
		/// </summary>
		public UnityScript.Lang.Array players;

		public int week;

		public RankTable()
		{
			players = new UnityScript.Lang.Array();
		}
	}
}
