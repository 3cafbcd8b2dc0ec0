// Stand-in for the Boo language runtime (Boo.Lang) that compiled UnityScript calls: callables,
// Hash, the duck-typing attribute and RuntimeServices' coercions, operators and unboxing.
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}

	/// <summary>UnityScript's hash: a Hashtable.</summary>
	[Serializable]
	public class Hash : Hashtable
	{
		public Hash() { }
		public Hash(IDictionary other) : base(other) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class DuckTypedAttribute : Attribute { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
		public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, ToText(rhs)); }
		public static string op_Addition(object lhs, string rhs) { return string.Concat(ToText(lhs), rhs); }

		/// <summary>Adds two duck-typed values: numbers add, anything beside a string joins as text.</summary>
		public static object op_Addition(object lhs, object rhs)
		{
			if (lhs is string || rhs is string) return ToText(lhs) + ToText(rhs);
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				if (lhs is double || rhs is double || lhs is float || rhs is float || lhs is decimal || rhs is decimal)
					return Convert.ToDouble(lhs, Inv) + Convert.ToDouble(rhs, Inv);
				return Convert.ToInt64(lhs, Inv) + Convert.ToInt64(rhs, Inv);
			}
			throw new InvalidOperationException("Operator '+' cannot be used with " + TypeName(lhs) + " and " + TypeName(rhs));
		}

		static string ToText(object o) { return o == null ? "" : o is IFormattable f ? f.ToString(null, Inv) : o.ToString(); }
		static string TypeName(object o) { return o == null ? "null" : o.GetType().Name; }
		static bool IsNumber(object o) { return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is float || o is double || o is decimal; }

		/// <summary>Duck-typed ==: numbers compare by value whatever their type, the rest by Equals.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null)
			{
				// A destroyed engine object equals null.
				object other = lhs ?? rhs;
				return other.Equals(null);
			}
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs, Inv) == Convert.ToDouble(rhs, Inv);
			return lhs.Equals(rhs);
		}

		/// <summary>Converts a value to the type asked for: numbers between numeric types, an
		/// implicit or explicit conversion operator where the value's type has one, else a cast.</summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (IsNumber(value) && (toType.IsPrimitive || toType == typeof(decimal) || toType.IsEnum))
				return toType.IsEnum ? Enum.ToObject(toType, Convert.ToInt64(value, Inv)) : Convert.ChangeType(value, toType, Inv);
			foreach (Type t in new[] { value.GetType(), toType })
				foreach (var m in t.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
					if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType
						&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
						return m.Invoke(null, new[] { value });
			throw new InvalidCastException("Cannot cast from source type '" + value.GetType() + "' to destination type '" + toType + "'.");
		}

		static IConvertible Number(object value)
		{
			if (value is string s) return double.Parse(s, Inv);
			if (value is IConvertible c) return c;
			throw new InvalidCastException("Cannot unbox " + TypeName(value));
		}
		public static double UnboxDouble(object value) { return Number(value).ToDouble(Inv); }
		public static float UnboxSingle(object value) { return Number(value).ToSingle(Inv); }
		public static int UnboxInt32(object value) { return Number(value).ToInt32(Inv); }
		public static uint UnboxUInt32(object value) { return Number(value).ToUInt32(Inv); }
		public static bool UnboxBoolean(object value) { return value is bool b ? b : Number(value).ToBoolean(Inv); }
	}
}
