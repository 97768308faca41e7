using UnityEngine;
using System.Globalization;

/// <summary>
/// Reads server replies. A path is a list of object keys (string) and list positions (int); a
/// path that leads nowhere reads as "" or 0. GetString/GetInt read under "res_data".
/// </summary>
public static class jsoUtil
{
	/// <summary>
	/// The node at the end of the path, or null when any step is missing.
	/// </summary>
	public static JSONObject jsoFind(JSONObject jso, params object[] path)
	{
		JSONObject node = jso;
		for(int i = 0; i < path.Length; i++)
		{
			if(node == null)
			{
				return null;
			}
			object step = path[i];
			if(step is int)
			{
				int index = (int)step;
				if(node.list == null || index < 0 || index >= node.list.Count)
				{
					return null;
				}
				node = node.list[index];
			}
			else
			{
				node = node.GetField(step == null ? string.Empty : step.ToString());
			}
		}
		return node;
	}

	public static bool jsoHasField(JSONObject jso, params object[] path)
	{
		return jsoFind(jso, path) != null;
	}

	public static string jsoStringRead(JSONObject jso, params object[] path)
	{
		return nodeToString(jsoFind(jso, path));
	}

	public static int jsoIntRead(JSONObject jso, params object[] path)
	{
		double d;
		if(double.TryParse(jsoStringRead(jso, path), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
		{
			return (int)d;
		}
		return 0;
	}

	public static float jsoFloatRead(JSONObject jso, params object[] path)
	{
		float f;
		if(float.TryParse(jsoStringRead(jso, path), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
		{
			return f;
		}
		return 0f;
	}

	/// <summary>
	/// The reply's "code"; 0 when it has none.
	/// </summary>
	public static int jsoCode(JSONObject jso)
	{
		return jsoIntRead(jso, "code");
	}

	/// <summary>
	/// A reply is good when its code is 200 and it carries res_data.
	/// </summary>
	public static bool jsoResultCheck(this JSONObject jso)
	{
		if(jso == null)
		{
			return false;
		}
		return jsoCode(jso) == 200 && jsoFind(jso, csConstantCode.RES_DATA) != null;
	}

	public static string GetString(JSONObject jso, params object[] path)
	{
		return jsoStringRead(jso, underResData(path));
	}

	public static int GetInt(JSONObject jso, params object[] path)
	{
		return jsoIntRead(jso, underResData(path));
	}

	private static object[] underResData(object[] path)
	{
		object[] full = new object[path.Length + 1];
		full[0] = csConstantCode.RES_DATA;
		System.Array.Copy(path, 0, full, 1, path.Length);
		return full;
	}

	private static string nodeToString(JSONObject node)
	{
		if(node == null)
		{
			return string.Empty;
		}
		switch(node.type)
		{
		case JSONObject.Type.NULL:
			return string.Empty;
		case JSONObject.Type.STRING:
			return node.str == null ? string.Empty : node.str;
		case JSONObject.Type.BOOL:
			return node.b ? "true" : "false";
		default:
			return node.ToString();
		}
	}
}
