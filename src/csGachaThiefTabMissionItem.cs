/*
 * One mission cell in the thief gacha mission list. createInstanceFromPrefab loads the prefab and
 * stores the mission info, which Start then reads. Start hides every switchable widget and shows
 * the one that matches the cell type. It also sets the background sprite, the claim button state
 * and the labels. OnGetTicket raises evMissionItemGetTicket only for Clear cells, and OnDestroy
 * drops all listeners.
 */
using UnityEngine;

public class csGachaThiefTabMissionItem : csThiefListItemBase {
	public delegate void MissionItem( csGachaThiefTabMissionItem item );

	private const string kSPRITENAME_BG_NOTCLEAR = "bn_mission_mi"; // 未達成背景画像
	private const string kSPRITENAME_BG_CLEAR    = "bn_mission_tassei"; // 達成背景画像
	private const string kSPRITENAME_BG_RECEIVED = "bn_mission_sumi"; // 受取済み背景画像

	// ■インスペクタから参照
	// 各タイプに切り替える用のウィジット
	[SerializeField]
	private UIWidget[] _widgets;
	[SerializeField]
	private UISprite _spriteBG;
	[SerializeField]
	private UIButton _buttonGetTicket;

	// タイプが NotClear のときのオブジェクト
	[SerializeField]
	private UILabel _labelNotClearTitle;
	[SerializeField]
	private UILabel _labelNotClearRewardCnt;
	// タイプが Clear のときのオブジェクト
	[SerializeField]
	private UILabel _labelClearTitle;
	[SerializeField]
	private UILabel _labelClearRewardCnt;
	[SerializeField]
	private UISprite _spriteClearTag;
	// タイプが Received のときのオブジェクト
	[SerializeField]
	private UILabel _labelReceivedTitle;

	// ミッション情報
	private csGachaMissionInfo _missionInfo;

	// ■アクセサ

	public csGachaMissionInfo MissionInfo {
		get { return _missionInfo; }
	}

	/// <summary>
	/// Init runs right after loading and before Start, so _missionInfo is set by the time Start
	/// reads the cell type.
	/// </summary>
	public static csGachaThiefTabMissionItem createInstanceFromPrefab( csGachaMissionInfo info ) {
		// プレハブからインスタンスを生成する
		csGachaThiefTabMissionItem item = csAssistFunc.LoadTargetProjectPrefab<csGachaThiefTabMissionItem>( C.MAINROOT(), "GachaMainPage", "GachaThiefTabMissionItem" );
		// インスタンスを初期化する
		item.Init( info );

		return item;
	}

	// ミッション情報を設定する
	private void Init( csGachaMissionInfo info ) {
		_missionInfo = info;
	}

	// ■Start
	private void Start() {
		// ウィジットの不透明度をすべて 0 にして全域を非表示にする
		foreach( UIWidget widget in _widgets ) {
			// Every widget is hidden first. The switch below then reveals _widgets[0] for
			// NotClear, [1] for Clear and [2] for Received, so the array needs at least three
			// entries.
			widget.alpha = 0;
		}

		// タイプによって生成するオブジェクトを変える
		switch( _missionInfo.CellType ) {
		case csGachaMissionInfo.CellTypes.NotClear:
			_spriteBG.spriteName = kSPRITENAME_BG_NOTCLEAR;
			_widgets[0].alpha = 1;
			_buttonGetTicket.isEnabled = false;
			_labelNotClearTitle.text = _missionInfo.Content;
			// "@d" in the localized text is replaced with the reward count string exactly as the
			// server sent it.
			_labelNotClearRewardCnt.text = csGameManager.GetString( "GH000006" ).Replace("@d", _missionInfo.RewardCnt);
			break;
		case csGachaMissionInfo.CellTypes.Clear:
			_spriteBG.spriteName = kSPRITENAME_BG_CLEAR;
			_widgets[1].alpha = 1;
			_buttonGetTicket.isEnabled = true;
			_labelClearTitle.text = _missionInfo.Content;
			_labelClearRewardCnt.text = csGameManager.GetString( "GH000006" ).Replace("@d", _missionInfo.RewardCnt);
			break;
		case csGachaMissionInfo.CellTypes.Received:
			_spriteBG.spriteName = kSPRITENAME_BG_RECEIVED;
			_widgets[2].alpha = 1;
			_buttonGetTicket.isEnabled = false;
			_labelReceivedTitle.text = _missionInfo.Content;
			break;
		}
	}

	private void OnDestroy() {
		// イベントからリスナーを解除する
		evMissionItemGetTicket = null;
	}

	//==============================================================

	/// <summary>
	/// チケットを受け取るボタンを押された
	/// </summary>
	public void OnGetTicket() {
		// クリアタイプなら通知する
		if( _missionInfo.CellType == csGachaMissionInfo.CellTypes.Clear && evMissionItemGetTicket != null ) {
			evMissionItemGetTicket( this );
		}
	}

	//==============================================================
	// ■イベント関連

	public event MissionItem evMissionItemGetTicket;
}
