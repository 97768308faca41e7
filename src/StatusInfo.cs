/*
 * Holds the player's status values and keeps the derived totals in step: setting FreeCoin or
 * ChargeCoin rewrites _coin as their sum, and setting FreeAsPoint or ChargeAsPoint rewrites
 * _asPoint the same way. Coin reads back _coin plus _loginCoin. Dates are kept as strings: the
 * purchase date is checked only by its length, and the recovery dates map "0" to empty. Per-stage
 * last-play dates sit in a dictionary that is created on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Status info.
/// </summary>
[System.Serializable]
public class StatusInfo : System.Object {
	#region Variable

	[SerializeField]
	private int 	_hp = 0;                        // スタミナ(HP)数
	[SerializeField]
	private int		_favoCharNo = 0;				// favoriteキャラのキャラNo
	[SerializeField]
	private int		_level = 0;						// 自身のLv
	[SerializeField]
	private int		_kitaPoint = 0;					// 北条温泉でしか使えないポイント
	[SerializeField]
	private int		_icPoint = 0;					// ICチップにチャージしてあるポイント
	[SerializeField]
	private int		_coin = 0;						// コイン(=_freeCoin+_chargeCoin)
	[SerializeField]
	private int		_loginCoin = 0;					// ログインボーナスのコイン
	/// <summary>
	/// Unlike _coin, this field and _chargeCoin have no [SerializeField], so Unity's serializer
	/// stores only the combined total and not the split.
	/// </summary>
	private int		_freeCoin = 0;					// 無料コイン
    private int     _chargeCoin = 0;				// 課金してもらったコイン
	private string	_freeCoinExpireDate = string.Empty;		// 無料コインの有効期限
	[SerializeField]
	private int		_asPoint = 0;					// AS点
	private int		_freeAsPoint = 0;				// 無料AS点
    private int     _chargeAsPoint = 0;			    // 課金してもらったAS点
	[SerializeField]
	private int		_unreadNoticeCount = 0;			// お知らせ受信BOXの未読お知らせ数
    public System.Action<int> evChangeUnreadNoticeCount = null;	// 受信通知変化時のコールバック
    [SerializeField]
    private string  _nextHPRecoveryDateTime = null; // 次のHP回復予定日時
    [SerializeField]
    private string  _fullHPRecoveryDateTime = null; // 全回復予定日時
    [SerializeField]
    private string  _openSceGroupId = null;	        // OPENキャラクター
	private Dictionary<string, string> _lastPlayDates = null;	// ストーリー取得からの最終プレイ日
    private string _lastPurchaseDate = null;    //最終課金日

    private int _canBillingCoin = -1;//0以上を入力で完了。-1だったらサーバー通信か課金まち//課金ガムボール

    #endregion

	#region Property

	//========================================
	// 今日一度でも課金をしたか否か、をもらう.
	//========================================
	public bool isHavepurchaseHistory{
        get{return !string.IsNullOrEmpty(_lastPurchaseDate);}
	}
	/// <summary>
	/// Compares calendar days only, because both the device time and the parsed purchase date are
	/// cut down with .Date. Returns false when no purchase date is stored.
	/// </summary>
	public bool isHavePurchaseHistoryToday{
		get{
			//課金をしていたら
			if( isHavepurchaseHistory ){
				//今なんさんか
				System.DateTime todayDate  = csTimeChecker.getInstance.getDeviceDate(); 
				System.DateTime nowDateTime = todayDate.Date;

				System.DateTime purchaseDate =  csTimeChecker.getInstance.getDateTimeFromStr(LastPurchaseDate).Date;
				if( nowDateTime.Equals(purchaseDate) ){
					return true;
				}else{
					return false;
				}
			}else{
				return false;
			}
		}
	}

    /// <summary>
    /// 最終課金日
    ///
    /// 0000/00/00 00:00:00
    ///
    /// </summary>
    public string LastPurchaseDate {
        get {
            return _lastPurchaseDate;
        }
        // Checks only the length: any 19-character string, the length of the format above, is
        // stored as given. Null, empty or any other length stores null, which makes
        // isHavepurchaseHistory false.
        set {
            if ( !string.IsNullOrEmpty( value ) &&
                 ( value.Length == "0000/00/00 00:00:00".Length ) ) {
                _lastPurchaseDate = value;
            } else {
                _lastPurchaseDate = null;
            }
        }
    }

    public int canBillingCoin{
        get{
            return _canBillingCoin;
        }
        set{
            _canBillingCoin = value;
        }
    }

	public int HP {
		get{ return _hp;}
		set{ _hp = value;}
	}

	public int FavoCharNo{
		get{ return _favoCharNo; }
		set{ _favoCharNo = value; }
	}

	public int Level{
		get{ return _level;}
		set{ _level = value;}
	}
	
	public int KitaPoint{
		get{ return _kitaPoint;	}
		set{ _kitaPoint = value; }
	}
	
	public int IcPoint{
		get{ return _icPoint; }
		set{ _icPoint = value; }
	}
	
	/// <summary>
	/// The getter adds _loginCoin, but the setter stores into _coin alone. So with _coin 10 and
	/// _loginCoin 3, reading gives 13, and writing 13 back sets _coin to 13.
	/// </summary>
	public int Coin{
		get{ return _coin + _loginCoin; }
		set{ _coin = value;	}
	}

	public int LoginCoin{
		get{ return _loginCoin; }
		set{ _loginCoin = value;	}
	}


	public int FreeCoin{
		get{ return _freeCoin; }
		// Recomputes _coin through the Coin setter from the new free value and the current charge
		// value, so after this setter or ChargeCoin's setter runs, _coin equals their sum.
		set{
			_freeCoin = value;
			Coin = _freeCoin + _chargeCoin;
		}
	}
    public int ChargeCoin {
        get { return _chargeCoin; }
        set {
            _chargeCoin = value;
            Coin = _freeCoin + _chargeCoin;
        }
    }

	public string FreeCoinExpireDate{
		get{ return _freeCoinExpireDate; }
		set{ _freeCoinExpireDate = value; }
	}
	
	public int AsPoint{
		get{ return _asPoint; }
		set{ _asPoint = value; }
	}
	
	public int FreeAsPoint{
		get{ return _freeAsPoint; }
		set{ 
			_freeAsPoint = value;
			AsPoint = _chargeAsPoint + _freeAsPoint;
		}
	}
    public int ChargeAsPoint {
        get { return _chargeAsPoint; }
        set {
            _chargeAsPoint = value;
            AsPoint = _chargeAsPoint + _freeAsPoint;
        }
    }

    public int UnreadNoticeCount {
        get { return _unreadNoticeCount; }
		// The callback fires on every assignment, even when the count is unchanged, and is skipped
		// when no handler is attached.
		set {
            _unreadNoticeCount = value;
            if (evChangeUnreadNoticeCount != null) {
                evChangeUnreadNoticeCount(_unreadNoticeCount);
            }
        }
    }

    // HPが自動回復する日時
    public string NextHPRecoveryDateTime {
        get { return _nextHPRecoveryDateTime; }
        // "0" is stored as an empty string. The value must not be null, because Equals is called
        // on it.
        set {
            if (value.Equals("0")) {
                _nextHPRecoveryDateTime = string.Empty;
            } else {
                _nextHPRecoveryDateTime = value;
            }
        }
    }

    // HPが全回復する日時
    public string FullHPRecoveryDateTime {
        get { return _fullHPRecoveryDateTime; }
        set {
            if (value.Equals("0")) {
                _fullHPRecoveryDateTime = string.Empty;
            } else {
                _fullHPRecoveryDateTime = value;
            }
        }
    }

    // 新規に開幕するシーケンスグループID
    public string OpenSceGroupId {
        get { return _openSceGroupId; }
        set {
            _openSceGroupId = value;
        }
    }

    public bool IsMapNewOpen {
        get { return !string.IsNullOrEmpty(_openSceGroupId); }
    }

	#endregion

	#region public method
	public string LastPlayDate(string sceStageId) {
		// Returns an empty string both when no dates have been added since the last clear and when
		// this stage has no entry.
		if (_lastPlayDates == null) return string.Empty;
		if (_lastPlayDates.ContainsKey(sceStageId) == false) return string.Empty;

		return _lastPlayDates[sceStageId];
	}

	public void ClearLastPlayDates() {
		_lastPlayDates = null;
	}

	/// <summary>
	/// Empty IDs or dates are ignored. Dictionary.Add throws ArgumentException if the stage ID is
	/// already present, so a full reload needs ClearLastPlayDates first.
	/// </summary>
	public void AddLastPlayDate(string sceStageId, string lastPlayDate) {
		if (string.IsNullOrEmpty(sceStageId)
		    || string.IsNullOrEmpty(lastPlayDate)) {
			return;
		}

		if (_lastPlayDates == null) {
			_lastPlayDates = new Dictionary<string, string>();
		}

		_lastPlayDates.Add(sceStageId, lastPlayDate);
	}
	#endregion
	
	#region Function
	public void clearData(){
		_hp = 0;				// スタミナ
		_favoCharNo = 0;		// favoriteキャラのキャラNo
		_level = 0;				// 自身のLv
		_kitaPoint = 0;			// 北条温泉でしか使えないポイント
		_icPoint = 0;			// ICチップにチャージしてあるポイント
		_coin = 0;				// コイン(=_freeCoin+_chargeCoin)
        _nextHPRecoveryDateTime = null;
        _canBillingCoin = -1;//0以上を入力で完了。-1だったらサーバー通信か課金まち//課金ガムボール
        _openSceGroupId = null;
		_lastPlayDates = null;
	}

	/// <summary>
	/// Takes val from free coins first and any shortfall from charged coins. Example: free 3,
	/// charge 10 and val 5 give FreeCoin -2; ChargeCoin then becomes 10 + (-2) = 8 and FreeCoin is
	/// set to 0, leaving a total of 8.
	/// </summary>
	public void subCoinForThief(int val){
		FreeCoin -= val;
		if( FreeCoin < 0 ){
			ChargeCoin += FreeCoin;
			FreeCoin = 0;
		}
	}

    #endregion
}
