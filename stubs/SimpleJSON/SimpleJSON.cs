// Stand-in for the SimpleJSON library: a JSON tree (objects, arrays, values) that parses and writes
// real JSON. A missing key reads as a blank node whose Value is "" and which == null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode : IEnumerable
	{
		/// <summary>
		/// Assigning through a missing node, as in obj["a"]["b"] = x, is simply dropped in this
		/// stub. SimpleJSON's lazy creator instead builds the missing objects and attaches them to
		/// the parent.
		/// </summary>
		public virtual JSONNode this[string key] { get { return new JSONMissing(); } set { } }
		public virtual JSONNode this[int index] { get { return new JSONMissing(); } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(JSONNode item) { Add(null, item); }
		public virtual void Add(string key, JSONNode item) { }
		public virtual JSONNode Remove(string key) { return null; }
		public virtual JSONNode Remove(int index) { return null; }
		public virtual JSONNode Remove(JSONNode node) { return node; }
		/// <summary>An array's items or an object's values.</summary>
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }
		/// <summary>An array gives its items, an object KeyValuePair&lt;string, JSONNode&gt; entries.</summary>
		public virtual IEnumerator GetEnumerator() { return Children.GetEnumerator(); }

		public virtual int AsInt
		{
			// This stub reads the value through AsDouble and truncates it, so "2.7" gives 2.
			// SimpleJSON's own getter uses an integer parse and gives 0 for that text.
			get { return (int)AsDouble; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual float AsFloat
		{
			get { return (float)AsDouble; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual double AsDouble
		{
			get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual bool AsBool
		{
			// SimpleJSON treats any non-empty text that is not a boolean as true. This stub also
			// reads "0" as false.
			get { bool b; return bool.TryParse(Value, out b) ? b : (Value != "" && Value != "0"); }
			set { Value = value ? "true" : "false"; }
		}
		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		/// <summary>The node written as JSON text.</summary>
		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }
		internal abstract void Write(StringBuilder sb);

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		/// <summary>A missing node equals null.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = a is null || a is JSONMissing, bNull = b is null || b is JSONMissing;
			return aNull && bNull;
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}

	/// <summary>A string, number, boolean or null value.</summary>
	public class JSONData : JSONNode
	{
		string value;
		bool literal;	// written without quotes: a number, true, false or null

		public JSONData(string value) { this.value = value; }
		public JSONData(int value) { AsInt = value; }
		public JSONData(float value) { AsFloat = value; }
		public JSONData(double value) { AsDouble = value; }
		public JSONData(bool value) { AsBool = value; }
		internal static JSONData Literal(string text) { return new JSONData(text) { literal = true }; }

		/// <summary>The text of the value; "" for JSON null.</summary>
		public override string Value
		{
			get { return literal && value == "null" ? "" : value; }
			set { this.value = value; literal = false; }
		}
		public override int AsInt { get { return base.AsInt; } set { base.AsInt = value; literal = true; } }
		public override float AsFloat { get { return base.AsFloat; } set { base.AsFloat = value; literal = true; } }
		public override double AsDouble { get { return base.AsDouble; } set { base.AsDouble = value; literal = true; } }
		public override bool AsBool { get { return base.AsBool; } set { base.AsBool = value; literal = true; } }

		internal override void Write(StringBuilder sb) { if (literal) sb.Append(value); else WriteString(sb, value); }
	}

	/// <summary>What a missing key or index reads as: Value "", equal to null, never stored.</summary>
	public class JSONMissing : JSONNode
	{
		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		/// <summary>A missing index reads as a missing node; setting past the end appends.</summary>
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : new JSONMissing(); }
			set { if (index >= 0 && index < items.Count) items[index] = value; else items.Add(value); }
		}
		public override JSONNode this[string key] { get { return new JSONMissing(); } set { items.Add(value); } }
		public override int Count { get { return items.Count; } }
		public override void Add(string key, JSONNode item) { items.Add(item); }
		public override JSONNode Remove(int index)
		{
			if (index < 0 || index >= items.Count) return null;
			JSONNode node = items[index];
			items.RemoveAt(index);
			return node;
		}
		public override JSONNode Remove(JSONNode node) { items.Remove(node); return node; }
		public override IEnumerable<JSONNode> Children { get { return items.ToArray(); } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				if (items[i] is null) sb.Append("null"); else items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>A JSON object: keys in the order they were added.</summary>
	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> entries = new List<KeyValuePair<string, JSONNode>>();

		int IndexOf(string key) { return entries.FindIndex(e => e.Key == key); }

		public override JSONNode this[string key]
		{
			get { int i = IndexOf(key); return i >= 0 ? entries[i].Value : new JSONMissing(); }
			set { Add(key, value); }
		}
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < entries.Count ? entries[index].Value : new JSONMissing(); }
			set { if (index >= 0 && index < entries.Count) entries[index] = new KeyValuePair<string, JSONNode>(entries[index].Key, value); }
		}
		public override int Count { get { return entries.Count; } }
		/// <summary>Sets the key, replacing an earlier value; a null key adds under a fresh unique key.</summary>
		public override void Add(string key, JSONNode item)
		{
			if (key == null) key = Guid.NewGuid().ToString();
			int i = IndexOf(key);
			if (i >= 0) entries[i] = new KeyValuePair<string, JSONNode>(key, item);
			else entries.Add(new KeyValuePair<string, JSONNode>(key, item));
		}
		public override JSONNode Remove(string key)
		{
			int i = IndexOf(key);
			if (i < 0) return null;
			JSONNode node = entries[i].Value;
			entries.RemoveAt(i);
			return node;
		}
		public override JSONNode Remove(int index)
		{
			if (index < 0 || index >= entries.Count) return null;
			JSONNode node = entries[index].Value;
			entries.RemoveAt(index);
			return node;
		}
		public override JSONNode Remove(JSONNode node)
		{
			int i = entries.FindIndex(e => ReferenceEquals(e.Value, node));
			if (i >= 0) entries.RemoveAt(i);
			return node;
		}
		public override IEnumerable<JSONNode> Children { get { return entries.Select(e => e.Value).ToArray(); } }
		public override IEnumerator GetEnumerator() { return entries.ToArray().GetEnumerator(); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < entries.Count; i++)
			{
				if (i > 0) sb.Append(',');
				WriteString(sb, entries[i].Key);
				sb.Append(':');
				if (entries[i].Value is null) sb.Append("null"); else entries[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	public static class JSON
	{
		/// <summary>Parses JSON text. Text that is not JSON at all (no object, array, string or
		/// literal at its start) reads as a plain string value; malformed JSON throws FormatException.</summary>
		public static JSONNode Parse(string aJSON)
		{
			string text = (aJSON ?? "").Trim();
			if (text.Length == 0 || "{[\"-0123456789".IndexOf(text[0]) < 0 && !IsLiteral(text))
				return new JSONData(text);
			int pos = 0;
			JSONNode node = ParseValue(text, ref pos);
			SkipSpace(text, ref pos);
			if (pos != text.Length) throw Error(text, pos);
			return node;
		}

		static bool IsLiteral(string text)
		{
			return text.StartsWith("true") || text.StartsWith("false") || text.StartsWith("null");
		}

		static FormatException Error(string text, int pos)
		{
			return new FormatException("JSON parse error at " + pos + " in: " + (text.Length > 80 ? text.Substring(0, 80) + "..." : text));
		}

		static void SkipSpace(string s, ref int pos) { while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++; }

		static JSONNode ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length) throw Error(s, pos);
			char c = s[pos];
			if (c == '{')
			{
				JSONClass obj = new JSONClass();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
				while (true)
				{
					SkipSpace(s, ref pos);
					if (pos >= s.Length || s[pos] != '"') throw Error(s, pos);
					string key = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					if (pos >= s.Length || s[pos] != ':') throw Error(s, pos);
					pos++;
					obj.Add(key, ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
					throw Error(s, pos);
				}
			}
			if (c == '[')
			{
				JSONArray array = new JSONArray();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ']') { pos++; return array; }
				while (true)
				{
					array.Add(ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					if (pos < s.Length && s[pos] == ']') { pos++; return array; }
					throw Error(s, pos);
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref pos));
			int start = pos;
			while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.')) pos++;
			string token = s.Substring(start, pos - start);
			double number;
			if (token == "true" || token == "false" || token == "null"
				|| double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return JSONData.Literal(token);
			throw Error(s, start);
		}

		static string ParseString(string s, ref int pos)
		{
			StringBuilder sb = new StringBuilder();
			pos++;
			while (pos < s.Length)
			{
				char c = s[pos++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (pos >= s.Length) break;
				char e = s[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (pos + 4 > s.Length) throw Error(s, pos);
						sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
						pos += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			throw Error(s, pos);
		}
	}
}
