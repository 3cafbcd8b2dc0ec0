// Stand-in for the UnityScript language runtime (UnityScript.Lang): its dynamic Array and the
// helpers compiled UnityScript calls for for-in loops, typeof and parseInt.
using System;
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable, untyped Array.</summary>
	[Serializable]
	public class Array : ArrayList
	{
		public Array() { }
		public Array(params object[] items) : base(items) { }
		public Array(ICollection items) : base(items) { }
		public int length { get { return Count; } }
		public int Push(object value) { Add(value); return Count; }
	}

	public static class UnityRuntimeServices
	{
		/// <summary>Enumerates a for-in loop's subject; a null subject loops over nothing.</summary>
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return new object[0].GetEnumerator();
			if (obj is IEnumerable e) return e.GetEnumerator();
			if (obj is IEnumerator r) return r;
			throw new ArgumentException("Cannot iterate over " + obj.GetType());
		}

		/// <summary>Writes the loop variable back to a list being enumerated; the compiler calls it
		/// after each iteration and a plain enumerator has nothing to update.</summary>
		public static void Update(IEnumerator e, object newValue) { }

		public static Type GetTypeOf(object o) { return o == null ? null : o.GetType(); }
	}

	public static class UnityBuiltins
	{
		/// <summary>Parses a whole number; a fractional value is truncated, as parseInt does.</summary>
		public static int parseInt(string value) { return (int)double.Parse(value, CultureInfo.InvariantCulture); }
		public static int parseInt(float value) { return (int)value; }
		public static int parseInt(double value) { return (int)value; }
		public static int parseInt(int value) { return value; }
	}
}
