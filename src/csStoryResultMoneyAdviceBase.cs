/*
 * Shows an advice screen for the money story result: Start places and types out the advice text,
 * loads the advice and background images from "STEND/", and hooks the coin-purchase events, which
 * OnDestroy unhooks. Init must supply the money data before Start runs, or Start skips all content
 * setup. The next button stays hidden until typing ends, and OnNextProc decides whether a
 * recommend-coin popup comes first before moveNextScene opens the ready-story scene.
 */
using UnityEngine;

public class csStoryResultMoneyAdviceBase : csStoryResultBase {

	#region -- enum & event -----------------------------------

    #endregion
	
	
    #region -- member variable define -------------------------

    // 자식 오브젝트에 사용을 위해서 protected를 사용함.
    [SerializeField] protected UITexture _texAdvice = null;
    [SerializeField] protected UITexture _texAdviceBG = null;
    [SerializeField] protected GameObject _objBtn = null;
    [SerializeField] protected TypeEffect _typeEffect = null;

    protected csStoryResultSwapData.Money _data = null;

    #endregion


    #region -- UnityFunction ----------------------------------
    
    protected override void Awake()
    {
        base.Awake();

		// Hidden here and shown only by the finish handler added in Start, so the next step can't
		// be reached while the text is still typing.
		_objBtn.SetActive(false);
        _typeEffect.charsPerSecond = 30;
    }

    protected override void Start()
    {
        base.Start();

        if (_data != null)
        {
            csAssistFunc.LocalTransformSetXAndY(_typeEffect.transform, _data.ContentPosX, _data.ContentPosY);
            _typeEffect.SetText(_data.ContentAdvice, 0);
            _typeEffect.evFinishTypeEffect += delegate() {
                _objBtn.SetActive(true);
            };

            _texAdvice.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("STEND/" + _data.ImgAdvice);
            _texAdviceBG.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("STEND/" + _data.ImgAdviceBG);
            csAssistFunc.LocalTransformSetXAndY(_texAdvice.transform, _data.ImagePosX, _data.ImagePosY);

			// Called after the textures are assigned so each widget takes the size of its newly
			// loaded image.
			_texAdvice.MakePixelPerfect();
			_texAdviceBG.MakePixelPerfect();
		}

		// money
		this.GM.BuyCoin.evClose += this.evBuyClose;
		this.GM.BuyCoin.evCompleteBuyPop += this.evBuyComplete;
	}

	private void OnDestroy() {
		// money
		this.GM.BuyCoin.evClose -= this.evBuyClose;
		this.GM.BuyCoin.evCompleteBuyPop -= this.evBuyComplete;
	}

	public override void Init(csStoryResultSwapData data) {
		_data = data.MoneyData;
	}

	public void OnNextProc()
	{
		// Only the MONEY project may show the popup. There, a missing set-popup entry for the
		// previous scene or coins already held both go straight on; otherwise the scene change
		// waits until the popup reports a finished purchase or a cancel.
		if(C.kPROJECT == C.PROJECT.MONEY) {
			csSetPopupParser.csSetPopupInfo setInfo = this.GM.StrMgr.SetPopup.getSetPopupInfoWithSceneId(this._data.PrevSceneMasterId);
			if(ReferenceEquals(setInfo, null)) {
				this.moveNextScene();
			}
			else {
				if(csRecommandCoinMoneyPopup.IsHaveRecommandCoin(this.GM, setInfo)) {
					this.moveNextScene();
				}
				else {
					csRecommandCoinMoneyPopup popup = csRecommandCoinMoneyPopup.createInstanceFromPrefab();
					popup.setData(setInfo);
					popup.evFinishedBuyCoin += delegate() {
						this.moveNextScene();
					};
					popup.evCancel += delegate() {
						this.moveNextScene();
					};
				}
			}
		}
		else {
			this.moveNextScene();
		}
	}

	private void moveNextScene() {
		csReadyStorySwapData moveData = new csReadyStorySwapData(csGameManager.SceneState.TOPPAGE, 1, 0);
		StoryInfo info = this.GM.GameInfo.CurrentStoryInfo;
		// Carries the current story's id, ticket cost, titles and thumbnail data, plus a copy of
		// this result's clear info, into the ready-story scene.
		moveData.MoneyData.setData(info.SceMasterId, info.NeedHPTicket, info.StageTitle, info.StageSubTitle, info.SceneSubTitle, info.SceneThumbnail, info.SceneThumbnailUrl, info.SceneThumbnailVer);
		moveData.MoneyData.ClearInfoData.copyData(this._data.ClearInfoData);

		this.GM.MoveSceneNoStack(csGameManager.SceneState.READY_STORY, moveData);
	}

	private void evBuyClose() {
	}
	
	private void evBuyComplete() {
	}

	#endregion
}
