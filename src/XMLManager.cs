using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Reads the master tables (XML/t_*.zxt in the documents folder, and the local string table in
/// Resources) into dictionaries. The tables are plain XML, one element per row, one child element
/// per column, all values as text:
///
///   &lt;table&gt;
///     &lt;row&gt;&lt;sale_id&gt;1&lt;/sale_id&gt;&lt;item_id&gt;10&lt;/item_id&gt;&lt;name&gt;...&lt;/name&gt;&lt;/row&gt;
///     ...
///   &lt;/table&gt;
///
/// The element names of the root and the rows are free. Rows keep their file order.
/// - single (XMLDeserialize, XMLDeserializeAsync): the first column's text is the key and the
///   second column's text the value, e.g. &lt;row&gt;&lt;key&gt;CM000001&lt;/key&gt;&lt;text&gt;OK&lt;/text&gt;&lt;/row&gt;.
/// - dual (XMLDeserializeDual): the first column's text is the key of the whole row (all columns,
///   the first included); a repeated key keeps the last row.
/// - list (XMLDeserializeList): rows grouped under the text of their listKey column, in file order;
///   rows without that column are left out.
/// The callbacks are answered at once, before the call returns.
/// </summary>
public class XMLManager : MonoBehaviour
{
	public delegate void FinishedLoad(Dictionary<string, string> dic);
	public delegate void FinishedLoadDual(Dictionary<string, Dictionary<string, string>> dic);
	public delegate void FinishedLoadList(Dictionary<string, List<Dictionary<string, string>>> dic);

	/// <summary>
	/// Single table. isResource true: path is a text asset in Resources (no extension); false: a
	/// file path. A missing table gives null.
	/// </summary>
	public void XMLDeserialize(string path, out Dictionary<string, string> dic, bool isResource)
	{
		dic = null;

		string text = null;
		if(isResource)
		{
			TextAsset asset = Resources.Load(path) as TextAsset;
			if(asset != null)
			{
				text = asset.text;
			}
		}
		else if(File.Exists(path))
		{
			text = File.ReadAllText(path);
		}

		if(text != null)
		{
			dic = toSingle(readRows(text));
		}
	}

	public void XMLDeserializeAsync(string path, FinishedLoad ev)
	{
		ev(toSingle(readRows(File.ReadAllText(path))));
	}

	public void XMLDeserializeDual(string path, FinishedLoadDual ev)
	{
		Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>>();
		foreach(List<KeyValuePair<string, string>> row in readRows(File.ReadAllText(path)))
		{
			if(row.Count == 0)
			{
				continue;
			}
			dic[row[0].Value] = toDic(row);
		}
		ev(dic);
	}

	public void XMLDeserializeList(string path, string listKey, FinishedLoadList ev)
	{
		Dictionary<string, List<Dictionary<string, string>>> dic = new Dictionary<string, List<Dictionary<string, string>>>();
		foreach(List<KeyValuePair<string, string>> row in readRows(File.ReadAllText(path)))
		{
			Dictionary<string, string> rowDic = toDic(row);
			string key;
			if(rowDic.TryGetValue(listKey, out key) == false)
			{
				continue;
			}
			List<Dictionary<string, string>> list;
			if(dic.TryGetValue(key, out list) == false)
			{
				list = new List<Dictionary<string, string>>();
				dic.Add(key, list);
			}
			list.Add(rowDic);
		}
		ev(dic);
	}

	/// <summary>
	/// Every row as its columns (name, text) in file order.
	/// </summary>
	private static List<List<KeyValuePair<string, string>>> readRows(string text)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);

		List<List<KeyValuePair<string, string>>> rows = new List<List<KeyValuePair<string, string>>>();
		foreach(XmlNode rowNode in doc.DocumentElement.ChildNodes)
		{
			if(rowNode.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			List<KeyValuePair<string, string>> row = new List<KeyValuePair<string, string>>();
			foreach(XmlNode col in rowNode.ChildNodes)
			{
				if(col.NodeType == XmlNodeType.Element)
				{
					row.Add(new KeyValuePair<string, string>(col.Name, col.InnerText));
				}
			}
			rows.Add(row);
		}
		return rows;
	}

	private static Dictionary<string, string> toDic(List<KeyValuePair<string, string>> row)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		foreach(KeyValuePair<string, string> col in row)
		{
			dic[col.Key] = col.Value;
		}
		return dic;
	}

	private static Dictionary<string, string> toSingle(List<List<KeyValuePair<string, string>>> rows)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		foreach(List<KeyValuePair<string, string>> row in rows)
		{
			if(row.Count < 2)
			{
				continue;
			}
			dic[row[0].Value] = row[1].Value;
		}
		return dic;
	}
}
