using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dictionary holding several values per key.
/// </summary>
public class MultiDictionary<TKey, TValue> : Dictionary<TKey, List<TValue>>
{
	public MultiDictionary()
	{
	}
}
