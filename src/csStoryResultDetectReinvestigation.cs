/*
 * Runs the reinvestigation screen for one stage. On Start it requests the stage's reinvestigation
 * info, and receiveData turns the reply into a portrait, a speech line and one suspect card per
 * entry. A card touch reaches evTouchedItem through the card's evTouchItem event. That handler
 * either ends reinvestigation for the card's scenario at once, or first uses a Rupe item, buys one
 * with coins, or offers the shop. Every network reply goes through receiveData, which switches on
 * the URL type. _directMoveNextSceneData lets a buy reply lead to a use request and a use reply
 * lead to the end request for the touched card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csStoryResultDetectReinvestigation : csStoryResultBase
{
	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private UICenterOnChild _centerOnChild;

	[SerializeField]
	private UITexture _texChar;

	[SerializeField]
	private TypeEffect _typeEffect;

	[SerializeField]
	private UITexture _textureFukidashi;

	[SerializeField]
	private GameObject _objectBtnNext;

	[SerializeField]
	private UILabel _labelRupe;

	[SerializeField]
	private UILabel _labelMyRupe;

	/// <summary>
	/// Refreshed every frame by refreshLabel. OnBtnAdd and evTouchedItem test it for more than 0 to
	/// decide whether to offer using an item before buying one.
	/// </summary>
	private int _myRupe;

	private int _curNumCnt;

	/// <summary>
	/// Remaining reinvestigation limit from the server's "limit" field, written by both the info
	/// reply and the ShopUseARItem reply. When it is 0 or less, touching an unread card goes
	/// through the item flow instead of ending directly.
	/// </summary>
	private int _curLimitNum;

	/// <summary>
	/// Number of unread suspects in the last info reply. It is reset to 0 and recounted on each
	/// reply, and the zero-limit tutorial needs it above 0.
	/// </summary>
	private int _curLeftNum;

	/// <summary>
	/// Card count from "suspect_cnt". The receive loop reads exactly this many suspect entries.
	/// </summary>
	private int _limitNum;

	/// <summary>
	/// Scenario id from "next_sce_master_id". OnDone sends it to end the whole stage.
	/// </summary>
	private string _nextSceMasterId;

	private int _needNextHp;

	private string _StageNo;

	/// <summary>
	/// Copied from the swap data in Init and sent as "from_badend" Y or N.
	/// </summary>
	private bool _isReinvestigationFromBad;

	/// <summary>
	/// Card objects in the order they were added, so a list index matches the suspect index from
	/// the reply. OnBtnPrev and OnBtnNext step through it.
	/// </summary>
	private List<GameObject> _listItems = new List<GameObject>();

	[SerializeField]
	private csUIVerticalLabel _labelNormal;

	/// <summary>
	/// Off-screen measuring label. Its printed width for the stripped line positions _labelNormal.
	/// </summary>
	[SerializeField]
	private csUIVerticalLabel _labelForCheck;

	/// <summary>
	/// The card whose touch started a use or buy. While it is non-null, a buy reply sends a use
	/// request and a use reply sends the end request for this card.
	/// </summary>
	private ReinvestigationData _directMoveNextSceneData;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		// Uses _StageNo and _isReinvestigationFromBad, which Init stores, so Init must have run
		// before Start sends this request.
		sendGetReinvestigation(this._StageNo, this._isReinvestigationFromBad);
		GM.SoundMgr.playBGM("Project/Detect/Sound/bgm_thinkingtime");
	}

	public override void Init(csStoryResultSwapData data)
	{
		base.Init(data);
		this._StageNo = data.DetectData.StageID;
		this._isReinvestigationFromBad = data.DetectData.IsReinvestigationFromBad;
	}

	private void Update()
	{
		// Runs every frame, so the labels follow count changes from replies without being
		// refreshed explicitly.
		this.refreshLabel();
	}

	private void refreshLabel()
	{
		// _myRupe is reread only for these three project values. Under any other value it keeps
		// its previous value, which starts at 0.
		if (C.kPROJECT == C.PROJECT.DETECT)
		{
			this._myRupe = GM.GameInfo.getItemInfo<ItemInfoDetect>().Rupe;
		}
		else if (C.kPROJECT == C.PROJECT.DETECT2)
		{
			this._myRupe = GM.GameInfo.getItemInfo<ItemInfoDetect>().Rupe;
		}
		else if (C.kPROJECT == C.PROJECT.SUMATORI)
		{
			this._myRupe = GM.GameInfo.getItemInfo<ItemInfoDetect>().Rupe;
		}
		// The "@d" placeholder takes the remaining limit: with _curLimitNum 2 the label shows the
		// RT000003 text with "2" in place of "@d".
		this._labelRupe.text = csGameManager.GetString("RT000003").Replace("@d", this._curLimitNum.ToString());
		this._labelMyRupe.text = this._myRupe.ToString();
	}

	private void addItem(ReinvestigationData data)
	{
		// Each card is wired to evTouchedItem and then appended to both _listItems and the grid,
		// keeping the list and the visual order in step.
		csStoryResultDetectReinvestigationItem item = csAssistFunc.LoadTargetProjectPrefab<csStoryResultDetectReinvestigationItem>(C.MAINROOT(), "StoryResult", "DetectReinvestigationItem");
		item.setData(data);
		item.evTouchItem += new csStoryResultDetectReinvestigationItem.TouchItem(this.evTouchedItem);
		this._listItems.Add(item.gameObject);
		this._grid.AddChild(item.gameObject.transform, false);
	}

	public void OnClose()
	{
		GM.MoveSceneHome();
	}

	public void OnDone()
	{
		// The reply arrives as DTEndReinvestigationStage in receiveData, which updates status and
		// moves to the story.
		this.sendEndReinvestigationStage(this._nextSceMasterId);
	}

	public void OnBtnAdd()
	{
		// Three cases. With Rupe in hand, it confirms using one. Otherwise, with coins, it offers
		// to buy the "sale_rupe" item. With neither, it offers a move to the shop.
		if (this._myRupe > 0)
		{
			csPopup.showPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("RT000021"), new csPopup.PopupActionYes(delegate(string key)
			{
				this.sendUseARItem(this._StageNo, 1);
			}), null, csGameManager.GetString("CM000002"), csGameManager.GetString("CM000003"));
		}
		else if (GM.GameInfo.StatusInfo.Coin > 0)
		{
			// The sale item is found through the "sale_rupe" key. If it has no item info, nothing
			// is shown and only a log line is written.
			string saleId = GM.StrMgr.KeyItems.getString("sale_rupe");
			csItemInfo itemInfo = GM.StrMgr.Items.getItemInfo(saleId);
			if (itemInfo != null)
			{
				string message = csGameManager.GetString("RT000026");
				string yesLabel = csGameManager.GetString("SH000017");
				string noLabel = csGameManager.GetString("SH000018");
				csPopup.showPopupYESNO(string.Empty, string.Empty, message, new csPopup.PopupActionYes(delegate(string key)
				{
					this.sendBuyGeneralItem(itemInfo);
				}), null, yesLabel, noLabel);
			}
			else
			{
				Debug.Log("FFFFFFFFFFFFF");
			}
		}
		else
		{
			csPopup.showPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("RT000022"), new csPopup.PopupActionYes(delegate(string key)
			{
				// Packs swap data for this reinvestigation result screen and stage into the shop
				// move's PrevInitSwapData.
				csStoryResultSwapData storyResultSwapData = new csStoryResultSwapData(csGameManager.SceneState.STORY_RESULT, 0, 0, csStoryResult.StoryResultType.DetectReinvestigation);
				storyResultSwapData.DetectData.setReinvestigationStageId(this._StageNo);
				csSceneSwapData sceneSwapData = new csSceneSwapData(csGameManager.SceneState.STORY_RESULT, 0, 0);
				sceneSwapData.PrevInitSwapData = storyResultSwapData;
				GM.MoveScene(csGameManager.SceneState.SHOP, sceneSwapData);
			}), null, csGameManager.GetString("CM000002"), csGameManager.GetString("CM000003"));
		}
	}

	public void OnBuyRupe()
	{
		string saleId = GM.StrMgr.KeyItems.getString("sale_rupe");
		csItemInfo itemInfo = GM.StrMgr.Items.getItemInfo(saleId);
		if (itemInfo != null)
		{
			string text = csGameManager.GetString("SH000016");
			// Fills "@s" with the item name, "@d1" with the current coins and "@d2" with the coins
			// after buying: 100 coins and a price of 30 give "100" and "70".
			text = text.Replace("@s", itemInfo.Name);
			text = text.Replace("@d1", GM.GameInfo.StatusInfo.Coin.ToString());
			text = text.Replace("@d2", (GM.GameInfo.StatusInfo.Coin - itemInfo.Coin).ToString());
			string yesLabel = csGameManager.GetString("SH000017");
			string noLabel = csGameManager.GetString("SH000018");
			csPopup.showPopupYESNO(string.Empty, string.Empty, text, new csPopup.PopupActionYes(delegate(string key)
			{
				this.sendBuyGeneralItem(itemInfo);
			}), null, yesLabel, noLabel);
		}
		else
		{
			Debug.Log("FFFFFFFFFFFFF");
		}
	}

	public void OnBtnPrev()
	{
		// With no centered card the index counts as 0, so Prev does nothing. If the centered
		// object is not in the list, IndexOf gives -1, which gives -2 here, and nothing moves.
		int centeredIndex = 0;
		if (this._centerOnChild.centeredObject != null)
		{
			centeredIndex = this._listItems.IndexOf(this._centerOnChild.centeredObject);
		}
		int prevIndex = centeredIndex - 1;
		if (0 <= prevIndex)
		{
			this._centerOnChild.CenterOn(this._listItems[prevIndex].transform);
		}
	}

	public void OnBtnNext()
	{
		// With nothing centered Next goes to index 1. If IndexOf gives -1, Next centers index 0.
		int centeredIndex = 0;
		if (this._centerOnChild.centeredObject != null)
		{
			centeredIndex = this._listItems.IndexOf(this._centerOnChild.centeredObject);
		}
		int nextIndex = centeredIndex + 1;
		if (nextIndex < this._listItems.Count)
		{
			this._centerOnChild.CenterOn(this._listItems[nextIndex].transform);
		}
	}

	private void evTouchedItem(ReinvestigationData data)
	{
		// Read cards and unread cards while the limit is above 0 both end reinvestigation
		// directly. Only at a limit of 0 or less does an unread card go through use, buy or shop.
		if (data.IsRead)
		{
			this.sendEndReinvestigation(data.SceMasterId);
		}
		else if (this._curLimitNum <= 0)
		{
			if (this._myRupe > 0)
			{
				csPopup.showPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("RT000023"), new csPopup.PopupActionYes(delegate(string key)
				{
					// Stored before sending, so the use reply goes on to end reinvestigation for
					// this card.
					this._directMoveNextSceneData = data;
					this.sendUseARItem(this._StageNo, 1);
				}), null, csGameManager.GetString("CM000002"), csGameManager.GetString("CM000003"));
			}
			else if (GM.GameInfo.StatusInfo.Coin > 0)
			{
				string saleId = GM.StrMgr.KeyItems.getString("sale_rupe");
				csItemInfo itemInfo = GM.StrMgr.Items.getItemInfo(saleId);
				if (itemInfo != null)
				{
					string message = csGameManager.GetString("RT000024");
					string yesLabel = csGameManager.GetString("RT000012");
					string noLabel = csGameManager.GetString("SH000018");
					csPopup.showPopupYESNO(string.Empty, string.Empty, message, new csPopup.PopupActionYes(delegate(string key)
					{
						// The buy reply sees this card set and sends a use request, and that reply
						// then sends the end request for the card.
						this._directMoveNextSceneData = data;
						this.sendBuyGeneralItem(itemInfo);
					}), null, yesLabel, noLabel);
				}
				else
				{
					Debug.Log("FFFFFFFFFFFFF");
				}
			}
			else
			{
				csPopup.showPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("RT000022"), new csPopup.PopupActionYes(delegate(string key)
				{
					csStoryResultSwapData storyResultSwapData = new csStoryResultSwapData(csGameManager.SceneState.STORY_RESULT, 0, 0, csStoryResult.StoryResultType.DetectReinvestigation);
					storyResultSwapData.DetectData.setReinvestigationStageId(this._StageNo);
					csSceneSwapData sceneSwapData = new csSceneSwapData(csGameManager.SceneState.STORY_RESULT, 0, 0);
					sceneSwapData.PrevInitSwapData = storyResultSwapData;
					GM.MoveScene(csGameManager.SceneState.SHOP, sceneSwapData);
				}), null, csGameManager.GetString("CM000002"), csGameManager.GetString("CM000003"));
			}
		}
		else
		{
			this.sendEndReinvestigation(data.SceMasterId);
		}
	}

	private IEnumerator CheckReinvestigationZeroTutorial()
	{
		// Waits one frame, then shows the ReinvestigationZero tutorial only when the limit is
		// exactly 0 and at least one card is unread.
		yield return null;
		if (this._curLimitNum == 0 && 0 < this._curLeftNum)
		{
			csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.ReinvestigationZero, this._StageNo);
		}
		yield break;
	}

	private void sendGetReinvestigation(string stageId, bool isFromBadend)
	{
		// Parameters alternate key and value.
		string[] parmas = new string[]
		{
			"sce_stage_id",
			stageId,
			"from_badend",
			(!isFromBadend) ? "N" : "Y"
		};
		// Success goes to receiveData. Only the buy and use requests also pass receiveErrorData.
		GM.NetMgr.SendPacket(parmas, csNetManager.Url_Type.DTGetReinvestigationInfo, base.gameObject, new Func<csNetManager.Url_Type, string, bool>(this.receiveData));
	}

	private void sendEndReinvestigation(string sceneMasterId)
	{
		string[] parmas = new string[]
		{
			"sce_master_id",
			sceneMasterId
		};
		GM.NetMgr.SendPacket(parmas, csNetManager.Url_Type.DTEndReinvestigation, base.gameObject, new Func<csNetManager.Url_Type, string, bool>(this.receiveData));
	}

	private void sendEndReinvestigationStage(string sceneMasterId)
	{
		string[] parmas = new string[]
		{
			"sce_master_id",
			sceneMasterId
		};
		GM.NetMgr.SendPacket(parmas, csNetManager.Url_Type.DTEndReinvestigationStage, base.gameObject, new Func<csNetManager.Url_Type, string, bool>(this.receiveData));
	}

	private void sendBuyGeneralItem(csItemInfo info)
	{
		string[] parmas = new string[]
		{
			"sale_id",
			info.SaleId,
			"item_id",
			info.ItemId,
			"cnt",
			"1"
		};
		// Always buys a count of 1.
		GM.NetMgr.SendPacket(parmas, csNetManager.Url_Type.ShopBuyGeneralItem, base.gameObject, new Func<csNetManager.Url_Type, string, bool>(this.receiveData), new Func<csNetManager.Url_Type, string, bool>(this.receiveErrorData), null);
	}

	private void sendUseARItem(string stage, int cnt)
	{
		string[] parmas = new string[]
		{
			"sce_stage_id",
			stage,
			"cnt",
			cnt.ToString()
		};
		GM.NetMgr.SendPacket(parmas, csNetManager.Url_Type.ShopUseARItem, base.gameObject, new Func<csNetManager.Url_Type, string, bool>(this.receiveData), new Func<csNetManager.Url_Type, string, bool>(this.receiveErrorData), null);
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// Returns false only for a null or empty body. Any other body returns true, whether or not
		// jsoResultCheck passes.
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return false;
		}
		JSONObject json = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(json))
		{
			switch (type)
			{
			case csNetManager.Url_Type.ShopBuyGeneralItem:
			case csNetManager.Url_Type.ShopBuyDirectItem:
			case csNetManager.Url_Type.ShopBuyPackageItem:
				csGameManager.jsoParsingDirectItemCommonParameter(json);
				{
					string text = jsoUtil.jsoStringRead(json, new string[]
					{
						"res_data",
						"paid_message"
					});
					// In a chained purchase no popup appears: the flow goes straight to using the
					// item.
					if (this._directMoveNextSceneData != null)
					{
						this.sendUseARItem(this._StageNo, 1);
					}
					else
					{
						if (string.IsNullOrEmpty(text))
						{
							// Falls back to SH000019 when the server sends no paid_message.
							text = csGameManager.GetString("SH000019");
						}
						csPopup.showPopupOK(string.Empty, string.Empty, text, null, null);
					}
				}
				break;
			case csNetManager.Url_Type.ShopGetMyItemList:
				break;
			case csNetManager.Url_Type.ShopUseMemoItem:
				break;
			case csNetManager.Url_Type.ShopUseDoubtGlassesItem:
				break;
			case csNetManager.Url_Type.ShopGetCoinList:
				break;
			case csNetManager.Url_Type.ShopUseARItem:
				csGameManager.jsoParsingUserItem(json);
				// The limit after using the item replaces the local value.
				this._curLimitNum = jsoUtil.jsoIntRead(json, new string[]
				{
					"res_data",
					"limit"
				});
				if (this._directMoveNextSceneData != null)
				{
					this.sendEndReinvestigation(this._directMoveNextSceneData.SceMasterId);
				}
				break;
			default:
				// The default branch handles the three reinvestigation reply types. Any other type
				// is ignored.
				if (type != csNetManager.Url_Type.DTGetReinvestigationInfo)
				{
					if (type == csNetManager.Url_Type.DTEndReinvestigation || type == csNetManager.Url_Type.DTEndReinvestigationStage)
					{
						// End replies write HP, recovery times, points, level and coins to status.
						// The stage and HP ticket passed to moveToStory are read from
						// CurrentStoryInfo after the reply has been parsed.
						string hp = jsoUtil.jsoStringRead(json, new string[]
						{
							"res_data",
							"hp"
						});
						GM.GameInfo.StatusInfo.HP = csAssistFunc.ToInt(hp);
						string ticketUpdateTime = jsoUtil.jsoStringRead(json, new string[]
						{
							"res_data",
							"ticket_update_time"
						});
						GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = ticketUpdateTime;
						string ticketUpdateMaxTime = jsoUtil.jsoStringRead(json, new string[]
						{
							"res_data",
							"ticket_update_max_time"
						});
						GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = ticketUpdateMaxTime;
						int kitaPoint = jsoUtil.jsoIntRead(json, new string[]
						{
							"res_data",
							"pt"
						});
						int level = jsoUtil.jsoIntRead(json, new string[]
						{
							"res_data",
							"level"
						});
						GM.GameInfo.StatusInfo.KitaPoint = kitaPoint;
						GM.GameInfo.StatusInfo.Level = level;
						csGameManager.parsingCoin(json);
						csGameManager.jsoParsingSenarioDefaultInfo(json);
						string seasonRouteStageNo = GM.GameInfo.CurrentStoryInfo.SeasonRouteStageNo;
						int needHPTicket = GM.GameInfo.CurrentStoryInfo.NeedHPTicket;
						GameHandlerDetect.moveToStory(seasonRouteStageNo, needHPTicket, false, false, false, 0, null);
					}
				}
				else
				{
					// The info reply sets status, portrait, speech line, limit, ids and the cards.
					string hp = jsoUtil.jsoStringRead(json, new string[]
					{
						"res_data",
						"hp"
					});
					GM.GameInfo.StatusInfo.HP = csAssistFunc.ToInt(hp);
					string ticketUpdateTime = jsoUtil.jsoStringRead(json, new string[]
					{
						"res_data",
						"ticket_update_time"
					});
					GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = ticketUpdateTime;
					string ticketUpdateMaxTime = jsoUtil.jsoStringRead(json, new string[]
					{
						"res_data",
						"ticket_update_max_time"
					});
					GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = ticketUpdateMaxTime;
					string agentImg = jsoUtil.jsoStringRead(json, new string[]
					{
						"res_data",
						"agent_img"
					});
					this._texChar.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + agentImg);
					this._texChar.MakePixelPerfect();
					string agentLine = jsoUtil.jsoStringRead(json, new string[]
					{
						"res_data",
						"agent_line"
					});
					// Strips speed and color codes and the "@d:@", "@b:@" and "@/b:@" markers, so
					// the type effect and the measuring label both get plain text.
					string plainAgentLine = agentLine;
					plainAgentLine = csUIVerticalLabelSpriteFixer.strSubSpeedCode(plainAgentLine);
					plainAgentLine = csUIVerticalLabelSpriteFixer.strSubColorCode(plainAgentLine);
					plainAgentLine = plainAgentLine.Replace("@d:@", string.Empty);
					plainAgentLine = plainAgentLine.Replace("@b:@", string.Empty);
					plainAgentLine = plainAgentLine.Replace("@/b:@", string.Empty);
					this._labelForCheck.text = plainAgentLine;
					this._typeEffect.SetText(plainAgentLine, 0);
					this._typeEffect.charsPerSecond = 30;
					int measuringWidth = 146;
					this._labelForCheck.width = measuringWidth;
					Vector2 printedSize = this._labelForCheck.printedSize;
					// The offset is minus the midpoint of 146 and printed width plus 146, which is
					// -(146 + width) / 2. A printed width of 54 gives -100.
					this._labelNormal._offsetDrawPosX = -Mathf.Lerp((float)measuringWidth + printedSize.x, 0f, 0.5f);
					this._textureFukidashi.alpha = 1f;
					this._objectBtnNext.SetActive(true);
					this._curLimitNum = jsoUtil.jsoIntRead(json, new string[]
					{
						"res_data",
						"limit"
					});
					// The unread count restarts from 0 before the loop counts it again.
					this._curLeftNum = 0;
					this._curNumCnt = jsoUtil.jsoIntRead(json, new string[]
					{
						"res_data",
						"reinvestigation_read_cnt"
					});
					this._nextSceMasterId = jsoUtil.jsoStringRead(json, new string[]
					{
						"res_data",
						"next_sce_master_id"
					});
					this._needNextHp = jsoUtil.jsoIntRead(json, new string[]
					{
						"res_data",
						"next_consume_hp"
					});
					this._listItems.Clear();
					this._limitNum = jsoUtil.jsoIntRead(json, new string[]
					{
						"res_data",
						"suspect_cnt"
					});
					for (int i = 0; i < this._limitNum; i++)
					{
						string charNo = jsoUtil.jsoStringRead(json, new object[]
						{
							"res_data",
							"suspect",
							i,
							"char_no"
						});
						string sceMasterId = jsoUtil.jsoStringRead(json, new object[]
						{
							"res_data",
							"suspect",
							i,
							"sce_master_id"
						});
						string cardImg = jsoUtil.jsoStringRead(json, new object[]
						{
							"res_data",
							"suspect",
							i,
							"card_img"
						});
						string status = jsoUtil.jsoStringRead(json, new object[]
						{
							"res_data",
							"suspect",
							i,
							"status"
						});
						int consumeHp = jsoUtil.jsoIntRead(json, new object[]
						{
							"res_data",
							"suspect",
							i,
							"consume_hp"
						});
						// Only status "Y" counts as read. Any other value leaves the card unread
						// and adds one to _curLeftNum.
						bool isRead = status.Equals("Y");
						ReinvestigationData data = new ReinvestigationData(charNo, sceMasterId, cardImg, isRead, consumeHp);
						this.addItem(data);
						if (!isRead)
						{
							this._curLeftNum++;
						}
					}
					// Resets the scroll after all cards are added, then starts the tutorial check
					// with the fresh counts.
					this._scrollView.ResetPosition();
					base.StartCoroutine(this.CheckReinvestigationZeroTutorial());
				}
				break;
			}
		}
		return true;
	}

	private bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
	{
		// Shows the server's "res_message" in an OK popup. Returns false on an empty body.
		if (string.IsNullOrEmpty(jsonStr))
		{
			return false;
		}
		JSONObject json = new JSONObject(jsonStr);
		string text = jsoUtil.jsoStringRead(json, "res_message");
		csPopup.showPopupOK(string.Empty, string.Empty, text, null, string.Empty);
		return true;
	}
}
