using System.Collections.Generic;

/// <summary>
/// 千年パズル用ステージ情報
/// </summary>
public class MoneyStageData{
	/// <summary> SceStageMasterのステージID </summary>
	private string _sceStageId;
	
	/// <summary> ステージID シーズン部分を数値化したもの(ソート用) </summary>
	private int _sceSeasonIdNum = -1;
	
	/// <summary> ステージID ルート部分を数値化したもの(ソート用) </summary>
	private int _sceRouteIdNum = -1;
	
	/// <summary> ステージID ステージ部分を数値化したもの </summary>
	private int _sceStageIdNum = -1;
	
	/// <summary> ルートタイトル</summary>
	private string _title;
	
	/// <summary> ルートサブタイトル</summary>
	private string _subTitle;
	
	/// <summary> 画像パス </summary>
	private string _thumbnail;
	
	/// <summary> ステージに属するシーンのリスト </summary>
	private List<MoneySceneData> _sceneDataList;
	
	/// <summary> 親シーズン </summary>
	private MoneySeasonData _parent;
	
	/// <summary> フォーカスされているか </summary>
	private bool _isFocus;
	
	/// <summary> 新規開始ステージを含んでいるか </summary>
	private bool _isNew;
	
	/// <summary> プレイ不可に含まれるか </summary>
	private bool _isLock = true;
	
	/// <summary> このループでのクリアステータス </summary>
	private ClearStatus _status;
	
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MoneyStageData(string stageId, string title, string subtitle, string thumbnail, string clearFlag){
		_sceStageId = stageId;
		_title = title;
		_subTitle = subtitle;
		_thumbnail = thumbnail;

		// The stage id must hold at least three '_'-separated parts, e.g. "1_2_3", or indexing
		// throws.
		string[] ids = stageId.Split('_');
		this._sceSeasonIdNum = csAssistFunc.ToInt (ids[0]);
		this._sceRouteIdNum = csAssistFunc.ToInt (ids[1]);
		this._sceStageIdNum = csAssistFunc.ToInt (ids[2]);
		
		// "Y" means Clear and "N" means NoPlay; anything else, including empty, means None.
		if(string.IsNullOrEmpty(clearFlag)){
			_status = ClearStatus.None;
		}else {
			switch (clearFlag) {
			case "Y":
				_status = ClearStatus.Clear;
				break;
			case "N":
				_status = ClearStatus.NoPlay;
				break;
			default:
				_status = ClearStatus.None;
				break;
			}
		}
	}
	
	
	/// <summary>
	/// SceMaster主キー ステージ番号
	/// </summary>
	public string StageID{
		get{return _sceStageId;}
	}
	
	
	/// <summary>
	/// SceMaster主キー シーズン番号
	/// </summary>
	public int SeasonIdNum{
		get{return _sceSeasonIdNum;}
	}
	
	
	/// <summary>
	/// SceMaster主キー ルート番号
	/// </summary>
	public int RouteIdNum{
		get{return _sceRouteIdNum;}
	}
	
	
	/// <summary>
	/// SceMaster主キー ステージ番号
	/// </summary>
	public int StageIdNum{
		get{return _sceStageIdNum;}
	}
	
	
	/// <summary>
	/// ルートタイトル
	/// </summary>
	public string Title{
		get{ return _title; }
	}
	
	
	/// <summary>
	/// ルートサブタイトル
	/// </summary>
	public string SubTitle{
		get{ return _subTitle; }
	}
	
	
	/// <summary>
	/// サムネイル画像のドキュメントフォルダ内パス
	/// </summary>
	public string Thumbnail{
		// Returns a path built from the stored name through
		// ResourcesLoadFromLocal.pathForDocumentsFile, not the raw name.
		get{ return ResourcesLoadFromLocal.pathForDocumentsFile(_thumbnail); }
	}
	
	
	/// <summary>
	/// ステージに属するシーンリスト
	/// </summary>
	public List<MoneySceneData> SceneDataList{
		get{
			// Loaded once from the master and cached; each scene's Parent is set to this stage.
			if(_sceneDataList == null){
				// シーンデータが未確定なら、マスタからデータ取得する
				_sceneDataList = C.GM().StrMgr.SceMaster.getList(_sceStageId);
				
				// 親ステージ重複を防ぐために子に親を設定する
				// (相互に参照しあうためプロパティ設定できず、ここでループ設定してる)
				foreach(MoneySceneData moneyData in _sceneDataList){
					moneyData.Parent = this;
				}
			}
			
			return _sceneDataList;
		}
	}
	
	
	/// <summary>
	/// ステージに属するシーンリストの最初のシーンの情報
	/// </summary>
	public MoneySceneData StartSceneData{
		get{
			List <MoneySceneData> dataList = this.SceneDataList;
			
			// Returns null when the stage has no scenes, so callers must check for null.
			if((dataList != null) && (0 < dataList.Count))
			{
				return dataList[0];
			}
			
			return null;
		}
	}
	
	
	/// <summary>
	/// 親シーズン Getter Setter
	/// 下層アイテム追加時に保持する
	/// </summary>
	public MoneySeasonData Parent{
		get{ return _parent;}
		set{ _parent = value;}
	}


	/// <summary>
	/// フォーカスされているか
	/// </summary>
	public bool IsFocus{
		get{ return _isFocus;}
		set{ _isFocus = value;}
	}


	/// <summary>
	/// 新規開始ステージを含んでいるか Getter
	/// </summary>
	public bool IsNew{
		get{ return _isNew;}
	}


	/// <summary>
	/// プレイ不可に含まれるか Getter
	/// </summary>
	public bool IsLock{
		get{ return _isLock;}
	}


	/// <summary>
	/// このループでのクリアステータス Getter
	/// </summary>
	public ClearStatus Status{
		get{ return _status;}
	}


	/// <summary>
	/// ステージが終了しているか
	/// ドボン以外で行き止まりのシーンがあればTrue
	/// ※シーンがない場合やドボンがある場合は、ステージが途切れた状態
	/// </summary>
	public bool IsStageEnd
	{
		get
		{
			// True only when some non-dobon scene is a route end; an empty list gives false.
			MoneySceneData data = this.SceneDataList.Find(
				delegate(MoneySceneData x)
				{
					return ((false == x.IsDobon) && (x.IsRouteEnd));
				});

			return (data != null);
		}
	}


	/// <summary>
	/// ステージクリアしているか
	/// </summary>
	public bool IsClear
	{
		get
		{
			// Dobon scenes are ignored, so a stage whose scenes are all dobon, or one with no
			// scenes, counts as clear.
			MoneySceneData data = this.SceneDataList.Find(
				delegate(MoneySceneData x)
				{
					return ((false == x.IsDobon)
							&& (x.Status != ClearStatus.Clear));
				});

			// データが1つでもあればクリアしていない
			return (data == null);
		}
	}


	/// <summary>
	/// ステージに、ドボン以外の分岐があるか
	/// </summary>
	public bool IsBranchPoint
	{
		get
		{
			foreach(MoneySceneData sceneData1 in this.SceneDataList)
			{
				// ドボン以外の次ルート数が2以上ならTrue
				if(1 < sceneData1.NextSceMasterIds.Length - sceneData1.HaveDobonNextCount)
				{
					return true;
				}
			}

			return false;
		}
	}


	/// <summary>
	/// ステージクリアステータスの再確認
	/// </summary>
	public ClearStatus ResetClearFlag()
	{
		ClearStatus flag = ClearStatus.None;

		// シーンが存在しない場合は、Noneのまま
		if(0 < this.SceneDataList.Count)
		{
			// デフォルトをClearとして、条件が満たなされた時点で以下の通りに状態変更する
			flag = ClearStatus.Clear;

			foreach(MoneySceneData sceneData in this.SceneDataList)
			{
				// ドボンはクリアの対象にしない
				if((false == sceneData.IsDobon)
						&& (sceneData.Status != ClearStatus.Clear))
				{
					// クリアしていないシーンがあれば、NoPlay
					flag = ClearStatus.NoPlay;
					break;
				}
			}
		}

		_status = flag;
		
		return flag;
	}


	/// <summary>
	/// ステージのNewフラグの再確認
	/// ドボン以外のシーンのNewフラグが1つでもFalseならFalse
	/// </summary>
	public bool ResetNewFlag()
	{
		// デフォルトをTrueとして、条件が満たなされた時点で以下の通りに状態変更する
		bool flag = true;
		
		if(0 < this.SceneDataList.Count)
		{
			foreach(MoneySceneData sceneData in this.SceneDataList)
			{
				// ドボンシーンはNew判定の対象にしない
				if((false == sceneData.IsDobon)
					&& (sceneData.IsNew == false))
				{
					// Newでないシーンがあれば、False
					flag = false;
					break;
				}
			}
		}
		
		_isNew = flag;

		return _isNew;
	}
	
	
	/// <summary>
	/// ステージのLockフラグの再確認
	/// 内包するシーンが全てプレイ不可ならTrue
	/// </summary>
	public bool ResetLockFlag()
	{
		// プレイ不可を含まない場合はTrueを返し、条件が満たなされた時点で以下の通りに状態変更する
		bool flag = true;
		
		if(0 < this.SceneDataList.Count)
		{
			foreach(MoneySceneData sceneData in this.SceneDataList)
			{
				if(sceneData.IsLock == false)
				{
					// プレイ可能シーンがあれば、Falseにして抜ける
					flag = false;
					break;
				}
			}
		}
		
		_isLock = flag;
		
		return _isLock;
	}
}
