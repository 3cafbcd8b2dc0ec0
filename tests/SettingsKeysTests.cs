using System.Linq;
using System.Reflection;
using Xunit;

public class SettingsKeysTests
{
	/// <summary>Id's settings block: two keys that shared a value would read and write the same
	/// stored entry.</summary>
	[Fact]
	public void SettingsKeysAreDistinct()
	{
		FieldInfo[] fields = typeof(Id).GetFields(BindingFlags.Public | BindingFlags.Static);
		int first = System.Array.FindIndex(fields, f => f.Name == "settingsVersion");
		int last = System.Array.FindIndex(fields, f => f.Name == "coachAvailableEmailWait");
		string[] keys = fields.Skip(first).Take(last - first + 1).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetRawConstantValue()).ToArray();
		Assert.True(keys.Length > 100);
		Assert.Empty(keys.GroupBy(k => k).Where(g => g.Count() > 1).Select(g => g.Key));
	}
}
