using UnityEngine;

/// <summary>
/// An investigation item: found on a quest, collected in a series. A new item stays "new" until
/// it has been looked at (Checked), which is remembered on the device.
/// </summary>
public class csQuestItemInfo
{
	private const string kCHECKED_KEY = "QuestItemChecked_";

	public string itemId = string.Empty;
	public string seriesId = string.Empty;
	public string questId = string.Empty;
	public string itemNo = string.Empty;
	public string itemName = string.Empty;
	public string itemDetail = string.Empty;
	public string itemRare = string.Empty;
	public int haveCount;

	/// <summary>The rarity as a number (itemRare "4" gives 4).</summary>
	public int rare { get { return csAssistFunc.ToInt(itemRare); } }

	public bool IsHave()
	{
		return haveCount > 0;
	}

	public bool IsNew()
	{
		return IsHave() && PlayerPrefs.GetInt(kCHECKED_KEY + itemId, 0) == 0;
	}

	public void Checked()
	{
		PlayerPrefs.SetInt(kCHECKED_KEY + itemId, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// An item of a reply, at path (for example "res_data", "get_item").
	/// </summary>
	public static csQuestItemInfo Parse(JSONObject jso, params object[] path)
	{
		csQuestItemInfo info = new csQuestItemInfo();
		info.itemId = read(jso, path, "item_id");
		info.seriesId = read(jso, path, "series_id");
		info.questId = read(jso, path, "quest_id");
		info.itemNo = read(jso, path, "item_no");
		info.itemName = read(jso, path, "item_name");
		info.itemDetail = read(jso, path, "item_detail");
		info.itemRare = read(jso, path, "item_rare");
		info.haveCount = csAssistFunc.ToInt(read(jso, path, "have_count"));
		return info;
	}

	private static string read(JSONObject jso, object[] path, string key)
	{
		object[] full = new object[path.Length + 1];
		path.CopyTo(full, 0);
		full[path.Length] = key;
		return jsoUtil.jsoStringRead(jso, full);
	}
}
