// Stand-in for the game's server: its JSON writer. Non-ASCII and control characters go out as \uXXXX, because the
// game decodes replies one byte per char and unescapes \uXXXX itself (other backslash escapes go on to its JSON parser).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
	public static class Json
	{
		public static string Write(object value)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, value);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null) sb.Append("null");
			else if (value is string) WriteString(sb, (string)value);
			else if (value is bool) sb.Append((bool)value ? "true" : "false");
			else if (value is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)value)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
			}
			else if (value is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object o in (IEnumerable)value)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, o);
				}
				sb.Append(']');
			}
			else sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				if (c == '"') sb.Append("\\\"");
				else if (c == '\\') sb.Append("\\\\");
				else if (c < 0x20 || c > 0x7e) sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
	}
}
