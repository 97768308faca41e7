using System;
using UnityEngine;
using csCommon;
using DG.Tweening;

public class GameHandler {
	public delegate void Proc();

	protected static csGameManager GM {get{return C.GM();}}
	protected static csNetManager NetMgr {get{return GM.NetMgr;}}
	protected static GameObject UIROOT {get{return C.MAINROOT();}}

	// 년령제한체크. 년령 정보가 설정되어 있지 않은 경우 입력창을 보여줌.
	public static bool checkSetAge() {
		bool notSetAge = string.IsNullOrEmpty( GM.GameInfo.UserInfo.Age );

		if ( notSetAge ) {
			csAgeVerificationPopup.createFromFrefab();
		}

		return !notSetAge;
	}

	// 년령제한 체크. 년령체크 입력창 표시 여부.
	public static bool checkAgeAndLimit(int itemPrice) {
		// Both checks must pass; a missing age opens the age popup and returns false before the
		// price is checked.
		bool rv = checkSetAge();
		
		
		// A negative limit means no spending cap; otherwise a price above the limit is refused.
		if ( rv && C.GM().GameInfo.UserInfo.PayPossibleLimit >= 0 && C.GM().GameInfo.UserInfo.PayPossibleLimit < itemPrice ) {
			
			csPopup.showPopup( ePOPUP_TYPE.OK, csGameManager.GetString("ER000006"), csGameManager.GetString("ER000005") );
			rv = false;
		}

		return rv;
	}
	
	public static void exceptionQuitFromFileIO( Exception e ) 
	{
		// Only a message containing "Disk full" gets its own text; any other or null exception
		// uses the generic error.
		if ( e != null && e.Message.IndexOf( "Disk full" ) >= 0 ) {
			csPopup.showPopupOK( string.Empty, string.Empty, csGameManager.GetLocalString("ER000017"), (string a)=>{
				Application.Quit();
			});
		} else {
			csPopup.showPopupOK( string.Empty, string.Empty, csGameManager.GetLocalString("ER000018"), (string a)=>{
				Application.Quit();
			});
		}
	}

	public static void exceptionFromFileIO( Exception e ) 
	{
		// Unlike exceptionQuitFromFileIO, a full disk only shows a notice and keeps the game
		// running; other errors still quit.
		if ( e != null && e.Message.IndexOf( "Disk full" ) >= 0 ) {
			csPopup.showPopupOK( string.Empty, string.Empty, csGameManager.GetLocalString("ER000019"), (string a)=>{
			});
		} else {
			csPopup.showPopupOK( string.Empty, string.Empty, csGameManager.GetLocalString("ER000018"), (string a)=>{
				Application.Quit();
			});
		}
	}
}

public class GameHandlerThief : GameHandler {
	
	public static void moveSideStory( csGameManager.SceneState prevStatus, string stageId, int needCoin, bool isFromHome ) {
		csLoadStorySwapData data = new csLoadStorySwapData( prevStatus, 8, 17, stageId );
		// The ticket flag is set only when a coin cost is given, for example 0 means a free scene.
		data.setUseTicketFlag(needCoin > 0, needCoin);
		data.setThiefFromSceneData (isFromHome);
		
		GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data );
	}
	
	public static void moveMainStory( csGameManager.SceneState prevStatus, string stageId, int needCoin ) {
		csLoadStorySwapData data = new csLoadStorySwapData( prevStatus, 1, 17, stageId );
		data.setUseTicketFlag(needCoin > 0, needCoin);
		
		GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data );
	}

	/// 코인으로 팬텀을 이용할 수 있을 경우, 자동 사용 설정이면 그냥 진행. 설정 상태가 아니여도 해당 팝업으로 사용 가능 여부 표시.
	/// 코인이 부족할 경우 코인 충전 팝업 표시.
	public static void useCoinForStory( int needCoin, string nextStageId, Proc moveNext, Proc useCoinAndMoveNext, Proc moveBack, Proc moveBackNeedRefresh, bool isSeasonPack = false ) {
		// Order matters: free scenes first, then enough coins, then the purchase prompts.
		int curCoin = C.GM().GameInfo.StatusInfo.Coin;

		if ( needCoin <= 0 ) {
			if ( moveNext == null ) {
				Debug.Log("oooo SET DELEAGETE");
			} else {
				moveNext();
			}
		
		// 코인이 필요한 상황
		}
		
		// 필요한 만큼 코인이 있을 경우 사용 여부에 따라 사용.
		else if ( needCoin <= curCoin ) {
		
			// 설정에서 사용으로 되어 있는 경우 팝업 표시 없이 바로 사용.
			if ( C.GM().GameInfo.AutoUseTicket ) {
				if ( useCoinAndMoveNext == null ) {
					Debug.Log("OOOOOO SET DELEGATE");
				} else {
					useCoinAndMoveNext();
				}
			} else {
				// The popup shows needCoin divided by 100 with integer division, so 250 shows as
				// 2.
				string strMsg = csGameManager.GetString("ST000048").Replace( "@d", (needCoin/100).ToString() );

				csPopup.showPopupYESNO( string.Empty, string.Empty, strMsg,
					(string key)=>{
						if ( useCoinAndMoveNext == null ) {
							Debug.Log("OOOOOO SET DELEGATE");
						} else {
							useCoinAndMoveNext();
						}
					},
					(string key)=>{
						// Both the No and the close callback go back; moveBack is called without a
						// null check here.
						moveBack();
					},
					(string key)=>{
						moveBack();
					}
				);
			}
			
		} else {
			// The newbie package is offered only while its bought count is under MaxPurchase;
			// otherwise the plain no-coin popup appears.
			string bundleId = C.GM().StrMgr.KeyItems.getString("newbie_package_coin_id");
			int cnt = C.GM().GameInfo.ItemInfo.getPackageItemCount( bundleId );
			csCoinInfo newbieCoinInfo = C.GM().StrMgr.Coin.getNewbieSetInfoWithCoinId( bundleId );
			
			if ( newbieCoinInfo != null && cnt < newbieCoinInfo.MaxPurchase ) {
				csNoCoinWithNewbieSet.show( needCoin, isSeasonPack, 
					() => {
						// After a purchase the whole check runs again with fresh coin counts, so
						// the player may see another prompt.
						useCoinForStory( needCoin, nextStageId, moveNext, useCoinAndMoveNext, moveBack, moveBackNeedRefresh, isSeasonPack );
					}, 
					(bool isNeedRefresh) => {
						if ( isNeedRefresh ) {
							moveBackNeedRefresh();
						} else {
							moveBack();
						}
					}
				);

			} else {
				csNoCoinWithAddFreePopup.show( needCoin, isSeasonPack,
					() => {
						useCoinForStory( needCoin, nextStageId, moveNext, useCoinAndMoveNext, moveBack, moveBackNeedRefresh, isSeasonPack );
					}, 
					(bool isNeedRefresh)=>{
						if ( isNeedRefresh ) {
							moveBackNeedRefresh();
						} else {
							moveBack();
						}
					});
			}
		}
	}

	// HP 사용 체크. HP가 부족할 경우 구입 팝업 표시.
	public static void useTicket(int needsHp, Proc moveNext, Proc moveBack) {
		// Having exactly needsHp is enough to move on.
		int hp = C.GM().GameInfo.StatusInfo.HP;
		
		if ( needsHp <= hp ) {

			if ( moveNext != null ) {
				moveNext();
			} else {
				MyDebug.Log("useTicket - SET MOVENEXT EVENT FUNCTION");
			}

			return;
		}

		// After a purchase this recurses, so the popup repeats until HP is enough or the player
		// backs out.
		csNoHpBuyItemPopup.Show(
			()=>{
				// 구입 이후 다시 HP 여부 확인.
				useTicket( needsHp, moveNext, moveBack );
			}, 
			()=>{
				if ( moveBack != null ) {
					moveBack();
				} else {
					MyDebug.Log("useTicket - SET MOVEBACK EVENT FUNCTION");
				}
			}
		);
	}

	/// 팬텀 사용 체크
	/// needsHp - 필요한 HP
	/// hp - 현재 가지고 있는 팬텀 수
	/// isAutoUseHP - 팬텀 사용 상태를 자동 모드로 설정했는지
	/// curCoin - 보유하고 있는 코인 수
	/// moveNext - 팬텀 체크 통과할 경우 이동할 다음 씬
	/// useTicketAndMoveNext - 팬텀 사용창에서 팬텀 사용하고 이동할 다음 씬
	/// buyTicket - 팬텀과 코인이 없을 경우 표시되는 구입 팝업에서 확인/취소 시 이동
	/// moveBack - 팝업에서 취소하거나 뒤로가기를 할 경우 이동할 씬
	public static void useTicket(int needsHp, int curHp, bool isAutoUseHP, int curCoin, Proc moveNext, Proc useTicketAndMoveNext, Proc buyTicket, Proc moveBack) {
		// 필요 팬텀 없음.
		if ( needsHp <= 0 ) {

    		if ( moveNext != null ) {
    			moveNext();
    		} else {
				Debug.LogError("SET Proc moveNext!!!");
			}
		}
		
		// 팬텀을 구입할 필요가 없다.
		else if ( curHp >= needsHp ) {

    		if ( isAutoUseHP ) {
				if ( useTicketAndMoveNext != null ) {
					useTicketAndMoveNext();
				} else {
					Debug.LogError("SET Proc useTicketAndMoveNext!!!");
				}
    		} else {
    			csPopup.showPopupYESNO("key", csGameManager.GetString("CM000005"), csGameManager.GetString("ST000006"),
    					(string key)=>{
							if ( useTicketAndMoveNext != null ) {
								useTicketAndMoveNext();
							} else {
								Debug.LogError("SET Proc useTicketAndMoveNext!!!");
							}
    					},
    					(string KeyCode) => {
        					if ( moveBack != null ) {
        						moveBack();

        					} else {
        						GM.MoveSceneHome();
        					}
						}
	    		);
			}
			
		// 얼마나 부족한지 메시지
		// 보유 팬텀이 체크 항목으로 충족하지 않을 경우 부족을 알림, 이후 경우에 따라 그냥 씬을 진행시키는 형태로.
		} else if ( curCoin > 0 ) {
			// Too little HP but some coins: the player is asked whether to use coins, with auto use
			// on or off (auto use only skips the ticket prompt above).
				csPopup.showPopupYESNO("key", csGameManager.GetString("IT000001"), csGameManager.GetString("IT000002"),
						(string key)=>{
							if ( useTicketAndMoveNext != null ) {
								useTicketAndMoveNext();
							} else {
								Debug.LogError("SET Proc useTicketAndMoveNext!!!");
							}
						},
						(string KeyCode) => {
							if ( moveBack != null ) {
								moveBack();
								
							} else {
								GM.MoveSceneHome();
							}
    					}
	    		);
		}
		
		// 보유하고 있는 팬텀이 부족함.
		else {
			// The first two callbacks both buy and the third backs out; with no buyTicket the shop
			// opens returning to READY_STORY.
			csPopup.showPopupYESNO("key", string.Empty, csGameManager.GetString("ST000007"), 
				(string key)=>{
					if ( buyTicket != null ) {
						buyTicket();
					} else {
						GM.MoveScene(csGameManager.SceneState.SHOP, new csSceneSwapData(csGameManager.SceneState.READY_STORY, 0, 0));
					}
				},
				(string KeyCode) => {
					if ( buyTicket != null ) {
						buyTicket();
					} else {
						GM.MoveScene(csGameManager.SceneState.SHOP, new csSceneSwapData(csGameManager.SceneState.READY_STORY, 0, 0));
					}
				},
				(string KeyCode) => {
					if ( moveBack != null ) {
						moveBack();
						
					} else {
						GM.MoveSceneHome();
					}
				},
				csGameManager.GetString("IT000010"), csGameManager.GetString("CM000001"));
		}
	}

	/// 팬텀 사용 체크.
	/// needsHp - 필요한 HP
	/// hp - 현재 가지고 있는 패텀 수
	/// isAutoUseHP - 팬텀을 사용하기 위한 동의 여부 확인 없이 바로 사용 항목 진행
	/// curCoin - 보유하고 있는 코인 수
	/// moveNext - 팬텀 체크 통과했을 경우 이동할 씬
	/// useTicketAndMoveNext - 팬텀 사용창에서 팬텀 사용 이후 이동할 씬
	/// moveBack - 팬텀 사용창에서 취소할 경우 이동할 씬
	public static bool useTicket( int needsHp, int curHp, bool isAutoUseHP, int curCoin, bool isHead, Proc moveNext, Proc useTicketAndMoveNext, Proc moveBack) {
		// True when no purchase is needed, either because the cost is zero or HP covers it; it is
		// false when HP is short and nothing is shown.
		bool notHaveTicket = false;

		// 팬텀이 필요하지 않을 경우 이동.
		if ( needsHp <= 0 ) {
			notHaveTicket = true;

    		if ( moveNext != null ) {
    			moveNext();
    		} else {
				Debug.LogError("SET Proc moveNext!!!");
			}
			
		// 팬텀을 구입할 필요가 없다.
		} else if ( curHp >= needsHp ) {
			notHaveTicket = true;

    		if ( isAutoUseHP ) {
				if ( useTicketAndMoveNext != null ) {
					useTicketAndMoveNext();
				} else {
					Debug.LogError("SET Proc useTicketAndMoveNext!!!");
				}
    		} else {
				// The confirm text has @d replaced by the HP cost, for example "3".
				string strConfirm = csGameManager.GetString("CM000060").Replace( "@d", needsHp.ToString() );

    			csPopup.showPopupYESNO("key", csGameManager.GetString("CM000005"), strConfirm,
    					(string key)=>{
							if ( useTicketAndMoveNext != null ) {
								useTicketAndMoveNext();
							} else {
								Debug.LogError("SET Proc useTicketAndMoveNext!!!");
							}
    					},
    					(string KeyCode) => {
        					if ( moveBack != null ) {
        						moveBack();

        					} else {
        						GM.MoveSceneHome();
        					}
						}
	    		);
			}
		}

		return notHaveTicket;
	}

	// 프리 패텀  충전하기 팝업.
	public static void chargeFree(csSharePopup.ShareActionComplete evComplete, csSharePopup.ShareActionCancel evCancel) {
		bool fromGift = true;
		// Opens the share popup as a gift for growth rewards; callers' handlers are added to its
		// events.
		csSharePopup popup = csSharePopup.showPopup( string.Empty, e_SHARE_POINT_TYPE.GROWTH_REWARD, fromGift );

		popup.evShareActionComplete += evComplete;
		popup.evShareActionCancel += evCancel;
	}

	// 미션 팝업 표시.
    public static void showMissionPopup( JSONObject jso, Proc moveMission ) {
		int missionCnt = jsoUtil.jsoIntRead( jso, "res_data", "mission_cnt" );
		// Up to 3 missions use MS000002; more use MS000003, which also has a @d count of the rest.
		string resultMessage = missionCnt <= 3 ? csGameManager.GetString("MS000002") : csGameManager.GetString("MS000003");
		string missionTitles = string.Empty;

		for ( int i=0 ; i<missionCnt ; ++i ) {
			string missionId = jsoUtil.jsoStringRead(jso, "res_data", "mission", i, "id");
			string missionTitle = jsoUtil.jsoStringRead(jso, "res_data", "mission", i, "title");

			if ( i == 0 ) {
				missionTitles += missionTitle;
			} else {
				missionTitles = missionTitles + "\n" + missionTitle;
			}

    		// Only the first three titles are listed, for example 5 missions list 3 and report 2
    		// more.
    		if ( i >= 2 ) break;
		}

		if ( missionCnt > 0 ) {
			resultMessage = resultMessage.Replace( "@s", missionTitles );

			if ( missionCnt > 3 ) {
				resultMessage = resultMessage.Replace( "@d", (missionCnt-3).ToString() );
			}

			GameObject popupGO = csPopup.showPopupL(ePOPUP_TYPE.YESNO, csGameManager.GetString("MS000001"), resultMessage );

			if ( popupGO != null ) {
				csPopup popup = popupGO.GetComponent<csPopup>();

				if ( popup != null ) {
					// Only Yes is hooked; closing the popup any other way does not move to
					// missions.
					popup.evActionYes += (string key)=>{
						if ( moveMission != null ) {
							moveMission();
						}
					};
				}
			}
		}

		// 미션이 없을 경우 SNS/리뷰 요청 팝업 표시.
		if ( missionCnt == 0 ) {
    		string popupId = jsoUtil.jsoStringRead( jso, "res_data", "pop_id" );
    		string popupKind = jsoUtil.jsoStringRead( jso, "res_data", "pop_kind" );

    		if ( !string.IsNullOrEmpty(popupId) && !string.IsNullOrEmpty(popupKind) ) {
				// reviewPopup is true when pop_kind is "SNS"; both id and kind must be present for
				// the popup to show.
				bool reviewPopup = popupKind.Equals("SNS");
				csShowSNSorReview.showActionPopup( popupId, reviewPopup );
    		}
		}
	}
}
