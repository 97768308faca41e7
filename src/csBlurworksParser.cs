/*
 * Holds blur-effect rows keyed by name and offers only the whole table and a per-key lookup. The
 * constants name the columns callers read from a returned row.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBlurworksParser : csXmlParserBase
{
    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }


    public const string kIDX = "idx";
    public const string kKEY = "key";
    public const string kDURATION = "duration";
    public const string kDELAY = "delay";
    public const string kTYPE = "type";
    public const string kEASE_TYPE = "ease_type";
    public const string kLOOP_TYPE = "loop_type";
    public const string kTO = "to";
    public const string kFROM = "from";
    public const string kBLUR = "blur_rate";
    public const string kKEY_SHADER_IDX = "shader_idx";

    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_blurworks";
    }

    /// <summary>
    /// Returns null for an unknown key; unlike csBgsParser.getDic, a null key is not checked and
    /// would throw.
    /// </summary>
    public Dictionary<string, string> getDic(string key)
    {
        if (_dualDic.ContainsKey(key) == true)
        {
            return _dualDic[key];
        }

        return null;
    }
}
