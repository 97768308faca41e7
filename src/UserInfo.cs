using UnityEngine;
using System;

/// <summary>
/// User info.
/// ユーザー情報.
/// </summary>
[System.Serializable]
public class UserInfo : System.Object {
	#region Variable
	[SerializeField]
	private int  	_payPossibleLimit = 0;			// 課金可能な金額上限
	[SerializeField]
	private string	_registdate;					// 登録日

	[SerializeField]
	private string	_Uuid = string.Empty;			// Uuid 暗号
	[SerializeField]
	private string	_userID = string.Empty;			// ユーザーID 暗号
	[SerializeField]
	private string	_loginPW = string.Empty;		// ログインパスワード 暗号

	[SerializeField]
	private string	_nickName = string.Empty;		// ユーザーのニックネーム
	[SerializeField]
	private string	_registName = string.Empty;		// ユーザー名 入力済みチェッカー('Y'で入力済み)
	[SerializeField]
	private string	_firstName = string.Empty;		// ユーザー名 名
	[SerializeField]
	private string	_lastName = string.Empty;		// ユーザー名 姓
	[SerializeField]
	private string	_email = string.Empty;			// メールアドレス
	[SerializeField]
	private string	_age = string.Empty;			// 年齢
	[SerializeField]
	private bool	_isFirstTimePlay = true;		// イニシャルプレイかどうか
	#endregion

	#region Property
	/// <summary>
	/// ユーザーID.
	/// </summary>
	/// <value>
	/// ユーザーID.
	/// </value>
	public string Uuid {
		get { return _Uuid; }
		set { this._Uuid = value; }
	}

	/// <summary>
	/// ユーザーID.
	/// </summary>
	/// <value>
	/// ユーザーID.
	/// </value>
	public string UserID {
		get { return _userID; }
		set { this._userID = value; }
	}

	/// <summary>
	/// ログインパスワード.
	/// </summary>
	/// <value>ログインパスワード.
	/// </value>
	public string LoginPW {
		get { return _loginPW; }
		set { this._loginPW = value; }
	}

	/// <summary>
	/// ユーザーのニックネーム.
	/// </summary>
	/// <value>ユーザーのニックネーム.
	/// </value>
	public string NickName {
		get { return _nickName; }
		set { this._nickName = value; }
	}

	/// <summary>
	/// ユーザー名 入力済みチェッカー.
	/// </summary>
	/// <value>ユーザー名 入力済みチェッカー.
	/// </value>
	public string RegistName {
		get { return _registName; }
		set { this._registName = value; }
	}

	/// <summary>
	/// ユーザー名 名.
	/// </summary>
	/// <value>ユーザー名 名.
	/// </value>
	public string FirstName {
		get { return _firstName; }
		set { this._firstName = value; }
	}

	/// <summary>
	/// ユーザー名 姓.
	/// </summary>
	/// <value>ユーザー名 姓.
	/// </value>
	public string LastName {
		get { return _lastName; }
		set { this._lastName = value; }
	}

	/// <summary>
	/// メールアドレス.
	/// </summary>
	/// <value>メールアドレス.
	/// </value>
	public string EMail {
		get { return _email; }
		set { this._email = value; }
	}

	/// <summary>
	/// 年齢.
	/// </summary>
	/// <value>年齢.
	/// </value>
	public string Age {
		get { return _age; }
		set { this._age = value; }
	}

	/// <summary>
	/// 課金可能な金額上限.
	/// </summary>
	/// <value>課金可能な金額上限.</value>
	public int PayPossibleLimit {
		get { return _payPossibleLimit; }
		set { this._payPossibleLimit = value; }
	}

	/// <summary>
	/// イニシャルプレイかどうか
	/// </summary>
	/// <value>true: イニシャルプレイ false: 不明</value>
	public bool IsFirstTimePlay {
		get { return _isFirstTimePlay; }
		set { _isFirstTimePlay = value; }
	}
	
	public string Registdate {
		get {return _registdate;}
		set {_registdate = value;}
	}

	/// <summary>
	/// リモートプッシュ起動回数.
	/// 起動するたびにPlayerPrefsに1ずつ足される
	/// </summary>
	/// <value>起動回数</value>
	public int RemotePushLaunchCount {
		// The count lives in PlayerPrefs under an encoded key rather than in this object, so it
		// outlives ClearUserInfo and serialization.
		get {
            // 暗号化キー
            string encKey = csAssistFunc.EncriptString("kuserkeyremotepushlaunch");
            int data = PlayerPrefs.GetInt(encKey, 0);
            return data;
		}
		set {
            // 暗号化キー
            string encKey = csAssistFunc.EncriptString("kuserkeyremotepushlaunch");
            PlayerPrefs.SetInt(encKey, value);
            // Every write is saved to disk straight away.
            PlayerPrefs.Save();
		}
	}
    #endregion
    #region Function
    /// <summary>
    /// The registration date, the name-entered flag, the pay limit and the first-play flag are
    /// kept.
    /// </summary>
    public void ClearUserInfo() {
        _Uuid = string.Empty;
        _userID = string.Empty;
        _email = string.Empty;
		_nickName = string.Empty;
		_lastName = string.Empty;
		_firstName = string.Empty;
		_loginPW = string.Empty;
		_age = string.Empty;
	}

	/// <summary>
	/// Sets the name of the user.
	/// </summary>
	/// <param name="fName">First.Ｎａｍｅ.</param>
	/// <param name="lName">Last.Ｎａｍｅ.</param>
	public void SetUserName(string fName, string lName ) {
		// "Y" marks that a name has been entered, whatever values come in.
		_registName = "Y";
		_firstName = fName;
		_lastName = lName;
	}

	/// <summary>
	/// 無効なユーザーＩＤ?
	/// @note true:無効 fasle:有効.
	/// </summary>
	/// <returns>True:Invalid false:Valid.</returns>
	public bool  IsInvalidUserId() {
		return string.IsNullOrEmpty(_userID);
	}
	
	public string GetMoveDeviceUserId() {
		if(string.IsNullOrEmpty(this._userID) == false) {
			// The ID is parsed as a number and a fixed offset is added to make the device-transfer
			// ID; e.g. "1000" gives "666667666". The result depends on how csAssistFunc.ToLong
			// handles text that is not a number. An empty ID returns null.
			string userId = string.Copy(_userID);
			//userID に(666666666) を加算する
			long uid = csAssistFunc.ToLong(userId);
			uid += 666666666;
			userId = uid.ToString();
			return userId;
		}
		return null;
	}
	#endregion
}
