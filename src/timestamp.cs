#pragma warning disable CS8981 // the class keeps the lower-case name its callers use
using System;

/// <summary>
/// Unix timestamps: whole seconds since 1970-01-01 UTC, as uint.
/// </summary>
[Serializable]
public class timestamp
{
	private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static uint now()
	{
		return forDate(DateTime.UtcNow);
	}

	/// <summary>
	/// A local time is converted to UTC first; any other date is taken as UTC.
	/// </summary>
	public static uint forDate(DateTime date)
	{
		if (date.Kind == DateTimeKind.Local)
			date = date.ToUniversalTime();
		return (uint)(date - epoch).TotalSeconds;
	}

	/// <summary>
	/// The timestamp as a local time, e.g. for display.
	/// </summary>
	public static DateTime unixTimeStampToDateTime(uint seconds)
	{
		return epoch.AddSeconds(seconds).ToLocalTime();
	}

	/// <summary>
	/// a minus b as a time span; negative when b is later.
	/// </summary>
	public static TimeSpan unixTimeDiff(uint a, uint b)
	{
		return TimeSpan.FromSeconds((long)a - b);
	}

	/// <summary>
	/// True once at least the given seconds have passed since the timestamp; with 0 seconds, true
	/// once the timestamp itself has been reached.
	/// </summary>
	public static bool secondsPassedSince(uint seconds, uint since)
	{
		return now() >= (long)since + seconds;
	}
}
