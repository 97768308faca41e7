/*
 * Reads typed values out of loosely typed JSON-style dictionaries and lists, and turns collections
 * back into JSON or query text. Each getter unboxes by checking the exact runtime type (long, int,
 * double) before casting, and falls back to parsing the value's text for any other type. The
 * dictionary getters for strings, ints, bools, floats and dates return a default for a null
 * dictionary or a missing key. The list, long, float and list-reading getters can throw instead.
 * The list helpers chain GetList with the per-index GetInt, GetString and GetDictionary overloads
 * on IList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiniJSON;
using Rand = System.Random;

public static class CollectionExtension
{
	#region get function

	/// <summary>
	/// Gives null for a null dictionary, a missing key or a null value; otherwise gives the value's
	/// ToString, so a boxed long 5 yields "5".
	/// </summary>
	public static string GetString(this IDictionary dic, string key)
	{
		if (dic != null && dic.Contains(key))
		{
			object obj = dic[key];
			if (obj != null)
			{
				return obj.ToString();
			}
		}

		return null;
	}

	/// <summary>
	/// There is no Contains check here, but the non-generic IDictionary indexer returns null for a
	/// missing key on Hashtable and Dictionary, so a missing key ends up as 0.
	/// </summary>
	public static int GetInt(this IDictionary dic, string key)
	{
		if (dic != null)
		{
			object obj = dic[key];
			if (obj != null)
			{
				// A boxed number must be unboxed to its exact type before converting, hence the
				// type ladder. A double truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
				if (obj.GetType() == typeof(System.Int64))
				{
					return (int)(System.Int64)obj;
				}
				else if (obj.GetType() == typeof(System.Int32))
				{
					return (int)obj;
				}
				else if (obj.GetType() == typeof(System.Double))
				{
					return (int)(double)obj;
				}
				else
				{
					int value;
					// Text that doesn't parse, such as "abc", gives 0 instead of throwing.
					if (int.TryParse(obj.ToString(), out value))
					{
						return value;
					}
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Uses the same ladder as GetInt, but the last step uses long.Parse, so non-numeric text
	/// throws FormatException rather than returning 0.
	/// </summary>
	public static long GetLong(this IDictionary dic, string key)
	{
		if (dic != null)
		{
			object obj = dic[key];
			if (obj != null)
			{
				if (obj.GetType() == typeof(System.Int64))
				{
					return (System.Int64)obj;
				}
				if (obj.GetType() == typeof(System.Int32))
				{
					return (int)obj;
				}
				if (obj.GetType() == typeof(System.Double))
				{
					return (int)(double)obj;
				}

				return long.Parse(obj.ToString());
			}
		}

		return 0;
	}

	public static bool GetBool(this IDictionary dic, string key)
	{
		if (dic != null && dic.Contains(key))
		{
			object obj = dic[key];
			// Only a true bool counts; the string "true" or 1 gives false. A null value gives false.
			if (obj != null && obj.GetType() == typeof(bool))
			{
				return (bool)obj;
			}
		}

		return false;
	}

	/// <summary>
	/// A null dictionary, missing key or null value gives 0, but text that float.Parse rejects
	/// throws.
	/// </summary>
	public static float GetFloat(this IDictionary dic, string key)
	{
		if (dic != null)
		{
			object obj = dic[key];
			if (obj != null)
			{
				if (obj.GetType() == typeof(System.Int64))
				{
					return (System.Int64)obj;
				}
				else if (obj.GetType() == typeof(System.Int32))
				{
					return (int)obj;
				}
				else if (obj.GetType() == typeof(System.Double))
				{
					return (float)(double)obj;
				}
				else
				{
					return float.Parse(obj.ToString());
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Expects text such as "2020-01-31 23:59:59", parsed with the current culture because the
	/// provider is null. A missing, empty or badly formatted value all fall back to DateTime.Now,
	/// so the caller can't tell a real date from a failed parse.
	/// </summary>
	public static DateTime GetDateTime(this IDictionary dic, string key)
	{
		string dateText = GetString(dic, key);
		if (!string.IsNullOrEmpty(dateText))
		{
			try
			{
				return DateTime.ParseExact(dateText, "yyyy-MM-dd HH:mm:ss", null);
			}
			catch
			{
			}
		}

		return DateTime.Now;
	}

	public static IList GetList(this IDictionary dic, string key)
	{
		return dic[key] as IList;
	}

	/// <summary>
	/// The key must hold an IList, since its Count is read directly; each element is converted by
	/// the IList GetInt overload.
	/// </summary>
	public static List<int> GetIntList(this IDictionary dic, string key)
	{
		List<int> list = new List<int>();

		IList array = GetList(dic, key);
		for (int i = 0; i < array.Count; i++)
		{
			list.Add(GetInt(array, i));
		}

		return list;
	}

	public static List<string> GetStringList(this IDictionary dic, string key)
	{
		List<string> list = new List<string>();

		IList array = GetList(dic, key);
		for (int i = 0; i < array.Count; i++)
		{
			list.Add(GetString(array, i));
		}

		return list;
	}

	/// <summary>
	/// Gives an empty list when the key doesn't hold a list; elements that aren't dictionaries
	/// appear as null entries.
	/// </summary>
	public static List<IDictionary> GetDictionaryList(this IDictionary dic, string key)
	{
		List<IDictionary> list = new List<IDictionary>();

		IList array = GetList(dic, key);

		if (array != null)
		{
			for (int i = 0; i < array.Count; i++)
			{
				list.Add(GetDictionary(array, i));
			}
		}

		return list;
	}

	public static object GetObject(this IDictionary dic, string key)
	{
		return dic[key];
	}

	public static IDictionary GetDictionary(this IDictionary dic, string key)
	{
		return dic[key] as IDictionary;
	}

	public static IDictionary GetDictionary(this IList list, int i)
	{
		return list[i] as IDictionary;
	}
	
	/// <summary>
	/// Works like the dictionary GetInt, except that the final int.Parse throws on non-numeric
	/// text, and an index out of range throws too.
	/// </summary>
	public static int GetInt(this IList list, int i)
	{
		object obj = list[i];
		if (obj != null)
		{
			if (obj.GetType() == typeof(System.Int64))
			{
				return (int)(System.Int64)obj;
			}
			if (obj.GetType() == typeof(System.Int32))
			{
				return (int)obj;
			}
			if (obj.GetType() == typeof(System.Double))
			{
				return (int)(double)obj;
			}
			return int.Parse(obj.ToString());
		}

		return 0;
	}

	public static string GetString(this IList list, int i)
	{
		object obj = list[i];
		if (obj != null)
		{
			return obj.ToString();
		}

		return null;
	}

	#endregion
	#region other function

	/// <summary>
	/// Next(Count) picks an index from 0 to Count-1; on an empty list Next(0) gives 0 and list[0]
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public static T Random<T>(this List<T> list)
	{
		Rand r = new Rand();
		int i = r.Next(list.Count);
		return list[i];
	}

	public static string ToJsonString(this ICollection collection)
	{
		return Json.Serialize(collection);
	}

	/// <summary>
	/// Joins pairs in Keys enumeration order with no escaping, so {a:1, b:2} gives "a=1&amp;b=2".
	/// An empty dictionary gives "".
	/// </summary>
	public static string ToQueryString(this IDictionary dict)
	{
		if (dict.Count == 0)
		{
			return string.Empty;
		}

		StringBuilder sb = new StringBuilder();

		int index = 0;
		bool lastFlag = false;

		foreach (object key in dict.Keys)
		{
			// Only the last key, at index Count-1, is written without a trailing "&".
			if (index == dict.Count - 1)
			{
				lastFlag = true;
			}

			if (lastFlag)
			{
				sb.AppendFormat("{0}={1}", key, dict[key]);
			}
			else
			{
				sb.AppendFormat("{0}={1}&", key, dict[key]);
			}

			index++;
		}

		return sb.ToString();
	}

	#endregion
}
