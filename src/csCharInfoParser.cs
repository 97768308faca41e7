/*
 * Reads per-character presentation settings such as name, mouth speed, colour and file name. Each
 * getter goes through getDic and falls back to a default when the key or the column is missing, so
 * callers never get null from them.
 */
using UnityEngine;
using System.Collections.Generic;

public class csCharInfoParser : csXmlParserBase
{
    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }

    public const string kKEY_NAME = "name";
    public const string kKEY_EYE_SPEED = "eye_speed";
    public const string kKEY_EYE_INTERVAL = "eye_interval";
    public const string kKEY_INTERVAL_RANGE = "eye_interval_range";
    public const string kKEY_MOUTH_SPEED = "mouse_speed";
    public const string kKEY_COLOR = "color";
    public const string kKEY_FILE_NAME = "file_name";

    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_char_info";
    }

    /// <summary>
    /// Null on an unknown key, which the typed getters below rely on; a null key would throw inside
    /// ContainsKey.
    /// </summary>
    public Dictionary<string, string> getDic(string key)
    {
        if (_dualDic.ContainsKey(key) == true)
        {
            return _dualDic[key];
        }

        return null;
    }

    // string 타입
    public string getName(string key)
    {
        // Both the row and the name column must exist; otherwise the result is an empty string,
        // not null.
        Dictionary<string, string> dic = getDic(key);
        if (dic != null && dic.ContainsKey(kKEY_NAME))
        {
            return dic[kKEY_NAME];
        }
        return string.Empty;
    }

    // float 타입
    public float getMouthSpeed(string key)
    {
        // Parsed with csAssistFunc.ToFloat only when the column is present.
        Dictionary<string, string> dic = getDic(key);
        if (dic != null && dic.ContainsKey(kKEY_MOUTH_SPEED))
        {
            return csAssistFunc.ToFloat(dic[kKEY_MOUTH_SPEED]);
        }
        // A missing row or column means a speed of 1.0f.
        return 1.0f;
    }

    // string 타입
    public string getColor(string key)
    {
        Dictionary<string, string> dic = getDic(key);
        if (dic != null && dic.ContainsKey(kKEY_COLOR))
        {
            return dic[kKEY_COLOR];
        }
        return string.Empty;
    }

    // string 타입
    public string getFileName(string key)
    {
        Dictionary<string, string> dic = getDic(key);
        if (dic != null && dic.ContainsKey(kKEY_FILE_NAME))
        {
            return dic[kKEY_FILE_NAME];
        }
        return string.Empty;
    }
}
