/*
 * Builds a csCharFileInfo for every character-file row and works out whether each is still locked
 * from the stages the caller reports as cleared. Each entry also gets a file name looked up in the
 * character-info table through the game manager, with the row's info_icon as key. getDic gives raw
 * row access and returns null for unknown keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class csCharFileInfoParser : csXmlParserBase
{
    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }

    public const string kKEY_KEY = "key";
    public const string kKEY_CHAR_NO = "char_no";
    public const string kKEY_UNLOCK_STAGE_ID = "unlock_stage_id";
    public const string kKEY_INFO_ICON = "info_icon";
    public const string kKEY_INFO_FILE = "info_file";
    public const string kKEY_INFO_TEXT = "info_text";
    public const string kKEY_SORT = "sort";

    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_char_file_info";
    }

    public Dictionary<string, string> getDic(string key)
    {
        if (_dualDic.ContainsKey(key) == true)
        {
            return _dualDic[key];
        }

        return null;
    }

    public List<csCharFileInfo> CharFileInfoList(List<string> goodStageIdList)
    {
        csGameManager gm = C.GM();
        List<csCharFileInfo> specifiedList = new List<csCharFileInfo>();
        // Entries follow the table's enumeration order; the sort value is carried along but not
        // applied here.
        foreach (string key in _dualDic.Keys)
        {
            Dictionary<string, string> dic = _dualDic[key];
            string charKey = dic[kKEY_KEY];
            int charNo = csAssistFunc.ToInt(dic[kKEY_CHAR_NO]);
            string unlockStageId = dic[kKEY_UNLOCK_STAGE_ID];
            string infoIcon = dic[kKEY_INFO_ICON];
            string infoFile = dic[kKEY_INFO_FILE];
            string infoText = dic[kKEY_INFO_TEXT];
            int sort = csAssistFunc.ToInt(dic[kKEY_SORT]);
            // Locked only if an unlock stage is set and absent from goodStageIdList: unlock "s3"
            // with list ["s1"] is locked, an empty unlock id is never locked. The list is not read
            // when the id is empty.
            bool lockState = !string.IsNullOrEmpty(unlockStageId) && goodStageIdList.Find(x => x.Equals(unlockStageId)) == null;
            // Resolves through csCharInfoParser.getFileName, which yields an empty string for an
            // unknown icon key.
            string charFileName = gm.StrMgr.CharInfo.getFileName(infoIcon);
            csCharFileInfo charFileInfo = new csCharFileInfo(charKey, charNo, unlockStageId, infoIcon, infoFile, infoText, sort, lockState, charFileName);
            specifiedList.Add(charFileInfo);
        }
        return specifiedList;
    }
}
