/*
 * Holds camera-work rows and builds csStoryCameraWork.CameraWorkInfo objects from them for
 * dialogue use. A key may carry a parenthesised suffix: the part before "(" selects the row, and
 * the sub-values read from the full key are applied afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class csCameraworksParser : csXmlParserBase
{
    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }

    public const string kTYPE = "type";
    public const string kIS_CAMERASHAKE = "is_camerashake";

    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_cameraworks";
    }

    public Dictionary<string, string> getDic(string key)
    {
        if (_dualDic.ContainsKey(key) == true)
        {
            return _dualDic[key];
        }

        return null;
    }

    /// <summary>
    /// 해당 카메라와크를 리턴, 다이얼로그에서 카메라와크를 파라메터값으로 넘기기 위한 처리
    /// </summary>
    public csStoryCameraWork.CameraWorkInfo GetCamerawork(string key)
    {
        csStoryCameraWork.CameraWorkInfo info = null;
        // Null or empty keys return null at once.
        if (string.IsNullOrEmpty(key))
            return info;

        Dictionary<string, string> subValues = csAssistFunc.GetSubValues(key);
        // Only the text before the first "(" is kept, so "zoom(x)" looks up row "zoom".
        string[] keyValuePair = key.Split('(');
        key = keyValuePair[0];
        if (_dualDic.ContainsKey(key) == true)
        {
            info = new csStoryCameraWork.CameraWorkInfo();
            info.AnimationKey = key;
            info.Init(_dualDic[key]);
        }

        // Sub-values are applied after Init and only when the base row existed.
        if (info != null && subValues != null)
            info.SetDictionary(subValues);

        return info;
    }
}
