/*
 * Holds category popup rows keyed by name, each giving texture paths and a link. getDic answers
 * null for null, empty or unknown keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class csCategoryPopupParser : csXmlParserBase
{
    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }

    public const string kKEY_TEXTURE_PATH = "texture_path";
    public const string kKEY_TEXTURE_BTN_PATH = "texture_btn_path";
    public const string kKEY_LINK = "link";

    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_category_popup";
    }

    public Dictionary<string, string> getDic(string key)
    {
        if (string.IsNullOrEmpty(key))
            return null;

        if (_dualDic.ContainsKey(key) == true)
        {
            return _dualDic[key];
        }

        return null;
    }
}
