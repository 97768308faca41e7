/// <summary>
/// Immutable scene record; every value is fixed in the constructor and exposed read-only.
/// </summary>
public class DetectSceneData {
	private string sceMasterId;  	//SceMasterもステージが持つkey　エピソードクリア、ステージクリア促進する
    private string sceneTitle;	 	//シーンのタイトル
    private string sceneSubTitle;	//シーンのサブタイトル
    private string sceType;			//シーンの種類　エピソードエンディング、ステージエンディング促進する
    private string edType;			//エンディングの種類 RDテーブルに対応
    private string routeEdFlag;		//ルートの種類
    private string sceneEdFlag;		//SCDからはここだけ利用
    private string stageEdFlag;		//ステージの種類
    /// <summary>
    /// Stored from the constructor argument consumeHp.
    /// </summary>
    private int consumedHp;          //ケータイ捜査を開始する際のhp

	// コンストラクタ
	public DetectSceneData(string sceMasterId, string sceneTitle, string sceneSubTitle, string sceType, 
			string edType, string routeEdFlag, string sceneEdFlag, string stageEdFlag, int consumeHp){
		this.sceMasterId = sceMasterId;
		this.sceneTitle = sceneTitle;
        this.sceneSubTitle = sceneSubTitle;
		this.sceType = sceType;
		this.edType = edType;
		this.routeEdFlag = routeEdFlag;
		this.sceneEdFlag = sceneEdFlag;
        this.stageEdFlag = stageEdFlag;
        this.consumedHp = consumeHp;
	}

    /// <summary>
	/// SceMasterもステージが持つkey　エピソードクリア、ステージクリア促進する
	/// </summary>
    public string SceMasterId{
        get { return sceMasterId; }
    }
            
	/// <summary>
	/// シーンのタイトル
	/// </summary>
    public string SceneTitle{
        get { return sceneTitle; }
    }

	/// <summary>
	/// シーンのサブタイトル
	/// </summary>
    public string SceneSubTitle{
        get { return sceneSubTitle; }
    }

	/// <summary>
	/// シーンの種類　エピソードエンディング、ステージエンディング促進する
	/// </summary>
    public string SceType{
        get { return sceType; }
    }

	/// <summary>
	/// エンディングの種類 RDテーブルに対応
	/// </summary>
	public string EdType{
		get{return edType;}
	}

	/// <summary>
	/// ルートの種類
	/// </summary>
	public string RouteEdFlag{
		get{return routeEdFlag;}
	}

	/// <summary>
	/// SCDからはここだけ利用
	/// </summary>
	public string SceneEdFlag{
		get{return sceneEdFlag;}
	}

	/// <summary>
	/// ステージの種類
	/// </summary>
	public string StageEdFlag{
		get{return stageEdFlag;}
	}

    /// <summary>
    /// ケータイ捜査を開始する際の消費hp
	/// getterのみ
    /// </summary>
    public int ConsumedHp
    {
        get { return consumedHp; }
    }
}
