/*
 * Looks up background rows by key and derives from them a size, a shader name, a quality string
 * and a sprite descriptor. getSpriteInfo hands width and height to the caller's callback, then
 * returns a colon-separated string. It starts with "A" when the row names an animation file and
 * animation, and with "I" for a plain image. Every lookup tolerates a null or empty key and an
 * unknown key by returning a default.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBgsParser : csXmlParserBase
{
    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }

    public const string kKEY_NAME = "name";
    public const string kKEY_ANIFILE = "ani_file";
    public const string kKEY_ANIMATION = "animation";
    public const string kKEY_IMG = "img";
    public const string kKEY_WIDTH = "width";
    public const string kKEY_HEIGHT = "height";
    public const string kKEY_CNT = "cnt";
    public const string kKEY_SHADER = "shader";
    public const string kKEY_QUALITY = "quality";


    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_bgs";
    }

    public Dictionary<string, string> getDic(string key)
    {
        // Checked first because Dictionary.ContainsKey throws on a null key.
        if (string.IsNullOrEmpty(key))
            return null;

        if (_dualDic.ContainsKey(key) == true)
        {
            return _dualDic[key];
        }

        return null;
    }

    public Vector2 getSize(string key)
    {
        // Unknown or empty keys yield a zero size, so callers cannot tell a missing row from a 0x0
        // one.
        Vector2 size = Vector2.zero;

        if (!string.IsNullOrEmpty(key) && _dualDic.ContainsKey(key) == true)
        {
            Dictionary<string, string> dic = _dualDic[key];
            size.x = csAssistFunc.ToFloat(dic[kKEY_WIDTH]);
            size.y = csAssistFunc.ToFloat(dic[kKEY_HEIGHT]);
        }

        return size;
    }

    public string getShader(string key)
    {
        // Null when the key is missing; a present row must carry the shader column or the indexer
        // throws.
        string shader = null;

        if (!string.IsNullOrEmpty(key) && _dualDic.ContainsKey(key) == true)
        {
            Dictionary<string, string> dic = _dualDic[key];
            shader = dic[kKEY_SHADER];
        }

        return shader;
    }

    public string getQuality(string key)
    {
        // Quality is the only optional column here: "32bit" is returned when the key is unknown or
        // the row has no quality entry.
        string quality = "32bit";

        if (!string.IsNullOrEmpty(key) && _dualDic.ContainsKey(key) == true)
        {
            Dictionary<string, string> dic = _dualDic[key];

            if (dic.ContainsKey(kKEY_QUALITY))
            {
                quality = dic[kKEY_QUALITY];
            }
        }

        return quality;
    }

    public string getSpriteInfo(string key, string imgPos, BgsDelegate ev)
    {
        // With no callback the row is never read and null comes back.
        if( ev != null )
        {
            Dictionary<string, string> dic = getDic(key);
            if (dic != null)
            {
                // The callback fires before the descriptor is built, in both the animated and the
                // image case.
                ev(csAssistFunc.ToInt(dic[kKEY_WIDTH]), csAssistFunc.ToInt(dic[kKEY_HEIGHT]));

                string anifile = dic[kKEY_ANIFILE];
                string animation = dic[kKEY_ANIMATION];
                string cnt = dic[kKEY_CNT];
                string img = dic[kKEY_IMG];

                // For ani_file "bg1", animation "idle", imgPos "p" and cnt "4" the result is
                // "A:bg1:idle:p:4"; if either animation column is empty it falls back to "I:" plus
                // img and imgPos.
                if( !string.IsNullOrEmpty(anifile) && !string.IsNullOrEmpty(animation) )
                {
                    return "A:" + anifile + ":" + animation + ":" + imgPos + ":" + cnt.ToString();
                }
                else
                {
                    return "I:" + img + ":" + imgPos;
                }
            }
        }

        return null;
    }

    public delegate void BgsDelegate(int width, int height);
}
