using System;
using System.Globalization;

[Serializable]
public class httpDate
{
	/// <summary>
	/// The date in the HTTP header form (RFC 1123, GMT), e.g. "Tue, 15 Nov 1994 08:12:31 GMT", as
	/// If-Modified-Since takes it. A local or unspecified time is converted to UTC first.
	/// </summary>
	public static string mt(DateTime time)
	{
		if (time.Kind != DateTimeKind.Utc)
			time = time.ToUniversalTime();
		return time.ToString("r", CultureInfo.InvariantCulture);
	}
}
