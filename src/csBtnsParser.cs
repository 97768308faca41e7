/*
 * Looks up button rows by key for their size and for a sprite descriptor. getSpriteInfo first
 * passes the title, the r, g and b colour values, width, height and event string to the caller's
 * callback, then returns "A:atlas:sprite:imgPos" when both atlas and sprite names are set, or
 * "I:img:imgPos" otherwise. Null, empty and unknown keys end in defaults instead of exceptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBtnsParser : csXmlParserBase
{
    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }

    public const string kKEY_NAME = "name";
    public const string kKEY_ATLASFILE = "atlas_file";
    public const string kKEY_SPRITENAME = "sprite_name";
    public const string kKEY_IMG = "img";
    public const string kKEY_TITLE = "title";
    public const string kKEY_R = "r";
    public const string kKEY_G = "g";
    public const string kKEY_B = "b";
    public const string kKEY_WIDTH = "width";
    public const string kKEY_HEIGHT = "height";
    public const string kKEY_EVENT = "event";

    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_btns";
    }

    public Dictionary<string, string> getDic(string key)
    {
        // Guards null before ContainsKey, which would throw on it.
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
        Vector2 size = Vector2.zero;

        // A missing row gives Vector2.zero; a present row must have width and height.
        if (!string.IsNullOrEmpty(key) && _dualDic.ContainsKey(key) == true)
        {
            Dictionary<string, string> dic = _dualDic[key];
            size.x = csAssistFunc.ToFloat(dic[kKEY_WIDTH]);
            size.y = csAssistFunc.ToFloat(dic[kKEY_HEIGHT]);
        }

        return size;
    }

    public string getSpriteInfo(string key, string imgPos, BtnDelegate ev)
    {
        // Without a callback nothing is read and null is returned.
        if( ev != null )
        {
            Dictionary<string, string> dic = getDic(key);
            if (dic != null)
            {
                // Colour parts come back as floats through csAssistFunc.ToFloat, while width and
                // height use ToInt, so fractional sizes are cut to whatever ToInt makes of them.
                ev(dic[kKEY_TITLE], csAssistFunc.ToFloat(dic[kKEY_R]), csAssistFunc.ToFloat(dic[kKEY_G]), 
                    csAssistFunc.ToFloat(dic[kKEY_B]), csAssistFunc.ToInt(dic[kKEY_WIDTH]), csAssistFunc.ToInt(dic[kKEY_HEIGHT]), 
                    dic[kKEY_EVENT]);

                string atlas = dic[kKEY_ATLASFILE];
                string sprite = dic[kKEY_SPRITENAME];
                string img = dic[kKEY_IMG];

                // Both atlas and sprite must be non-empty; with only one of them set the image
                // path is used.
                if (!string.IsNullOrEmpty(atlas) && !string.IsNullOrEmpty(sprite))
                {
                    return "A:" + atlas + ":" + sprite + ":" + imgPos;
                }
                else
                {
                    return "I:" + img + ":" + imgPos;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Signature the caller implements to receive the button's display values.
    /// </summary>
    public delegate void BtnDelegate(string title, float r, float g, float b, int width, int height, string ev);
}
