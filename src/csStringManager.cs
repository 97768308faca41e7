/*
 * Creates the game's table parsers as components on this GameObject in Awake and exposes each
 * through a read-only property. A common set is always added. C.kPROJECT then adds the parsers for
 * THIEF, DETECT, DETECT2, SUMATORI or MONEY, so properties that belong only to other projects stay
 * null. Each parser created is also recorded in _listParser, which checkLoad, checkFile and
 * InitString walk to query or reset them as a group. GetStringFromXML forwards key lookups to the
 * string parser.
 */
using UnityEngine;
using System.Collections.Generic;
using TorrinexUtils;

public class csStringManager : MonoBehaviour
{
	private csTStringParser	_tstring;	// 文字列ドキュメント
	private csTKeyItemParser	_tkeystring;		// キーアイテム
	private csItemsParser	_titem;		// アイテムデータ
	private csCoinParser	_tcoin;		// コインデータ
	private csCameraworksParser	_tcameraworks;	// カメラワークデータ
	private csBlurworksParser	_tblurworks;	// ブラーワークデータ
	private csFadeParser		_tfade;			// フェードデータ
	private csEyeOffsetParser	_teyeoffset;	// 目のずれワークデータ
	private csCharInfoParser	_tcharinfo;		// キャラクター情報
	private csScenePositionParser	_tscenePosition;	// 位置情報
	private csImgsParser			_timgs;				// img
	private csPackageParser			_tpackage;
	private csBgsParser           _tbgs;   // 背景情報
	private csEfsParser           _tefs;   // エフェクト情報
	private csTutorialDataParser	_ttutorialData;		// チュートリアルAT情報
	private csTutorialMasterParser	_ttutorialMaster;		// チュートリアルマスター情報
	private csBtnsParser          _tbtns;   // ボタン情報
	private csShaderParser 		  _tshaders; //シェーダー情報
	private csShaderValueParser   _tshaderValues; //シェーダー値
	private csStaffRollParser     _tstaffroll;  //スタッフロール
	private csTranslateParser	  _ttranslate;
    private csSceRouteParser      _tsceroute;   //シーンロードマップCSV
    private csSceStageParser      _tscestage;   //シーンが属するステージCSV
    private csSceMasterParser     _tscemaster;  //シーンマスターCSV
    private csStoryFontParse      _tstoryfont;  //フォントCSV
    private csBannerParser 		  _tbannerparser;
    private csLocalPushParser     _localpushparser;

    private csDoubtFailParser     _tdoubtFail;
    private csDoubtMasterParser   _tdoubtMaster;
    private csDoubtActionParser   _tdoubtAction;

    private csSceSeasonParser     _tsceSeasonParser;
    
    private csMemoParser          _tmemo;
    private csNetaParser          _tneta;

    private csMissionParser       _tmission;
    private csSideMasterParser    _tsideMaster;
    private csMoePhoneParser      _tmoePhone;
    private csEmotionParse        _temotion;
    private csGachaMissionParser  _tgachaMission;
    private csStoryIntroductionParser   _tstoryIntoroduction;
    private csSceAnotherMasterParser    _tsceanothermaster;

    private csTCharProfileParser 	_tcharProfile;
    private csCharFileInfoParser 	_tcharFileInfo;
    private csDetectParser			_tdetectParser;
    private csSuspectDataParser		_tsuspectDataParser;
    private csSceSubAttributeParser _tsceSubAttributeParser;
    private csCategoryPopupParser   _tcategorypopupParser;
    private csSetPopupParser        _tpopupParser;
    private csSetPopupCoinsParser   _tpopupCoinParser;
    private csMapMiniParser         _tmapMiniParser;
    private csCoinRelationParser    _tcoinRelation;

    private csUnlockAsMasterparser  _tunlockAsMaster;

    private csStoryLoadingImageParser _storyLoadingImgParser;
    private csStageMessageParser    _tstageMessage;

    /// <summary>
    /// Held as csStageStep rather than a name ending in Parser, yet added to _listParser like the
    /// others; created only for SUMATORI.
    /// </summary>
    private csStageStep _tstagestep;

    /// <summary>
    /// Serialized, so any entries set in the Inspector stay, and Awake appends its parsers after
    /// them; every group operation walks this list in insertion order.
    /// </summary>
    [SerializeField] private List<csXmlParserBase> _listParser = new List<csXmlParserBase>();

	/// <summary>
	/// Always created in Awake; GetStringFromXML reads through the same field and guards against it
	/// being null.
	/// </summary>
	public csTStringParser TString
	{
		get {
			return _tstring;
		}
	}
	
	/// <summary>
	/// Part of the common set created for every project.
	/// </summary>
	public csTKeyItemParser KeyItems
	{
		get {
			return _tkeystring;
		}
	}

	public csItemsParser Items
	{
		get {
			return _titem;
		}
	}
	public csPackageParser Package
	{
		get {
			return _tpackage;
		}
	}
	
	public csDoubtFailParser DoubtFail
	{
		get{
			return _tdoubtFail;
		}
	}
	public csDoubtMasterParser DoubtMaster
	{
		get{
			return _tdoubtMaster;
		}
	}

    /// <summary>
    /// Only created for the THIEF project; null under every other project.
    /// </summary>
    public csDoubtActionParser DoubtAction
    {
        get
        {
            return _tdoubtAction;
        }
    }

	
	public csCoinParser Coin
	{
		get {
			return _tcoin;
		}
	}

	public csCameraworksParser Cameraworks
	{
		get {
			return _tcameraworks;
		}
	}

	/// <summary>
	/// Only created for the MONEY project; null under every other project.
	/// </summary>
	public csBlurworksParser BlurWorks
	{
		get {
			return _tblurworks;
		}
	}
	
	public csFadeParser Fade
	{
		get {
			return _tfade;
		}
	}

	public csEyeOffsetParser EyeOffset
	{
		get {
			return _teyeoffset;
		}
	}

	public csCharInfoParser CharInfo
	{
		get {
			return _tcharinfo;
		}
	}

	public csScenePositionParser ScenePosition
	{
		get {
			return _tscenePosition;
		}
	}

	public csImgsParser Imgs
	{
		get{
			return _timgs;
		}
	}

	public csBgsParser Bgs                         // 背景情報
	{
		get{
			return _tbgs;
		}
	}

	public csEfsParser Efs                         // エフェクト情報
	{
		get{
			return _tefs;
		}
	}

	public csTutorialDataParser TutorialData
	{
		get{
			return _ttutorialData;
		}
	}
	public csTutorialMasterParser TutorialMaster
	{
		get{
			return _ttutorialMaster;
		}
	}

	public csBtnsParser Btns                         // ボタン情報
	{
		get{
			return _tbtns;
		}
	}

	public csShaderParser Shaders                         // シェーダー情報
	{
		get{
			return _tshaders;
		}
	}

	public csShaderValueParser ShaderValues                         // シェーダー値
	{
		get{
			return _tshaderValues;
		}
	}
	
	public csStaffRollParser StaffRoll
	{
		get {
			return _tstaffroll;
		}
	}

	public csTranslateParser Translate
	{
		get {
			return _ttranslate;
		}
	}
    
    /// <summary>
    /// Only created for THIEF; callers in other projects get null.
    /// </summary>
    public csSceSeasonParser SceSeason
    {
        get
        {
            return _tsceSeasonParser;
        }
    }

    /// <summary>
    /// Part of the common set, so it is available in every project.
    /// </summary>
    public csSceRouteParser SceRoute                         //シーンロードマップCSV読み込み
    {
        get
        {
            return _tsceroute;
        }
    }

    public csSceStageParser SceStage                         //シーンが属するステージ情報CSV読み込み
    {
        get
        {
            return _tscestage;
        }
    }

    public csSceMasterParser SceMaster                          //シーンマスター情報CSV読み込み
    {
        get
        {
            return _tscemaster;
        }
    }

    public csStoryFontParse StoryFont                          //フォント情報CSV読み込み
    {
        get
        {
            return _tstoryfont;
        }
    }

    /// <summary>
    /// THIEF only; null elsewhere.
    /// </summary>
    public csNetaParser Neta
    {
        get
        {
            return _tneta;
        }
    }

    /// <summary>
    /// THIEF only; null elsewhere.
    /// </summary>
    public csMissionParser Mission
    {
        get{
            return _tmission;
        }
    }

    /// <summary>
    /// THIEF only; null elsewhere.
    /// </summary>
    public csSideMasterParser SideMaster
    {
        get{
            return _tsideMaster;
        }
    }

    /// <summary>
    /// THIEF only; null elsewhere.
    /// </summary>
    public csMoePhoneParser MoePhone
    {
        get
        {
            return _tmoePhone;
        }
    }

    /// <summary>
    /// THIEF only; null elsewhere.
    /// </summary>
    public csEmotionParse Emotion
    {
        get{
            return _temotion;
        }
    }

    /// <summary>
    /// THIEF only; null elsewhere.
    /// </summary>
    public csMemoParser Memo
    {
        get{
            return _tmemo;
        }
    }

    /// <summary>
    /// Created for THIEF, DETECT, DETECT2 and SUMATORI, each block adding its own instance; null
    /// under MONEY.
    /// </summary>
    public csTCharProfileParser CharProfile
    {
        get{
            return _tcharProfile;
        }
    }

    /// <summary>
    /// Same project coverage as CharProfile: THIEF, DETECT, DETECT2 and SUMATORI.
    /// </summary>
    public csCharFileInfoParser CharFileInfo
    {
        get{
            return _tcharFileInfo;
        }
    }

    /// <summary>
    /// Same project coverage as CharProfile: THIEF, DETECT, DETECT2 and SUMATORI.
    /// </summary>
    public csDetectParser Detect
    {
        get{
            return _tdetectParser;
        }
    }

    /// <summary>
    /// Same project coverage as CharProfile: THIEF, DETECT, DETECT2 and SUMATORI.
    /// </summary>
    public csSuspectDataParser SuspectData
    {
        get{
            return _tsuspectDataParser;
        }
    }

    /// <summary>
    /// Created for DETECT, DETECT2 and SUMATORI, not for THIEF or MONEY.
    /// </summary>
    public csSceSubAttributeParser SceSubAttribute
    {
        get{
            return _tsceSubAttributeParser;
        }
    }

    /// <summary>
    /// Created for DETECT and SUMATORI only; DETECT2 leaves it null.
    /// </summary>
    public csCategoryPopupParser CategoryPopup
    {
        get{
            return _tcategorypopupParser;
        }
    }

    /// <summary>
    /// Part of the common set created for every project.
    /// </summary>
    public csBannerParser Banner
    {
    	get{
    		return _tbannerparser;
    	}
    }

    /// <summary>
    /// Part of the common set created for every project.
    /// </summary>
    public csLocalPushParser LocalPush
    {
        get{
            return _localpushparser;
        }
    }

    /// <summary>
    /// MONEY only; null under every other project.
    /// </summary>
    public csSetPopupParser SetPopup
    {
        get
        {
            return _tpopupParser;
        }
    }

    /// <summary>
    /// MONEY only; null under every other project.
    /// </summary>
    public csSetPopupCoinsParser SetPopupCoins
    {
        get
        {
            return _tpopupCoinParser;
        }
    }
    
    /// <summary>
    /// MONEY only; null under every other project.
    /// </summary>
    public csMapMiniParser MapMini
    {
        get
        {
            return _tmapMiniParser;
        }
    }

    /// <summary>
    /// MONEY only; null under every other project.
    /// </summary>
    public csCoinRelationParser CoinRelation
    {
        get
        {
            return _tcoinRelation;
        }
    }
    /// <summary>
    /// Created for THIEF and SUMATORI; null under the others.
    /// </summary>
    public csGachaMissionParser GachaMission
    {
        get
        {
            return _tgachaMission;
        }
    }

    /// <summary>
    /// THIEF only; null elsewhere.
    /// </summary>
    public csStoryIntroductionParser StoryIntroduction
    {
        get
        {
            return _tstoryIntoroduction;
        }
    }

    /// <summary>
    /// THIEF only; null elsewhere.
    /// </summary>
    public csSceAnotherMasterParser SceAnotherMaster
    {
        get
        {
            return _tsceanothermaster;
        }
    }

    /// <summary>
    /// Created for DETECT2 and SUMATORI.
    /// </summary>
    public csUnlockAsMasterparser UnlockAsMaster
    {
        get
        {
            return _tunlockAsMaster;
        }
    }

    /// <summary>
    /// Created for DETECT2 and SUMATORI.
    /// </summary>
    public csStoryLoadingImageParser StoryLoadingImgParser
    {
        get
        {
            return _storyLoadingImgParser;
        }
    }

    /// <summary>
    /// Created for DETECT2 and SUMATORI.
    /// </summary>
    public csStageMessageParser StageMessage
    {
        get
        {
            return _tstageMessage;
        }
    }

    /// <summary>
    /// SUMATORI only; null under every other project.
    /// </summary>
    public csStageStep StageStep
    {
        get
        {
            return _tstagestep;
        }
    }

    /// <summary>
    /// データが存在するかどうか
    /// クエストUIで使用している
    /// </summary>
    /// <returns><c>true</c>, if load was checked, <c>false</c> otherwise.</returns>
    public bool checkLoad()
    {
        // Parsers are checked in list order and the loop stops at the first failure; an empty list
        // returns true.
        foreach (csXmlParserBase parser in _listParser)
        {
            // 一つでもデータなかったらfalse
            if (!parser.checkDic())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// ファイルが存在するかどうかを調べます
    /// </summary>
    /// <returns><c>true</c> ファイルが存在しない <c>false</c> ファイルが存在する or 未チェック.</returns>
    public bool checkFile()
    {
        // Returns true only when every parser reports IsFileNotFound; the first parser that
        // doesn't ends the loop with false. An empty list also gives true.
        foreach (csXmlParserBase parser in _listParser)
        {
            if (!parser.IsFileNotFound)
            {
                return false;
            }
        }
        return true;
    }
	
	void Awake()
	{
		// Runs before any parser is added, so it resets only parsers already in the serialized
		// list; the ones created below are not reset here.
		InitString();

		// for item
		_titem = gameObject.AddComponent<csItemsParser>();
        // Each parser is recorded in _listParser right after AddComponent attaches it to this
        // GameObject, so the group checks and resets include it.
        _listParser.Add(_titem);

		// for package
		_tpackage = gameObject.AddComponent<csPackageParser>();
        _listParser.Add(_tpackage);

		// for string
		_tstring = gameObject.AddComponent<csTStringParser>();
        _listParser.Add(_tstring);

		// The key item parser is created right after the string parser and, like every common
		// parser, before the project blocks.
		_tkeystring = gameObject.AddComponent<csTKeyItemParser>();
        _listParser.Add(_tkeystring);

		_tcoin = gameObject.AddComponent<csCoinParser>();
        _listParser.Add(_tcoin);

		// for camera work
		_tcameraworks = gameObject.AddComponent<csCameraworksParser>();
        _listParser.Add(_tcameraworks);

		_tfade = gameObject.AddComponent<csFadeParser>();
        _listParser.Add(_tfade);

		// for eye offset
		_teyeoffset = gameObject.AddComponent<csEyeOffsetParser>();
        _listParser.Add(_teyeoffset);

		// for chara info
		_tcharinfo = gameObject.AddComponent<csCharInfoParser>();
        _listParser.Add(_tcharinfo);

		// for scene position
		_tscenePosition = gameObject.AddComponent<csScenePositionParser>();
        _listParser.Add(_tscenePosition);

		// for img
		_timgs = gameObject.AddComponent<csImgsParser>();
        _listParser.Add(_timgs);

		_tbgs = gameObject.AddComponent<csBgsParser>();
        _listParser.Add(_tbgs);

		_tefs = gameObject.AddComponent<csEfsParser>();
        _listParser.Add(_tefs);

		_ttutorialData = gameObject.AddComponent<csTutorialDataParser>();
        _listParser.Add(_ttutorialData);

		_ttutorialMaster = gameObject.AddComponent<csTutorialMasterParser>();
        _listParser.Add(_ttutorialMaster);

		_tbtns = gameObject.AddComponent<csBtnsParser>();
        _listParser.Add(_tbtns);

		_tshaders = gameObject.AddComponent<csShaderParser>();
        _listParser.Add(_tshaders);

		_tshaderValues = gameObject.AddComponent<csShaderValueParser>();
        _listParser.Add(_tshaderValues);

		_tstaffroll = gameObject.AddComponent<csStaffRollParser>();
        _listParser.Add(_tstaffroll);
		
		_ttranslate = gameObject.AddComponent<csTranslateParser>();
        // The translate parser is the last of the common parsers up to here; the scene, font,
        // banner and local push parsers that follow are also added for every project.
        _listParser.Add(_ttranslate);

        _tsceroute = gameObject.AddComponent<csSceRouteParser>();           //ロードマップCSV
        _listParser.Add(_tsceroute);

        _tscestage = gameObject.AddComponent<csSceStageParser>();           //シーンが属するステージCSV
        _listParser.Add(_tscestage);

        _tscemaster = gameObject.AddComponent<csSceMasterParser>();         //シーンマスターCSV
        _listParser.Add(_tscemaster);

        _tstoryfont = gameObject.AddComponent<csStoryFontParse>();         //フォントCSV
        _listParser.Add(_tstoryfont);

        _tbannerparser = gameObject.AddComponent<csBannerParser>();
        _listParser.Add(_tbannerparser);

        _localpushparser = gameObject.AddComponent<csLocalPushParser>();
        _listParser.Add(_localpushparser);

        // Each block compares C.kPROJECT with a different project constant, so at most one block
        // runs. Parsers shared by several projects, such as the character profile parser, are
        // created separately inside each block that needs them.
        if (C.kPROJECT == C.PROJECT.THIEF)
        {
            // for sma_chr
            _tcharProfile = gameObject.AddComponent<csTCharProfileParser>();
            _listParser.Add(_tcharProfile);

            // for char_fileinfo
            _tcharFileInfo = gameObject.AddComponent<csCharFileInfoParser>();
            _listParser.Add(_tcharFileInfo);

            // for detect
            _tdetectParser = gameObject.AddComponent<csDetectParser>();
            _listParser.Add(_tdetectParser);

            // for suspect
            _tsuspectDataParser = gameObject.AddComponent<csSuspectDataParser>();
            _listParser.Add(_tsuspectDataParser);

            _tsceSeasonParser = gameObject.AddComponent<csSceSeasonParser>();
            _listParser.Add(_tsceSeasonParser);

            _tmemo = gameObject.AddComponent<csMemoParser>();
            _listParser.Add(_tmemo);

            _tneta = gameObject.AddComponent<csNetaParser>();
            _listParser.Add(_tneta);

            _tmission = gameObject.AddComponent<csMissionParser>();
            _listParser.Add(_tmission);

            _tsideMaster = gameObject.AddComponent<csSideMasterParser>();
            _listParser.Add(_tsideMaster);
            
            _tmoePhone = gameObject.AddComponent<csMoePhoneParser>();
            _listParser.Add(_tmoePhone);

            _tdoubtAction = gameObject.AddComponent<csDoubtActionParser>();
            _listParser.Add(_tdoubtAction);
            
            _temotion = gameObject.AddComponent<csEmotionParse>();
            _listParser.Add(_temotion);

            _tgachaMission = gameObject.AddComponent<csGachaMissionParser>();
            _listParser.Add(_tgachaMission);

            _tstoryIntoroduction = gameObject.AddComponent<csStoryIntroductionParser>();
            _listParser.Add(_tstoryIntoroduction);

            _tsceanothermaster = gameObject.AddComponent<csSceAnotherMasterParser>();
            _listParser.Add(_tsceanothermaster);
        }

        // 廉価版
        if (C.kPROJECT == C.PROJECT.DETECT)
        {
            // for sma_chr
            _tcharProfile = gameObject.AddComponent<csTCharProfileParser>();
            _listParser.Add(_tcharProfile);

            // for char_fileinfo
            _tcharFileInfo = gameObject.AddComponent<csCharFileInfoParser>();
            _listParser.Add(_tcharFileInfo);

            // for detect
            _tdetectParser = gameObject.AddComponent<csDetectParser>();
            _listParser.Add(_tdetectParser);

            // for suspect
            _tsuspectDataParser = gameObject.AddComponent<csSuspectDataParser>();
            _listParser.Add(_tsuspectDataParser);

            _tsceSubAttributeParser = gameObject.AddComponent<csSceSubAttributeParser>();
            _listParser.Add(_tsceSubAttributeParser);

            _tcategorypopupParser = gameObject.AddComponent<csCategoryPopupParser>();
            _listParser.Add(_tcategorypopupParser);

        }

        // Adds the four character and detect parsers as DETECT does, then the sub-attribute,
        // unlock, stage message and loading image parsers, but no category popup parser.
        if (C.kPROJECT == C.PROJECT.DETECT2)
        {
            // for sma_chr
            _tcharProfile = gameObject.AddComponent<csTCharProfileParser>();
            _listParser.Add(_tcharProfile);

            // for char_fileinfo
            _tcharFileInfo = gameObject.AddComponent<csCharFileInfoParser>();
            _listParser.Add(_tcharFileInfo);

            // for detect
            _tdetectParser = gameObject.AddComponent<csDetectParser>();
            _listParser.Add(_tdetectParser);

            // for suspect
            _tsuspectDataParser = gameObject.AddComponent<csSuspectDataParser>();
            _listParser.Add(_tsuspectDataParser);

            _tsceSubAttributeParser = gameObject.AddComponent<csSceSubAttributeParser>();
            _listParser.Add(_tsceSubAttributeParser);

            _tunlockAsMaster = gameObject.AddComponent<csUnlockAsMasterparser>();
            _listParser.Add(_tunlockAsMaster);

            _tstageMessage = gameObject.AddComponent<csStageMessageParser>();
            _listParser.Add(_tstageMessage);


            _storyLoadingImgParser = gameObject.AddComponent<csStoryLoadingImageParser>();
            _listParser.Add(_storyLoadingImgParser);

        }

        // Builds the same list as DETECT2, then adds the gacha mission, stage step and category
        // popup parsers.
        if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
            // for sma_chr
            _tcharProfile = gameObject.AddComponent<csTCharProfileParser>();
            _listParser.Add(_tcharProfile);

            // for char_fileinfo
            _tcharFileInfo = gameObject.AddComponent<csCharFileInfoParser>();
            _listParser.Add(_tcharFileInfo);

            // for detect
            _tdetectParser = gameObject.AddComponent<csDetectParser>();
            _listParser.Add(_tdetectParser);

            // for suspect
            _tsuspectDataParser = gameObject.AddComponent<csSuspectDataParser>();
            _listParser.Add(_tsuspectDataParser);

            _tsceSubAttributeParser = gameObject.AddComponent<csSceSubAttributeParser>();
            _listParser.Add(_tsceSubAttributeParser);

            _tunlockAsMaster = gameObject.AddComponent<csUnlockAsMasterparser>();
            _listParser.Add(_tunlockAsMaster);

            _tstageMessage = gameObject.AddComponent<csStageMessageParser>();
            _listParser.Add(_tstageMessage);


            _storyLoadingImgParser = gameObject.AddComponent<csStoryLoadingImageParser>();
            _listParser.Add(_storyLoadingImgParser);

            _tgachaMission = gameObject.AddComponent<csGachaMissionParser>();
            _listParser.Add(_tgachaMission);

            _tstagestep = gameObject.AddComponent<csStageStep>();
            _listParser.Add(_tstagestep);

            _tcategorypopupParser = gameObject.AddComponent<csCategoryPopupParser>();
            _listParser.Add(_tcategorypopupParser);
        }
        // マネー
        if (C.kPROJECT == C.PROJECT.MONEY)
        {
            // MONEY adds only blur works plus the popup, mini map and coin relation parsers to the
            // common set, with none of the character or detect parsers.
            _tblurworks = gameObject.AddComponent<csBlurworksParser>();
            _listParser.Add(_tblurworks);

            // for _tpopupCoinParser
            _tpopupCoinParser = gameObject.AddComponent<csSetPopupCoinsParser>();
            _listParser.Add(_tpopupCoinParser);

            // for _tpopupParser
            _tpopupParser = gameObject.AddComponent<csSetPopupParser>();
            _listParser.Add(_tpopupParser);

            _tmapMiniParser = gameObject.AddComponent<csMapMiniParser>();
            _listParser.Add(_tmapMiniParser);

            _tcoinRelation = gameObject.AddComponent<csCoinRelationParser>();
            _listParser.Add(_tcoinRelation);
        }
	}

	/// <summary>
	/// Public, so it can be called after Awake to reset every registered parser through resetData,
	/// in list order.
	/// </summary>
	public void InitString()
	{
        foreach (csXmlParserBase parser in _listParser)
        {
            parser.resetData();
        }
	}

	// コンテキストから文字列を取得
	public string GetStringFromXML(string key)
	{
		// Before Awake has created the string parser, lookups log a message and return an empty
		// string instead of throwing.
		if (_tstring == null) {
			Debug.Log ("_tstring == null");
			return string.Empty;
		}
		return _tstring.getString(key);
	}

}
