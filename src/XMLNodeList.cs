using System.Collections;
using UnityEngine;

/// <summary>
/// A list of XMLNode, as stored under a repeated element name in an XMLNode.
/// </summary>
public class XMLNodeList : ArrayList
{
	public XMLNodeList()
	{
	}
}
