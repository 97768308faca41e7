/*
 * Turns banner rows from the inherited two-level table _dualDic (row key to a column-name/value
 * map) into csBannerInfo objects for the running platform. Hidden rows are dropped, and only rows
 * whose platform code fits the current device are kept. The Dic property exposes the same table
 * for direct reads or replacement.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBannerParser : csXmlParserBase
{
    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }

    public const string kBANNER_ID = "banner_id";
    public const string kSTATE = "status";
    public const string kBANNER_PATH = "banner_path";
    public const string kTYPE = "type";
    public const string kPLATFORM = "platform";
    public const string kDETAIL = "banner_detail";
    public const string kRELEASE_DATE = "release_date";
    public const string kFINISH_DATE = "finish_date";

    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_set_banner";
    }

    /// <summary>
    /// Returns null for an unknown key; a null key is not guarded here, so ContainsKey would throw.
    /// </summary>
    public Dictionary<string, string> getDic(string key)
    {
        if (_dualDic.ContainsKey(key) == true)
        {
            return _dualDic[key];
        }

        return null;
    }

    public List<csBannerInfo> getList()
    {
        List<csBannerInfo> list = new List<csBannerInfo>();

        // With no table loaded the caller gets an empty list rather than null.
        if (!object.ReferenceEquals(_dualDic, null))
        {
            foreach (Dictionary<string, string> dic in _dualDic.Values)
            {
                bool bEnable = false;

                // Rows marked "Z" are skipped before platform checks; every row must have status
                // and platform columns or the indexer throws.
                if (dic[kSTATE].Equals("Z"))
                {
                    continue;
                }

                if (Application.platform == RuntimePlatform.Android)
                {
                    // Code "3" is shown on both platforms, "2" only on Android and "1" on every
                    // other platform, the editor included.
                    bEnable = (dic[kPLATFORM].Equals("2") || dic[kPLATFORM].Equals("3"));
                }
                else
                {
                    bEnable = (dic[kPLATFORM].Equals("1") || dic[kPLATFORM].Equals("3"));
                }

                if (bEnable)
                {
                    list.Add(new csBannerInfo(dic[kBANNER_ID], dic[kSTATE], dic[kBANNER_PATH], dic[kPLATFORM], dic[kTYPE], dic[kDETAIL], dic[kRELEASE_DATE], dic[kFINISH_DATE]));
                }
            }
        }

        return list;
    }
}
