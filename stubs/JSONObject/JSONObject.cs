// Stands in for JSONObject, the Unity JSON tree class (parse a JSON text into nodes, read them, print them back).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public double n;
	public long i;
	public bool useInt;
	public bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT) { list = new List<JSONObject>(); keys = new List<string>(); }
		else if (t == Type.ARRAY) { list = new List<JSONObject>(); }
	}

	/// <summary>Parses the text; a text that is not JSON gives a NULL node.</summary>
	public JSONObject(string text)
	{
		if (text == null) return;
		int pos = 0;
		try
		{
			JSONObject root = Parse(text, ref pos);
			SkipSpace(text, ref pos);
			if (pos != text.Length) return;
			type = root.type; list = root.list; keys = root.keys; str = root.str;
			n = root.n; i = root.i; useInt = root.useInt; b = root.b;
		}
		catch (FormatException)
		{
			type = Type.NULL; list = null; keys = null; str = null;
		}
	}

	public float f { get { return (float)n; } }
	public int Count { get { return list == null ? -1 : list.Count; } }
	public bool IsNull { get { return type == Type.NULL; } }
	public bool IsString { get { return type == Type.STRING; } }
	public bool IsNumber { get { return type == Type.NUMBER; } }
	public bool IsArray { get { return type == Type.ARRAY; } }
	public bool IsObject { get { return type == Type.OBJECT; } }
	public bool IsBool { get { return type == Type.BOOL; } }

	public JSONObject this[int index]
	{
		get { return (list != null && index >= 0 && index < list.Count) ? list[index] : null; }
	}

	public JSONObject this[string key]
	{
		get { return GetField(key); }
	}

	public bool HasField(string key)
	{
		return type == Type.OBJECT && keys.IndexOf(key) >= 0;
	}

	public JSONObject GetField(string key)
	{
		if (type != Type.OBJECT) return null;
		int idx = keys.IndexOf(key);
		return idx < 0 ? null : list[idx];
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	public string Print()
	{
		return ToString();
	}

	// ---- parsing ----

	static void SkipSpace(string s, ref int p)
	{
		while (p < s.Length && char.IsWhiteSpace(s[p])) p++;
	}

	static JSONObject Parse(string s, ref int p)
	{
		SkipSpace(s, ref p);
		if (p >= s.Length) throw new FormatException("end of text");
		char c = s[p];
		if (c == '{')
		{
			JSONObject o = new JSONObject(Type.OBJECT);
			p++;
			SkipSpace(s, ref p);
			if (p < s.Length && s[p] == '}') { p++; return o; }
			for (;;)
			{
				SkipSpace(s, ref p);
				if (p >= s.Length || s[p] != '"') throw new FormatException("key expected");
				string key = ParseString(s, ref p);
				SkipSpace(s, ref p);
				if (p >= s.Length || s[p] != ':') throw new FormatException(": expected");
				p++;
				o.keys.Add(key);
				o.list.Add(Parse(s, ref p));
				SkipSpace(s, ref p);
				if (p >= s.Length) throw new FormatException("} expected");
				if (s[p] == ',') { p++; continue; }
				if (s[p] == '}') { p++; return o; }
				throw new FormatException("} expected");
			}
		}
		if (c == '[')
		{
			JSONObject a = new JSONObject(Type.ARRAY);
			p++;
			SkipSpace(s, ref p);
			if (p < s.Length && s[p] == ']') { p++; return a; }
			for (;;)
			{
				a.list.Add(Parse(s, ref p));
				SkipSpace(s, ref p);
				if (p >= s.Length) throw new FormatException("] expected");
				if (s[p] == ',') { p++; continue; }
				if (s[p] == ']') { p++; return a; }
				throw new FormatException("] expected");
			}
		}
		if (c == '"')
		{
			JSONObject t = new JSONObject(Type.STRING);
			t.str = ParseString(s, ref p);
			return t;
		}
		if (Word(s, ref p, "true")) { JSONObject t = new JSONObject(Type.BOOL); t.b = true; return t; }
		if (Word(s, ref p, "false")) { return new JSONObject(Type.BOOL); }
		if (Word(s, ref p, "null")) { return new JSONObject(Type.NULL); }

		int start = p;
		while (p < s.Length && "+-0123456789.eE".IndexOf(s[p]) >= 0) p++;
		string num = s.Substring(start, p - start);
		double d;
		if (num.Length == 0 || !double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			throw new FormatException("value expected");
		JSONObject v = new JSONObject(Type.NUMBER);
		v.n = d;
		long l;
		if (num.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(num, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
		{
			v.i = l;
			v.useInt = true;
		}
		else
		{
			v.i = (long)d;
		}
		return v;
	}

	static bool Word(string s, ref int p, string w)
	{
		if (string.CompareOrdinal(s, p, w, 0, w.Length) != 0) return false;
		p += w.Length;
		return true;
	}

	static string ParseString(string s, ref int p)
	{
		p++;
		StringBuilder sb = new StringBuilder();
		while (p < s.Length)
		{
			char c = s[p++];
			if (c == '"') return sb.ToString();
			if (c != '\\') { sb.Append(c); continue; }
			if (p >= s.Length) break;
			char e = s[p++];
			switch (e)
			{
			case 'n': sb.Append('\n'); break;
			case 't': sb.Append('\t'); break;
			case 'r': sb.Append('\r'); break;
			case 'b': sb.Append('\b'); break;
			case 'f': sb.Append('\f'); break;
			case 'u':
				if (p + 4 > s.Length) throw new FormatException("bad \\u escape");
				sb.Append((char)Convert.ToInt32(s.Substring(p, 4), 16));
				p += 4;
				break;
			default: sb.Append(e); break;
			}
		}
		throw new FormatException("unterminated string");
	}

	// ---- printing ----

	void Write(StringBuilder sb)
	{
		switch (type)
		{
		case Type.STRING: WriteString(sb, str); break;
		case Type.NUMBER:
			if (useInt) sb.Append(i.ToString(CultureInfo.InvariantCulture));
			else sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
			break;
		case Type.BOOL: sb.Append(b ? "true" : "false"); break;
		case Type.BAKED: sb.Append(str); break;
		case Type.OBJECT:
			sb.Append('{');
			for (int k = 0; k < list.Count; k++)
			{
				if (k > 0) sb.Append(',');
				WriteString(sb, keys[k]);
				sb.Append(':');
				list[k].Write(sb);
			}
			sb.Append('}');
			break;
		case Type.ARRAY:
			sb.Append('[');
			for (int k = 0; k < list.Count; k++)
			{
				if (k > 0) sb.Append(',');
				list[k].Write(sb);
			}
			sb.Append(']');
			break;
		default: sb.Append("null"); break;
		}
	}

	static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s ?? string.Empty)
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
				if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
