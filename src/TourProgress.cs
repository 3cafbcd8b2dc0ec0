using System;

/// <summary>
/// Round numbers of a tour draw and their names. Rounds count from 0; a tour of totalRounds rounds
/// ends with QF, SF and F, and Finish (one past F) is the result of the winner. Rounds a short draw
/// does not have (R2 below five rounds, R3 below six) are -1.
/// </summary>
[Serializable]
public class TourProgress
{
	[Serializable]
	public class Round
	{
		public static int R1(int totalRounds)
		{
			return 0;
		}

		public static int R2(int totalRounds)
		{
			return (totalRounds >= 5) ? 1 : -1;
		}

		public static int R3(int totalRounds)
		{
			return (totalRounds >= 6) ? 2 : -1;
		}

		public static int QF(int totalRounds)
		{
			return totalRounds - 3;
		}

		public static int SF(int totalRounds)
		{
			return totalRounds - 2;
		}

		public static int F(int totalRounds)
		{
			return totalRounds - 1;
		}

		public static int Finish(int totalRounds)
		{
			return totalRounds;
		}
	}

	private static string roundKey(int round, int totalRounds)
	{
		if (round >= Round.Finish(totalRounds))
			return "roundWinner";
		if (round == Round.F(totalRounds))
			return "roundFinal";
		if (round == Round.SF(totalRounds))
			return "roundSemiFinal";
		if (round == Round.QF(totalRounds))
			return "roundQuarterFinal";
		return "round" + (round + 1);
	}

	public static string roundTitle(int round, int totalRounds)
	{
		return StringsStore.Get(roundKey(round, totalRounds));
	}

	/// <summary>
	/// The text before a round; it holds #points and #sets for the caller to fill in.
	/// </summary>
	public static string roundIntro(int round, int totalRounds)
	{
		return StringsStore.Get(roundKey(round, totalRounds) + "Intro");
	}
}
