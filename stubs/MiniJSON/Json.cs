// Stands in for MiniJSON (MiniJSON.Json): JSON text to Dictionary<string,object> / List<object> / string / long / double / bool / null, and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Returns null when the text is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			int p = 0;
			try
			{
				object v = Parse(json, ref p);
				SkipSpace(json, ref p);
				return p == json.Length ? v : null;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void SkipSpace(string s, ref int p)
		{
			while (p < s.Length && char.IsWhiteSpace(s[p])) p++;
		}

		static object Parse(string s, ref int p)
		{
			SkipSpace(s, ref p);
			if (p >= s.Length) throw new FormatException("end of text");
			char c = s[p];
			if (c == '{')
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				p++;
				SkipSpace(s, ref p);
				if (p < s.Length && s[p] == '}') { p++; return d; }
				for (;;)
				{
					SkipSpace(s, ref p);
					if (p >= s.Length || s[p] != '"') throw new FormatException("key expected");
					string key = ParseString(s, ref p);
					SkipSpace(s, ref p);
					if (p >= s.Length || s[p] != ':') throw new FormatException(": expected");
					p++;
					d[key] = Parse(s, ref p);
					SkipSpace(s, ref p);
					if (p >= s.Length) throw new FormatException("} expected");
					if (s[p] == ',') { p++; continue; }
					if (s[p] == '}') { p++; return d; }
					throw new FormatException("} expected");
				}
			}
			if (c == '[')
			{
				List<object> l = new List<object>();
				p++;
				SkipSpace(s, ref p);
				if (p < s.Length && s[p] == ']') { p++; return l; }
				for (;;)
				{
					l.Add(Parse(s, ref p));
					SkipSpace(s, ref p);
					if (p >= s.Length) throw new FormatException("] expected");
					if (s[p] == ',') { p++; continue; }
					if (s[p] == ']') { p++; return l; }
					throw new FormatException("] expected");
				}
			}
			if (c == '"') return ParseString(s, ref p);
			if (Word(s, ref p, "true")) return true;
			if (Word(s, ref p, "false")) return false;
			if (Word(s, ref p, "null")) return null;

			int start = p;
			while (p < s.Length && "+-0123456789.eE".IndexOf(s[p]) >= 0) p++;
			string num = s.Substring(start, p - start);
			long l2;
			if (num.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(num, NumberStyles.Integer, CultureInfo.InvariantCulture, out l2))
				return l2;
			double d2;
			if (num.Length > 0 && double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d2))
				return d2;
			throw new FormatException("value expected");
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

		static void Write(StringBuilder sb, object v)
		{
			if (v == null) { sb.Append("null"); return; }
			string s = v as string;
			if (s != null) { WriteString(sb, s); return; }
			if (v is bool) { sb.Append((bool)v ? "true" : "false"); return; }
			IDictionary dict = v as IDictionary;
			if (dict != null)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dict)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
				return;
			}
			IEnumerable list = v as IEnumerable;
			if (list != null)
			{
				sb.Append('[');
				bool first = true;
				foreach (object o in list)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, o);
				}
				sb.Append(']');
				return;
			}
			if (v is char) { WriteString(sb, v.ToString()); return; }
			if (v is float) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (v is double) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (v is decimal) { sb.Append(((decimal)v).ToString(CultureInfo.InvariantCulture)); return; }
			if (v is int || v is uint || v is long || v is ulong || v is short || v is ushort || v is byte || v is sbyte)
			{
				sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
				return;
			}
			WriteString(sb, v.ToString());
		}

		static void WriteString(StringBuilder sb, string s)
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
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
				}
			}
			sb.Append('"');
		}
	}
}
