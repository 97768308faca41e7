/*
 * Treats a hashtable as an XML element tree and resolves '>'-separated paths through it. The three
 * public getters all share the private walker and return null through 'as' when the object found
 * has another type.
 */
using System;
using System.Collections;
using UnityEngine;

public class XMLNode : Hashtable
{
	public XMLNode()
	{
	}

	public XMLNodeList GetNodeList(string path)
	{
		return GetObject(path) as XMLNodeList;
	}

	public XMLNode GetNode(string path)
	{
		return GetObject(path) as XMLNode;
	}

	public string GetValue(string path)
	{
		return GetObject(path) as string;
	}

	private object GetObject(string path)
	{
		string[] keys = path.Split('>');
		XMLNode node = this;
		XMLNodeList nodelist = null;
		bool nextIsArray = false;

		for (int i = 0; i < keys.Length; i++)
		{
			if (nextIsArray)
			{
				// A key after a list is parsed as an index, so "item>0>name" takes the first
				// element stored under "item". A non-numeric key makes Int32.Parse throw.
				node = (XMLNode)nodelist[Int32.Parse(keys[i])];
				nextIsArray = false;
			}
			else
			{
				object obj = node[keys[i]];
				if (obj is ArrayList)
				{
					nodelist = (XMLNodeList)obj;
					nextIsArray = true;
				}
				else
				{
					// A plain value reached before the last key ends the walk early and is
					// returned as is.
					if (i != (keys.Length - 1))
					{
						string badSubPath = string.Empty;

						for (int j = 0; j <= i; j++)
						{
							badSubPath = badSubPath + ">" + keys[j];
						}

						Debug.Log("xml path search truncated. Wanted: " + path + " got: " + badSubPath);
					}

					return obj;
				}
			}
		}

		if (nextIsArray)
			return nodelist;
		else
			return node;
	}
}
