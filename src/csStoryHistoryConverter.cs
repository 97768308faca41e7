/// <summary>
/// Builds the text of a story history log from name and dialogue entries. It wraps text in
/// bracketed color tags, strips inline control codes and turns bold codes into [b] tags. A log can
/// begin with HistoryInit, which opens the default color, then take one MakeLine or MakeSelectLine
/// result per entry, and end with HistoryFooter. The public MakeContent also passes its result
/// through the story font decoder. Every member is static, and the only stored values are
/// constants.
/// </summary>
public class csStoryHistoryConverter {
    #region Constant

    private static string	kKEY_WORDS_START		= "ST000007";
    private static string	kKEY_WORDS_END			= "ST000008";

    /// <summary>
    /// The default text color is picked from the project constant when the type is initialized; any
    /// project not listed falls back to the last value.
    /// </summary>
    public static string kCODE_DEFAULT_TEXTCOLOR =
        C.kPROJECT == C.PROJECT.THIEF ? "FFFFFF" :
        C.kPROJECT == C.PROJECT.MONEY ? "000000" :
        C.kPROJECT == C.PROJECT.DETECT ? "FFFFFF" : 
        C.kPROJECT == C.PROJECT.DETECT2 ? "FFFFFF" : 
        C.kPROJECT == C.PROJECT.SUMATORI ? "FFFFFF" : "000000";
    private static string kSTRING_BB_START = "[";
    private static string kSTRING_BB_END = "]";

    private static string	kSTRING_EOBB	    = "[-]";
    private static string	kSTRING_SPACE	    = "\u3000";//全角スペース
    private static string	kSTRING_SPEED_START = "@:";
    private static string	kSTRING_SPEED_END	= "@";


    #endregion
    
    #region Common functions

    public static string HistoryInit () {
        string str = string.Empty;
        
        // 初期のテキスト色あわせ
        str += BBColorCode (kCODE_DEFAULT_TEXTCOLOR);

        return str;
    }

    public static string HistoryFooter(){
        string str = string.Empty;
        
        str += "\n";

        return str;
    }

    public static string DecodeHistory (string str) {
        return C.GM ().StrMgr.StoryFont.decodeFont (str);
    }

    #endregion

    #region Private functions

    /// <summary>
    /// Puts the name on its own line, then a line that starts with a space and holds the content
    /// between the strings looked up for ST000007 and ST000008. Newlines and full-width spaces are
    /// removed from the content.
    /// </summary>
    private static string MakeNameContent(string name, string content)
    {
        string str = string.Empty;
        str += "\n" + name + "\n ";
        {
            str += csGameManager.GetString(kKEY_WORDS_START);
            str += content.Replace("\n", string.Empty).Replace(kSTRING_SPACE, string.Empty);
        }
        
        // Bold codes are converted after the name has been added, so they become tags in the name
        // as well as in the content.
        str = str.Replace("@b:@", "[b]");
        str = str.Replace("@/b:@", "[/b]");
        
        str += csGameManager.GetString(kKEY_WORDS_END);
        
        return str;
    }

    private static string MakeContent(string content)
    {
        string str = string.Empty;
        str += "\n";
        {
            str += kSTRING_SPACE + content.Replace("\n", string.Empty).Replace(kSTRING_SPACE, string.Empty);
        }
        
        str = str.Replace("@b:@", "[b]");
        str = str.Replace("@/b:@", "[/b]");
        
        str += "\n";
        
        return str;
    }
    
    #endregion

    #region Common functions

    /// <summary>
    /// USERNAME1 and USERNAME2 are replaced with the user's last and first names. Color is added
    /// only when colorType includes the name.
    /// </summary>
    public static string MakeName (string name, string colorCode, csStoryHistoryPopup.ColorTypes colorType) {
        if (string.IsNullOrEmpty (name)) {
			return name;
		}
		
		name = name.Replace ("USERNAME1", C.GM ().GameInfo.UserInfo.LastName);
		name = name.Replace ("USERNAME2", C.GM ().GameInfo.UserInfo.FirstName);

		if (csStoryHistoryPopup.ColorTypes.Name == colorType || csStoryHistoryPopup.ColorTypes.NameAndContent == colorType) {
            name = AddBBColorCode (name, colorCode);
		}

		return name;
	}

	/// <summary>
	/// A "movie" animation string yields an empty string. Otherwise the content is colored and
	/// stripped of speed, title and history-only codes, in that order, before it is decoded.
	/// </summary>
	public static string MakeContent (string animationStr, string content, string colorCode, csStoryHistoryPopup.ColorTypes colorType) {
		if (!string.IsNullOrEmpty (animationStr) && animationStr.Equals ("movie")) {
			return string.Empty;
		}

		if (!string.IsNullOrEmpty (content) &&
		    (csStoryHistoryPopup.ColorTypes.Content == colorType || csStoryHistoryPopup.ColorTypes.NameAndContent == colorType)) {
            content = AddBBColorCode (content, colorCode);
		}
		
		content = RemoveSpeedCode (content);
		content = RemoveAnotherModeCode (content);
		content = RemoveOnlyHistoryCode(content);
		content = DecodeHistory (content);

		return content;
	}

	/// <summary>
	/// Unlike the public MakeContent, this path does not remove history-only codes or decode the
	/// font. It hands the text to the private MakeContent or MakeNameContent, depending on whether
	/// a name is present.
	/// </summary>
	public static string MakeNameAndContent (string name, string content, string colorCode, csStoryHistoryPopup.ColorTypes colorType) {
		string str = string.Empty;

		if (string.IsNullOrEmpty (name) && string.IsNullOrEmpty (content)) {
			return str;
		}

		if (csStoryHistoryPopup.ColorTypes.Name == colorType) {
            name = AddBBColorCode (name, colorCode);
		}
        else if (csStoryHistoryPopup.ColorTypes.Content == colorType) {
            content = AddBBColorCode (content, colorCode);
		}
        else if (csStoryHistoryPopup.ColorTypes.NameAndContent == colorType) {
            name = AddBBColorCode (name, colorCode);
            content = AddBBColorCode (content, colorCode);
		}

		content = RemoveSpeedCode (content);
		content = RemoveAnotherModeCode (content);
		
		if (string.IsNullOrEmpty (name)) {
			str += MakeContent (content);
		}
        else {
			str += MakeNameContent (name, content);
		}

		return str;
	}

	public static string MakeLine (string name, string content, string colorCode, csStoryHistoryPopup.ColorTypes colorType) {
		string str = string.Empty;

		if (string.IsNullOrEmpty (name) && string.IsNullOrEmpty (content)) {
			// 空行も履歴に記憶する為に改行のみ出力する
			str += "\n";
		}
        else {
			str = MakeNameAndContent (name, content, colorCode, colorType);
			// Each non-empty entry ends with an extra newline after the one the builders already
			// add, which leaves a blank line between entries.
			str += "\n";
		}

		return str;
	}
    
    /// <summary>
    /// A null selection yields an empty string. Otherwise the choice text is marked with "&gt;&gt;
    /// " and followed by a blank line.
    /// </summary>
    public static string MakeSelectLine(SelectData selectedData){
        if(selectedData == null){
            return string.Empty;
        }
        return "\n>> " + selectedData.text + "\n\n";
    }
    
    /// <summary>
    /// Removes every "@:...@" span. For "a@:5@b", the start is 1 and the end '@' is found at 4, so
    /// 4-1+1 = 4 characters are removed, leaving "ab". A "@:" with no closing "@" stops the loop,
    /// and it stays in the text along with any later ones.
    /// </summary>
    public static string RemoveSpeedCode(string str){
        int indexSpeedStart;
        
        while(0 <= (indexSpeedStart = str.IndexOf(kSTRING_SPEED_START))){
            int indexSpeedEnd = str.IndexOf(kSTRING_SPEED_END, indexSpeedStart + kSTRING_SPEED_START.Length);
            
            // speed endが見つからない場合はこれ以上の余計な文字列はないので、ループを抜ける
            if(0 <= indexSpeedEnd){
                str = str.Remove(indexSpeedStart, indexSpeedEnd - indexSpeedStart + kSTRING_SPEED_END.Length);
            }
            else{
                break;
            }
        }
        
		return str;
    }
    
    public static string RemoveAnotherModeCode(string str){
        int indexTitleStart;
        if(0 <= (indexTitleStart = str.IndexOf("@title:"))){
            str = str.Remove(indexTitleStart, "@title:".Length);
        }
        
        return str;
    }
    
    public static string RemoveOnlyHistoryCode(string str){
        int indexStart;
        if(0 <= (indexStart = str.IndexOf("@h:@"))){
            str = str.Remove(indexStart, "@h:@".Length);
        }
        if(0 <= (indexStart = str.IndexOf("@:h@"))){
            str = str.Remove(indexStart, "@:h@".Length);
        }
		return str;
    }
    
    // 引数に「ff0000」等と設定すると、「[ff0000]」の文字列が戻り値で帰ってくる
    private static string BBColorCode(string colorCode){
        return kSTRING_BB_START + colorCode + kSTRING_BB_END;
    }
    
    /// <summary>
    /// Empty text or an empty color returns the text unchanged. Otherwise ("Hi", "ff0000") gives
    /// "[ff0000]Hi[-]".
    /// </summary>
    private static string AddBBColorCode(string str, string colorCode){
        if(string.IsNullOrEmpty(str) || string.IsNullOrEmpty(colorCode)){
            return str;
        }
        
        return BBColorCode(colorCode) + str + kSTRING_EOBB;
    }

	#endregion
}
