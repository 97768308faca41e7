/*
 * Keeps the game's settings and per-project data objects on one MonoBehaviour. Most toggles are
 * stored in PlayerPrefs under keys passed through csAssistFunc.EncriptString. Their getters read
 * PlayerPrefs every time and use a default when the key is absent, so they never return the
 * serialized backing fields. Item and story info come from static factories chosen by C.kPROJECT.
 * Awake loads or creates the user ID and sets marketType from the device code, and ClearGameInfo
 * wipes PlayerPrefs and resets the data objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csGameInfo : MonoBehaviour 
{
	//サウンド
	[SerializeField]
	float _bgm = 0.5f;
	[SerializeField]
	float _se = 0.5f;

	//バイブ
	[SerializeField]
	bool _vibe = true;

	//プッシュ
	[SerializeField]
	bool _push = true;

    //チケットを自動で使用するかどうか
    [SerializeField]
    bool _autoUseTicket = true;

	//オートプレイON/OFF
	[SerializeField]
	bool _autoPlay = true;

    //文字送り速度早い/遅い
    [SerializeField]
    bool _playSpeed;

    //	デバック用
    public string _debugLastPlayIdx = string.Empty;
    public int TestIdx
    {
        get
        {
            // Both debug properties parse _debugLastPlayIdx with csAssistFunc.ToInt. MockIdx maps
            // 1, 2 and 3 to fixed indexes and anything else to -1.
            int p = csAssistFunc.ToInt(_debugLastPlayIdx);
            return p;
        }
    }

	public int MockIdx
	{
		get
		{
			int p = csAssistFunc.ToInt(_debugLastPlayIdx);
			if(p == 1){
				return 6;	//アウトサイダー
			}else if(p == 2){
				return 8;
			}else if(p == 3){
				return 11;
			}else{
				return -1;
			}
		}
	}
	//	ここまで
    
	//サウンド
	public float Bgm
	{
		get
		{
			return _bgm;
		}
		set
		{
			_bgm = value;
			//ロードが終わっているなら処理を反映
			csGameManager gm = SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>();
			if(gm != null && gm.SoundMgr != null)
			{
				gm.SoundMgr.changedVolume();	//変更した事を通知
			}
		}
	}
	public float Se
	{
		get
		{
			return _se;
		}
		set
		{
			_se = value;	//変更したからと言って処理に影響が出る訳ではない
		}
	}
	
	//バイブ
	public bool Vibe
	{
		set
		{
			bool p = value;
			string key = csAssistFunc.EncriptString( "kuserkeysettingvibe" );
			// Saved as 1 or 0; the getter returns true when the key has never been written.
			PlayerPrefs.SetInt(key,(p==false)?0:1);
			_vibe = p;	//変更したからと言って処理に影響が出る訳ではない
		}
		get
		{
			bool v = true;
			string key = csAssistFunc.EncriptString( "kuserkeysettingvibe" );
			if(PlayerPrefs.HasKey(key)){
				v = (PlayerPrefs.GetInt(key) == 0) ? false : true;
			}
			return v;
		}
	}

	//プッシュ
	public bool Push
	{
		set
		{
			bool p = value;
			string key = csAssistFunc.EncriptString( "kuserkeypush" );
			PlayerPrefs.SetInt(key,(p==false)?0:1);
			_push = p;	//変更したからと言って処理に影響が出る訳ではない
		}
		get
		{
			bool v = true;
			string key = csAssistFunc.EncriptString( "kuserkeypush" );
			if(PlayerPrefs.HasKey(key)){
				v = (PlayerPrefs.GetInt(key) == 0) ? false : true;
			}
			return v;
		}
	}
    //オートプレイ△
    public bool PlaySpeed
    {
        set
        {
			bool p = value;
			string key = csAssistFunc.EncriptString( "kuserkeysettingplayspeed" );
			PlayerPrefs.SetInt(key,(p==false)?0:1);
			_playSpeed = p;	//変更したからと言って処理に影響が出る訳ではない
        }
        get
        {
			bool v = false;
			string key = csAssistFunc.EncriptString("kuserkeysettingplayspeed");
			if(PlayerPrefs.HasKey(key)){
				v = (PlayerPrefs.GetInt(key) == 0) ? false : true;
			}
			return v;
        }
    }

    /// <summary>
    /// ストーリー中の文字送りスピード
    /// </summary>
    public StoryPlaySpeedType StoryPlaySpeed
    {
        set
        {
            var playSpeedType = value;
            string key = csAssistFunc.EncriptString("kuserkeysettingplayspeedtype");
            // Stored as the enum name. The getter parses it back with Enum.Parse, which throws if
            // the stored text is not a member name.
            PlayerPrefs.SetString(key, playSpeedType.ToString());
        }
        get
        {			
            string key = csAssistFunc.EncriptString("kuserkeysettingplayspeedtype");

            if (PlayerPrefs.HasKey(key))
            {
                var playSpeedType = PlayerPrefs.GetString(key, StoryPlaySpeedType.Normal.ToString());
                var speedType = Enum.Parse(typeof(StoryPlaySpeedType), playSpeedType);
                return (StoryPlaySpeedType)speedType; //見つけた
            }
			return StoryPlaySpeedType.Normal;
        }
    }

    /// <summary>
    /// 文字送り速度を取得
    /// </summary>
    public int CurrentTextSpeed
    {
		get{			
			// The SUMATORI project uses the five-step StoryPlaySpeed. The others use the PlaySpeed
			// toggle: 20 when it is off and 35 when it is on.
			if (C.kPROJECT == C.PROJECT.SUMATORI)
            {
				switch (StoryPlaySpeed)
            	{
                	case StoryPlaySpeedType.Slowest:
                    	return 12;
                	case StoryPlaySpeedType.Slow:
                    	return 15;
                	case StoryPlaySpeedType.Normal:
                    	return 20;
                	case StoryPlaySpeedType.Fast:
                    	return 30;
                	case StoryPlaySpeedType.Fastest:
                    	return 50;
                	default:
                    	return 20;
            	}
        	}
			return PlaySpeed == false? 20 : 35;
		}
	}
		
	/// <summary>
    /// オートプレイ速度を取得
    /// </summary>
    public float CurrentAutoPlaySpeed
    {
		get{			
			// This follows the same split as CurrentTextSpeed. For SUMATORI, Slowest and Slow give
			// 2.5, Fast and Fastest give 1, and anything else gives 1.5. Other projects get 1.5
			// with PlaySpeed off and 0.5 with it on.
			if (C.kPROJECT == C.PROJECT.SUMATORI)
            {
				switch (StoryPlaySpeed)
            	{
	                case StoryPlaySpeedType.Slowest:
	                    return 2.5f;
	                case StoryPlaySpeedType.Slow:
	                    return 2.5f;
	                case StoryPlaySpeedType.Normal:
	                    return 1.5f;
	                case StoryPlaySpeedType.Fast:
	                    return 1f;
	                case StoryPlaySpeedType.Fastest:
	                    return 1f;
	                default:
	                    return 1.5f;
	            }
        	}
			return PlaySpeed == false? 1.5f : 0.5f;
		}
	}
	//オートプレイ▼
    //オートプレイ△
    public bool AutoPlay
    {
        set
        {
			bool p = value;
			string key = csAssistFunc.EncriptString( "kuserkeysettingautoplay" );
			PlayerPrefs.SetInt(key,(p==false)?0:1);
			_autoPlay = p;	//変更したからと言って処理に影響が出る訳ではない
        }
        get
        {
			bool v = true;
			string key = csAssistFunc.EncriptString("kuserkeysettingautoplay");
			if(PlayerPrefs.HasKey(key)){
				v = (PlayerPrefs.GetInt(key) == 0) ? false : true;
			}
			return v;
        }
    }
	//オートプレイ▼

    /// <summary>
    /// チケットを自動で使用するかどうか
    /// true : オート使用する
    /// false : オート使用しない（ストーリーに切り替えるときに確認ウィンドウを表示する）
    /// </summary>
    public bool AutoUseTicket
    {
        set
        {
            bool p = value;
            string key = csAssistFunc.EncriptString("kuserkeysettingautouseticket");
            PlayerPrefs.SetInt(key, (p == false) ? 0 : 1);
            _autoUseTicket = p;
        }
        get
        {
            bool v = true;
            string key = csAssistFunc.EncriptString("kuserkeysettingautouseticket");
            if (PlayerPrefs.HasKey(key))
            {
                v = (PlayerPrefs.GetInt(key) == 0) ? false : true;
            }
            return v;
        }
    }
	// 再生画面スキップフラグ
    public bool SkipON
    {
        get
        {
            // Unlike most toggles here, skip defaults to off and has no backing field.
            string key = csAssistFunc.EncriptString("kuserkeysettingskip");
            if (PlayerPrefs.HasKey(key))
            {
				return (PlayerPrefs.GetInt(key) == 0) ? false : true;
            }
			return false;
        }
        set
        {
            string key = csAssistFunc.EncriptString("kuserkeysettingskip");
            PlayerPrefs.SetInt(key, (value == false) ? 0 : 1);
        }
    }
	//再生画面ここまで

    /// <summary>
    /// 端末に情報を保存するかどうか
    /// true : 保存する
    /// </summary>
    public bool AutoSaveInfo
    {
        set
        {
            bool p = value;
            string key = csAssistFunc.EncriptString("kuserkeysettingautosaveinfo");
            PlayerPrefs.SetInt(key, (p == false) ? 0 : 1);
        }
        get
        {
            string key = csAssistFunc.EncriptString("kuserkeysettingautosaveinfo");
            if (PlayerPrefs.HasKey(key))
            {
                return (PlayerPrefs.GetInt(key) == 0) ? false : true;
            }
            return true;
        }
    }

	//	マーケットis何？
	[SerializeField]
	public MaketType marketType;
	public string MargetTypeStr{
		get
		{
			string v;
			// This reverses the mapping in Awake: ANDROID gives A, IPHONE gives I, and any other
			// market gives P.
			if(marketType == MaketType.ANDROID){
				v = "A";	//独自アンドロイド
			}else if(marketType == MaketType.IPHONE){
				v = "I";	//天下のアップルストア
			}else{
				v = "P";	//その他
			}
            return v;
		}
	}

	//ユーザー情報
	[SerializeField]
	UserInfo	_userinfo = new UserInfo();
	public UserInfo UserInfo
	{
		get{
			return _userinfo;
		}
	}

	//ステータス情報
    [SerializeField]
	StatusInfo	_statusInfo = new StatusInfo();
	public StatusInfo StatusInfo
	{
		get{
			return _statusInfo;
		}
	}
	//	オーバーライド版
	public T getStatusInfo<T>() where T : class
    {
        // Returns null when the stored object is not a T.
        return _statusInfo as T;
    }

	//シェアオブジェクト
	[SerializeField]
	ShareInfo	_shareInfo = new ShareInfo();
	public ShareInfo Share
	{
		get{
			return _shareInfo;
		}
	}

	//アイテムの情報
	[SerializeField]
	ItemInfo	_itemInfo = createItemInfo();
	public ItemInfo ItemInfo{
		get{
			return _itemInfo;
		}
	}
	//	オーバーライド版
	public T getItemInfo<T>() where T : class
    {
        return _itemInfo as T;
    }

	//	プロジェクトごとのアイテム情報を生成
	static ItemInfo createItemInfo()
	{
		// The factory is static because it runs as a field initializer. DETECT and DETECT2 share
		// ItemInfoDetect, and any project not listed gets null.
		if (C.kPROJECT == C.PROJECT.THIEF)
		{
			return new ItemInfoThief();
		}
		else if (C.kPROJECT == C.PROJECT.MONEY)
		{
			return new ItemInfo();
		}
		else if (C.kPROJECT == C.PROJECT.DETECT)
		{
			return new ItemInfoDetect();
		}
		else if (C.kPROJECT == C.PROJECT.DETECT2)
		{
			return new ItemInfoDetect();
		}
		else if (C.kPROJECT == C.PROJECT.SUMATORI)
		{
			return new ItemInfoSumatori();
		}
		return null;
	}

    //	お知らせ情報
    [SerializeField]
    NoticeInfo _noticeInfo = new NoticeInfo();
    public NoticeInfo NoticeInfo
    {
        get { return _noticeInfo; }
    }

	//	ログインボーナス情報
	LoginBonusInfo	_loginbonusInfo = new LoginBonusInfo();
	public LoginBonusInfo LoginbonusInfo
	{
		get{
			return _loginbonusInfo;
		}
	}

	//ストーリー情報
	[SerializeField]
	StoryInfo	_currentStoryInfo = createStoryInfo();
	public StoryInfo CurrentStoryInfo
	{
		get{
			return _currentStoryInfo;
		}
	}
	//	オーバーライド版
	public T getCurrentStoryInfo<T>() where T : class
    {
        return _currentStoryInfo as T;
    }

	//	プロジェクトごとのストーリー情報を生成
	static StoryInfo createStoryInfo()
	{
		// This makes the same choice as createItemInfo; StoryInfoDetect serves both DETECT
		// projects.
		if (C.kPROJECT == C.PROJECT.THIEF)
		{
			return new StoryInfoThief();
		}
		else if (C.kPROJECT == C.PROJECT.MONEY)
		{
			return new StoryInfoMoney();
		}
		else if (C.kPROJECT == C.PROJECT.DETECT)
		{
			return new StoryInfoDetect();
		}
		else if (C.kPROJECT == C.PROJECT.DETECT2)
		{
			return new StoryInfoDetect();
		}
		else if (C.kPROJECT == C.PROJECT.SUMATORI)
		{
			return new StoryInfoSumatori();
		}
		return null;
	}

	//動画広告の視聴回数
	int _movieRewardLimitCount;
	public int MovieRewardLimitCount
	{
		get
		{
			return _movieRewardLimitCount;
		}
		set
		{
			_movieRewardLimitCount = value;
		}
	}

    /// <summary>
    /// The user ID is set here, in Unity's Awake, before any Start method runs.
    /// </summary>
    private void Awake()
    {
		//	ユーザIDを取得
		_userinfo.Uuid = getGUID();

		string dev = C.getDevice();
        if ( dev != null )
        {
            Dictionary<string, int> convert = new Dictionary<string, int>( 3 )
            {
                { "A", 0 },
                { "I", 1 },
                { "P", 2 }
            };
            int value;
            if ( convert.TryGetValue( dev, out value ) )
            {
                switch ( value )
                {
                    case 0:
                        marketType = MaketType.ANDROID;
                        break;
                    case 1:
                        marketType = MaketType.IPHONE;
                        break;
                    case 2:
                        marketType = MaketType.PC;
                        break;
                }
            }
        }
    }

	//	IDを取得
    string getGUID()
    {
        // The "ID" key is stored as is, not through EncriptString. Once written, the same GUID is
        // reused on every launch, and Save writes it to disk at once.
        string key = "ID";
        if (PlayerPrefs.HasKey(key))
        {
            _userinfo.Uuid = PlayerPrefs.GetString(key);
        }
        else
        {
            _userinfo.Uuid = System.Guid.NewGuid().ToString("D");
            PlayerPrefs.SetString(key, _userinfo.Uuid);
            PlayerPrefs.Save();
        }
        return _userinfo.Uuid;
    }

	//	ゲーム情報のクリア
	public void ClearGameInfo()
	{
		// DeleteAll also removes the "ID" key, so the next getGUID call creates a new GUID. The
		// settings getters then fall back to their defaults.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();

		this.UserInfo.ClearUserInfo();
		this.StatusInfo.clearData();
		this.ItemInfo.clearData();
        this.NoticeInfo.ClearNoticeInfo();
		this.Share.clearData();

		// The backing fields return to their declared defaults, and MovieRewardLimitCount goes to
		// zero.
		this._bgm	= 0.5f;
		this._se	= 0.5f;
		this._vibe	= true; // バイブオンオフ
		this._push	= true; //プッシュオンオフ
		this._playSpeed = false; // 文字送りスピードフラグ
		this._autoPlay = true; // オートプレイスピードフラグ
		this.MovieRewardLimitCount = 0;
	}
}
