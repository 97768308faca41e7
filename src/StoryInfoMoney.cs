/// <summary>
/// 物語進行状況データ
/// 千年パズル用拡張
/// </summary>
public class StoryInfoMoney : StoryInfo
{
	/// <summary>
	/// Describes what happens when no map destination remains. It is set from two-letter codes by
	/// setNoMapStatusData and reset to Normal by clearData.
	/// </summary>
	public enum MoneyNoMapStatus
	{
		Normal,			// 通常
		RoutePoint,		// ルート分岐点
		DobonPoint,		// ドボン
		GMClear,		// ゲームクリア
	}

	/// <summary> 移動先がなくなった時の状態 </summary>
	private MoneyNoMapStatus _noMapStatus;

	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンのSceneMasterId </summary>
	private string _startSceMasterId;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンの属するルートタイトル(公開用) </summary>
	private string _startRouteTitle;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンの属するルートサブタイトル(公開用) </summary>
	private string _startRouteSubTitle;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンの属するステージタイトル(公開用) </summary>
	private string _startStageTitle;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンの属するステージサブタイトル(公開用) </summary>
	private string _startStageSubTitle;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンのタイトル(公開用) </summary>
	private string _startSceneTitle;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンのサブタイトル(公開用) </summary>
	private string _startSceneSubTitle;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンのサムネイル </summary>
	private string _startSceneThumbnail;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンのURL </summary>
	private string _startSceneThumbnailUrl;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンのサムネイル バージョン </summary>
	private int _startSceneThumbnailVer;
	/// <summary> 別ストーリーを開始する時の、そのストーリーの開始シーンの必要HPチケット消費数  </summary>
	private int _startNeedHPTicket;


	public MoneyNoMapStatus NoMapStatus
	{
		get{ return _noMapStatus; }
	}


	public void setNoMapStatusData(string noMapStatus)
	{
		// Only "CE", "GM" and "DD" are recognised; any other string, including null, falls to
		// default and gives Normal.
		switch(noMapStatus)
		{
			case "CE":	// 路線分岐点
				_noMapStatus = MoneyNoMapStatus.RoutePoint;
				break;
			case "GM":	// ゲームクリア
				_noMapStatus = MoneyNoMapStatus.GMClear;
				break;
			case "DD":	// ドボン
				_noMapStatus = MoneyNoMapStatus.DobonPoint;
				break;
			default:
				_noMapStatus = MoneyNoMapStatus.Normal;
				break;
		}
	}


	/// <summary>
	/// ストーリー情報内部データのクリア処理
	/// </summary>
	public override void clearData()
	{
		base.clearData();

		// This runs after the base clear so that the extension's status is also returned to its
		// starting value.
		_noMapStatus = MoneyNoMapStatus.Normal;
	}


	/// <summary>
	/// ジャンプするストーリーのスタート時の情報を記憶させる
	/// ロード時やシーン切り替え時に、ジャンプ先が持つ情報で上書きするため
	/// </summary>
	public void setStartSceneData(string sceMasterId,
								   string routeTitle,
								   string routeSubTitle,
								   string stageTitle,
								   string stageSubTitle,
								   string sceneTitle,
								   string sceneSubTitle,
								   string thumbnail,
								   string thumbnailUrl,
								   int thumbnailVer,
								   int needHp
	)
	{
		// These values are only stored here; nothing in the base story data changes until
		// overwriteStartData() copies them across.
		this._startSceMasterId = sceMasterId;
		this._startRouteTitle = routeTitle;
		this._startRouteSubTitle = routeSubTitle;
		this._startStageTitle = stageTitle;
		this._startStageSubTitle = stageSubTitle;
		this._startSceneTitle = sceneTitle;
		this._startSceneSubTitle = sceneSubTitle;
		this._startSceneThumbnail = thumbnail;
		this._startSceneThumbnailUrl = thumbnailUrl;
		this._startSceneThumbnailVer = thumbnailVer;
		this._startNeedHPTicket = needHp;
	}


	/// <summary>
	/// ジャンプ時に、ジャンプ前の情報を上書きするため
	/// (事前に記憶しておいた移動先のシーン情報で上書きする)
	/// </summary>
	public void overwriteStartData()
	{
		// Copies the stored start values into the base properties. If setStartSceneData was never
		// called, this writes nulls and zeros.
		setSceneMasterId(			this._startSceMasterId);
		RouteTitle =	this._startRouteTitle;
		RouteSubTitle = this._startRouteSubTitle;
		StageTitle =	this._startStageTitle;
		StageSubTitle =	this._startStageSubTitle;
		SceneTitle =	this._startSceneTitle;
		SceneSubTitle =	this._startSceneSubTitle;
		SceneThumbnail = this._startSceneThumbnail;
		SceneThumbnailUrl = this._startSceneThumbnailUrl;
		SceneThumbnailVer = this._startSceneThumbnailVer;
		NeedHPTicket = this._startNeedHPTicket;
	}


	/// <summary>
	/// シチュエーションスタート時に、MyStoryから記憶しておいた開始ストーリーと同じかどうか調べる
	/// </summary>
	public bool isSame(MoneySceneData sceneData)
	{
		bool result = false;

		// 開始ストーリーが記憶されていない場合はfalseを返し、ルート先頭で再開扱いさせる
		if(sceneData == null)
		{
			result = false;
		}
		else
		{
			// Matches only when the current scene master ID equals the given scene's ID exactly; a
			// null scene gives false, which makes play resume from the route's head.
			if(this.SceMasterId.Equals(sceneData.sceMasterId))
			{
				result = true;
			}
			else
			{
				result = false;
			}
		}

		return result;
	}


	/// <summary>
	/// ルートセレクト時、ツリーからステージ選択した時に、MyStoryから記憶しておいた開始ストーリーと入れ替え
	/// </summary>
	public bool overwriteStartData(MoneyStageData data)
	{
		// Uses the stage's first scene. Route titles come from the stage data, while stage and
		// scene titles come from that scene. Reading SceneDataList loads the list from the master
		// on first use, and an empty list returns false without changing any state.
		if(0 < data.SceneDataList.Count)
		{
			MoneySceneData sceneData = data.SceneDataList[0];

			setSceneMasterId(sceneData.sceMasterId);
			RouteTitle =	data.Title;
			RouteSubTitle = data.SubTitle;
			StageTitle =	sceneData.StageTitle;
			StageSubTitle =	sceneData.StageSubTitle;
			SceneTitle =	sceneData.Title;
			SceneSubTitle =	sceneData.SubTitle;
			SceneThumbnail = sceneData.Thumbnail;
			SceneThumbnailUrl = sceneData.ThumbnailUrl;
			SceneThumbnailVer = sceneData.ThumbnailVer;
			NeedHPTicket = sceneData.NeedHp;

			return true;
		}
		else
		{
			return false;
		}
	}
}
