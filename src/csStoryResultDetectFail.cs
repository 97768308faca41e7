/*
 * Shows the failed-result screen. Init copies the stage ID, earned points, retry cost and retry
 * target from the swap data. Start fills the labels and, when recommendation info is present,
 * opens a coin recommendation popup. OnRetry tries to pay the retry cost; on success, or through
 * the charge popup's back button, it moves to either the reinvestigation screen or the
 * liar-selection result screen, chosen by the retry flag. OnCancel fades out to the story map.
 */
using UnityEngine;

public class csStoryResultDetectFail : csStoryResultBase
{
	[SerializeField] private UILabel _labelAddExp;
	[SerializeField] private UILabel _labelMessage;
	[SerializeField] private UILabel _labelMessageSub;

	private string _strAddExp;
	private int _needRetryHp;
	private string _stageId;
	private bool _isRetryToReinvestigation;

	private csStoryResultSwapData.Detect _data;

	#region MonoBehaviour
	protected override void Awake()
	{
		base.Awake();
	}
	protected override void Start()
	{
		base.Start();
		_labelAddExp.text = _strAddExp;

		if (_isRetryToReinvestigation)
		{
			_labelMessage.text = csGameManager.GetString("RT000004");
			// @d in the text is replaced by the retry cost, which Init has already clamped to zero
			// or more.
			_labelMessageSub.text = csGameManager.GetString("RT000010").Replace("@d", _needRetryHp.ToString());
		}
		else
		{
			_labelMessage.text = csGameManager.GetString("RT000015");
			_labelMessageSub.text = csGameManager.GetString("RT000016").Replace("@d", _needRetryHp.ToString());
		}

		GM.SoundMgr.playBGM("Project/Detect/Sound/bg_main");

        if (_data.RecommandInfo != null)
        {
            csRecommandCoinDetectPopup dialog = csRecommandCoinDetectPopup.createInstanceFromPrefab();

            //追加
            dialog.setData(_data.RecommandInfo, _stageId, "_99_END");
        }
    }
	#endregion

	#region Public
	public override void Init(csStoryResultSwapData data)
	{
		base.Init(data);

		_data = data.DetectData;

		_stageId = data.DetectData.StageID;
		_strAddExp = csGameManager.GetString("RT000005").Replace("@d", data.DetectData.AddPT.ToString());

		_needRetryHp = data.DetectData.NeedRetryHp;
		// A negative cost from the swap data is shown and charged as 0.
		if (_needRetryHp < 0)
			_needRetryHp = 0;
		_isRetryToReinvestigation = data.DetectData.IsRetryToReinvestigation;
	}
	#endregion

	#region UI
	public void OnRetry()
	{
		csGameInfo gameinfo = C.GM().GameInfo;

		// Both payment callbacks lead to moveRetryPoint; the screen only moves through them or
		// through the charge popup's back button below.
		bool result = GameHandlerDetect.useTicket(_needRetryHp, gameinfo.StatusInfo.HP, true, gameinfo.StatusInfo.Coin, false,
		//ブルーチケット消費時
		delegate ()
		{
			moveRetryPoint();
		},
		//オートコイン消費時
		delegate ()
		{
			moveRetryPoint();
		});

        // When payment fails and the player has no coins, a coin recommendation popup opens. A
        // finished purchase calls OnRetry again, so payment is retried with the new balance.
        if (result == false && gameinfo.StatusInfo.Coin <= 0)
        {
            //recommandCoinInfo取得
            csRecommandCoinDetectInfo recommandInfo = GM.StrMgr.SceSubAttribute.getRecomandCoinNoTicket(_stageId, string.Empty, GM.GameInfo.StatusInfo.isHavepurchaseHistory, GM.GameInfo.StatusInfo.isHavePurchaseHistoryToday);

            //recommand表示
            csRecommandCoinDetectPopup dialog = csRecommandCoinDetectPopup.createInstanceFromPrefab();

            //device state追加
            dialog.setData(recommandInfo, _stageId, "_99_END");

            //buy coin 後の処理登録
            dialog.evFinishedBuyCoin += delegate ()
            {
                //再度 buy coin 処理を呼ぶ
                OnRetry();
            };
        }
        else if (result == false)
        {
			// When the player has coins but payment failed, the HP charge popup opens. Its back
			// button still moves to the retry point, and its free-charge button starts a free
			// charge with empty callbacks.
			csHpChargePopupBase.showHpChargePopup(csHpChargePopupBase.Scene.Top,
												gameinfo.StatusInfo.Coin,
												_needRetryHp,
												gameinfo.AutoUseTicket,
												_stageId,
												delegate ()
												{
												},
												//BackBtn
												delegate ()
												{
													moveRetryPoint();
												},
												//FreeCharge
												delegate ()
												{
													GameHandlerDetect.chargeFree(
														delegate (SocialTypes socialType)
														{
														},
														delegate ()
														{
															//Cancel Event
														}
													);
												}
												);
		}
	}
	public void OnCancel()
	{
		csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation anim) =>
		{
			csStoryMapDetectSwapData swap = new csStoryMapDetectSwapData(csGameManager.SceneState.TOPPAGE, 5, 0);
			GM.MoveScene(csGameManager.SceneState.STORY_MAP, swap);
		});
	}
	#endregion

	#region move
	private void moveRetryPoint()
	{
		// Both branches open the result scene without stacking. They differ only in the result
		// type and in which stage-ID setter fills the new swap data.
		if (_isRetryToReinvestigation)
		{
			csStoryResultSwapData reinv = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0,
																	csStoryResult.StoryResultType.DetectReinvestigation);
			reinv.DetectData.setReinvestigationFromBadend(_stageId);
			GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, reinv);
			return;
		}
		else
		{
			csStoryResultSwapData liar = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0,
																	csStoryResult.StoryResultType.DetectLiars);
			liar.DetectData.setLiartStageId(_stageId);
			GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, liar);
			return;
		}
	}
	#endregion

	#region net
	private void sendGetReinvestigation()
	{
		string[] sendData =
		{
		};
		GM.NetMgr.SendPacket(sendData, csNetManager.Url_Type.DTGetLiarSelection, this.gameObject, receiveData);
	}
	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return false;
		}

		JSONObject json = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(json))
		{
			switch (type)
			{
				case csNetManager.Url_Type.DTGetLiarSelection:
					//GET_LIAR_SELECTION
					break;
			}
		}
		return true;
	}
	#endregion
}
