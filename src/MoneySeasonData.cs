using System.Collections.Generic;

/// <summary>
/// 千年パズル用シーズン情報
/// </summary>
public class MoneySeasonData{
	/// <summary> SceMaster主キー シーズンID </summary>
	private string _sceSeasonId;
	/// <summary> シーズンID数値化したもの(ソート用) </summary>
	private int _sceSeasonIdNum = -1;
	
	/// <summary> シーズン番組タイトル </summary>
	private string _seasonTitle;
	
	/// <summary> シーズン番組サブタイトル(話数) </summary>
	private string _seasonSubTitle;

	/// <summary> シーズンのサムネイル画像名 </summary>
	private string _thumbnail;

	/// <summary> シーズンに属するステージのリスト </summary>
	private List<MoneyStageData> _stageDataList;
	
	/// <summary> フォーカスされているか </summary>
	private bool _isFocus;
	
	/// <summary> 新規開始ステージを含んでいるか </summary>
	private bool _isNew;

	/// <summary> このループでのクリアステータス </summary>
	private ClearStatus _status;

	/// <summary> プレイ不可に含まれるか </summary>
	private bool _isLock = true;


	public MoneySeasonData(string sceSeasonId, string seasonTitle, string seasonSubTitle, string thumbnail){
		_sceSeasonId = sceSeasonId;
		_sceSeasonIdNum = csAssistFunc.ToInt (_sceSeasonId);
		this._seasonTitle = seasonTitle;
		this._seasonSubTitle = seasonSubTitle;
		this._thumbnail = thumbnail;
	}

	
	/// <summary>
	/// SceMaster主キー シーズン番号 Getter
	/// </summary>
	public string SceSeasonId{
		get{ return _sceSeasonId; }
	}

	public int SceSeasonNum{
		get{ return _sceSeasonIdNum; }
	}
	
	
	/// <summary>
	/// シーズン番組タイトル Getter
	/// </summary>
	public string SeasonTitle{
		get{ return _seasonTitle; }
	}
	
	
	/// <summary>
	/// シーズン番組サブタイトル(話数) Getter
	/// </summary>
	public string SeasonSubTitle{
		get{ return _seasonSubTitle; }
	}

	
	/// <summary>
	/// シーズン番組サムネイル画像名 Getter
	/// </summary>
	public string Thumbnail{
		get{ return _thumbnail; }
	}


	/// <summary>
	/// シーズンに属するステージリストの Getter
	/// </summary>
	public List<MoneyStageData> StageDataList
	{
		// Loaded lazily on first access and then cached; each stage's Parent is set to this
		// season.
		get
		{
			if(_stageDataList == null)
			{
				// ステージデータが未確定なら、マスタからデータ取得する
				_stageDataList = C.GM().StrMgr.SceStage.getList(_sceSeasonId);

				// 親シーズン重複を防ぐために子に親を設定する
				// (相互に参照しあうためプロパティ設定できず、ここでループ設定してる)
				foreach(MoneyStageData moneyData in _stageDataList)
				{
					moneyData.Parent = this;
				}
			}
			
			return _stageDataList;
		}
	}
	
	
	/// <summary>
	/// フォーカスされているか Getter & Setter
	/// </summary>
	/// <value>true:フォーカスされている</value>
	public bool IsFocus{
		get{ return _isFocus; }
		set{ _isFocus = value; }
	}
	
	
	/// <summary>
	/// 新規開始ステージを含んでいるか Getter
	/// </summary>
	public bool IsNew{
		get{ return _isNew; }
	}
	
	
	/// <summary>
	/// プレイ不可に含まれるか Getter
	/// </summary>
	public bool IsLock{
		get{ return _isLock; }
	}
	
	
	/// <summary>
	/// このループでのクリアステータス Getter
	/// </summary>
	public ClearStatus Status{
		get{ return _status; }
	}
	
	
	/// <summary>
	/// シーズンクリアステータスの再確認
	/// </summary>
	public ClearStatus ResetClearFlag()
	{
		ClearStatus flag = ClearStatus.None;

		// 要素が存在する場合はデフォルトをClearとして、条件が満たなされた時点で以下の通りに状態変更する
		if(0 < this.StageDataList.Count)
		{
			// 全ステージクリアしていれば、Clear
			flag = ClearStatus.Clear;

			foreach(MoneyStageData stageData in this.StageDataList)
			{
				if(stageData.Status != ClearStatus.Clear)
				{
					// クリアしていないステージがあれば、NoPlay
					flag = ClearStatus.NoPlay;
					break;
				}
			}
		}

		_status = flag;
		
		return flag;
	}


	/// <summary>
	/// シーズンのNewフラグの再確認
	/// 内包するステージのNewフラグが1つでもFalseならFalse
	/// </summary>
	public bool ResetNewFlag()
	{
		// 要素が存在する場合はデフォルトをTrueとして、条件が満たなされた時点で以下の通りに状態変更する
		bool flag = true;
		
		if(0 < this.StageDataList.Count)
		{
			foreach(MoneyStageData stageData in this.StageDataList)
			{
				if(stageData.IsNew == false)
				{
					// 新規開始でないステージが含まれていればFalse
					flag = false;
					break;
				}
			}
		}
		
		_isNew = flag;
		
		return _isNew;
	}
	
	
	/// <summary>
	/// シーズンのLockフラグの再確認
	/// 内包するステージが全てプレイ不可ならTrue
	/// </summary>
	public bool ResetLockFlag()
	{
		// プレイ不可なしの場合はTrueを返し、条件が満たなされた時点で以下の通りに状態変更する
		bool flag = true;
		
		if(0 < this.StageDataList.Count)
		{
			foreach(MoneyStageData stageData in this.StageDataList)
			{
				if(stageData.IsLock == false)
				{
					// プレイ可能があればfalse
					flag = false;
					break;
				}
			}
		}
		
		_isLock = flag;
		
		return _isLock;
	}
}
