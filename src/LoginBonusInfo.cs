using UnityEngine;
using System;

/// <summary>
/// ログインボーナス情報.
/// Eventful Login Bonus Info 
/// </summary>
[System.Serializable]
public class LoginBonusInfo : System.Object {
	#region Variable
	private string	_bonusId = null;		// ボーナスID
	private float	_daydiff = 0.0f;		// 残り日数
	private int		_daysCount = 0;			// ログイン回数
	private string 	_content = null;		// ボーナス内容
	private string 	_thumbnail = null;		// タイル画像
	private bool 	_isComplete = false;	// 受取済みチェッカー
	private int 	_itemsCount = 0;		// トップシナリオの アイテム下限値
	private int 	_itemsCountBefore = 0;	// 1つ前の シナ のアイテム下限値
	#endregion

	#region Property
	/// <summary>
	/// Loginボーナス受取可能チェック.
	/// </summary>
	/// <value>
	/// true:受取可, false:受取不可
	/// </value>
	public bool IsLoginBonus{
		// A bonus can be collected while an ID is held; completeLoginBonus clears only the ID,
		// which turns this to false.
		get{ return (string.IsNullOrEmpty(_bonusId) == false);}
	}
	public string BonusId {
		get {return _bonusId;}
		set {_bonusId = value;}
	}
	public float Daydiff {
		get {return _daydiff;}
		set {_daydiff = value;}
	}
	public int DayLeftCount {
		// A fractional remainder rounds up, so 0.2 days left shows as 1 and 2.0 shows as 2.
		get { return Mathf.CeilToInt(_daydiff); }
	}
	public int DaysCount {
		get {return _daysCount;}
		set {_daysCount = value;}
	}
	public string Content {
		get {return _content;}
		set {_content = value;}
	}
	public string Thumbnail {
		get {return _thumbnail;}
		set {_thumbnail = value;}
	}
	public bool IsComplete {
		get {return _isComplete;}
		set {_isComplete = value;}
	}
	public int ItemsCount {
		get {return _itemsCount;}
		set {_itemsCount = value;}
	}
	public int ItemsCountBefore {
		get {return _itemsCountBefore;}
		set {_itemsCountBefore = value;}
	}
	#endregion
	#region Function
	/// <summary>
	/// This method is private and is not called anywhere in this class.
	/// </summary>
	void clearData () {
		_bonusId = null;		// ボーナスID
		_daydiff = 0.0f;		// 残り日数
		_daysCount = 0;			// ログイン回数
		_content = null;		// ボーナス内容
		_thumbnail = null;		// タイル画像
		_isComplete = false;	// 受取済みチェッカー
		_itemsCount = 0;		// トップシナリオの アイテム下限値
		_itemsCountBefore = 0;	// 1つ前の シナ のアイテム下限値
	}

	/// <summary>
	/// Completes the login bonus.
	/// </summary>
	public void completeLoginBonus() {
		_bonusId = null;
	}
	
	#endregion
}
