/*
 * Drives the quest map screen. Start hides the item template and calls ReloadPage, which may play
 * the camera intro and either requests the quest list or only replays the character intro. When
 * the list arrives, one running quest takes priority: its countdown page is shown instead of the
 * map items. When that quest finishes, an end request runs and a chain of callbacks follows. It
 * plays the end animation, shows the item popup, and if a series is now complete, plays the series
 * animation and shows its popup. The chain ends by reloading with a new request.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 調査ページ.
/// </summary>
public class csQuestPage : csSceneBase
{
	// アイテムページカメラ.
	[SerializeField]
	private csQuestPageCamera _camera = null;
	// 調査ページキャラクター.
	[SerializeField]
	private csQuestPageCharacter _character = null;
	// 調査アイテムテンプレート.
	[SerializeField]
	private csQuestPageItem _templateQuestItem = null;

	/// <summary>
	/// Played when the server confirms a quest has ended; its OnFinished opens the item-get popup.
	/// </summary>
	[SerializeField]
	private csAnimationController _animQuestEnd = null;

	/// <summary>
	/// Played only when the quest-end response reports a completed series.
	/// </summary>
	[SerializeField]
	private csAnimationController _animSeriesCompleted = null;

	/// <summary>
	/// シリーズリスト.
	/// </summary>
	private List<csQuestSeriesInfo> seriesList = null;

	/// <summary>
	/// 開始.
	/// </summary>
	protected override void Start()
    {
        base.Start();

        _templateQuestItem.gameObject.SetActive(false);
        // The first load both requests the list and plays the camera intro.
        ReloadPage(true, true);
    }
	/// <summary>
	/// ページを開く.
	/// </summary>
	/// <param name="isNeedRequest">リスト取得のサーバーリクエストを行うかどうか.</param>
	/// <param name="isNeedCamerawork">カメラワークを行うかどうか.</param>
	private void ReloadPage(bool isNeedRequest, bool isNeedCamerawork)
    {
        // The camera intro clears the camera's follow target and resets the input position; the
        // camera's OnFinished later restores following.
        if (isNeedCamerawork)
        {
            _camera.PlayOpeningAnimation();
        }

        if (isNeedRequest)
        {
            // With a request, the character intro is deferred to OnGetQuestList, which picks the
            // waiting or questing view first.
            this.SendGetQuestList();
        }
        else
        {
            _character.PlayOpeningAnimation();
        }
    }
	/// <summary>
	/// 調査アイテムを作成する.
	/// </summary>
	/// <param name="questList">クエストリスト.</param>
	private void CreateQuestItems(List<csQuestInfo> questList)
    {
        List<csQuestPageItem> itemList = new List<csQuestPageItem>();
        Transform parent = _templateQuestItem.transform.parent;
        // The template is switched on while cloning so that the copies are created active, then
        // switched off again so the template itself stays hidden.
        _templateQuestItem.gameObject.SetActive(true);
        foreach (var questInfo in questList)
        {
            var item = Instantiate(_templateQuestItem) as csQuestPageItem;
            item.name = "QuestPageItem " + questInfo.questId;
            item.transform.SetParent(parent, false);

            item.SetQuestInfo(questInfo);
            item.OnAction = OnSelectedQuestItem;

            itemList.Add(item);
        }
        _templateQuestItem.gameObject.SetActive(false);

        // The camera uses these items' positions as the drag bounds, so the bounds change each
        // time the list is rebuilt.
        _camera.SetPageItems(itemList);
    }
	/// <summary>
	/// 閉じるボタンタップ時の処理.
	/// </summary>
	public void OnClose()
    {
        // 「ストーリーマップ」に遷移
        csMoveSceneAnimation.FadeOutAlpha(
            (csMoveSceneAnimation anim) =>
            {
                // The swap data is built from the QUEST state and passed to the story map through
                // MoveSceneNoStack, which runs only after the fade-out completes.
                csSceneSwapData swapData = new csSceneSwapData(csGameManager.SceneState.QUEST);
                GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swapData);
            });
    }
    /// <summary>
    /// 「調査アイテム一覧」ボタンタップ時の処理.
    /// </summary>
    public void OnCollection()
    {
        _camera.PauseFollowInput();
        // 調査アイテム一覧
        var instance = csQuestCollection.createInstanceFromPrefab(this.seriesList);
        instance.OnClose = () =>
        {
            // SetFollowInput re-targets the camera to its input object at speed 25 and re-enables
            // drag and zoom.
            _camera.SetFollowInput();
        };
    }
	/// <summary>
	/// 調査の選択時、詳細.
	/// </summary>
	public void OnSelectedQuestItem(csQuestPageItem item)
    {
        _camera.StopAnimation();
        // The camera glides toward the tapped item at speed 2 after its animation is stopped.
        _camera.followTarget = item.gameObject.transform;
        _camera.followSpeed  = 2f;

        var instance = csQuestDetail.createInstanceFromPrefab(item.questInfo);
        instance.OnClose += () =>
        {
            // Closing the detail only replays the intro without a new request; starting a quest
            // (OnQuest) reloads the list so the running quest is picked up.
            this.ReloadPage(false, true);
            csMoveSceneAnimation.FadeInAlpha(null);
        };
        instance.OnQuest += () =>
        {
            this.ReloadPage(true, true);
            csMoveSceneAnimation.FadeInAlpha(null);
        };
    }
    /// <summary>
    /// 調査一覧リストを取得するサーバーリクエストを行う.
    /// </summary>
    private void SendGetQuestList()
    {
        Transform parent = _templateQuestItem.transform.parent;
        // All quest items except the template are destroyed before the request, so the map is
        // empty until the response rebuilds it.
        var items = parent.GetComponentsInChildren<csQuestPageItem>();
        foreach (var item in items)
        {
            if (item == _templateQuestItem)
            {
                continue;
            }
            Destroy(item.gameObject);
        }

        var req = csNetRequest<csNetQuestGetListRequest, csNetQuestGetListRequest>.GetRequest(this.gameObject);
        req.OnResult = this.OnGetQuestList;
        req.Send();
    }
	/// <summary>
	/// 調査一覧リストが返ってきた時の処理.
	/// </summary>
	/// <param name="req">調査一覧リストの情報.</param>
	private void OnGetQuestList(csNetQuestGetListRequest req)
    {
        // 「調査アイテム一覧」ボタンタップ時、使用する
        this.seriesList = req.seriesList;

        // Only the first quest with Run status is used.
        var questingInfo = req.questList.Find((x) =>
        {
            return (x.status == csQuestInfo.StatusType.Run);
        });
        if (questingInfo != null)
        {
            // 実行中のクエストがあった場合、表示して処理を抜ける
            var questingPage = csQuestQuestingPage.createInstanceFromPrefab(questingInfo);
            questingPage.ShowQuestingPage();
            // The countdown page fires OnFinished from its Update once the finish time passes, or
            // after a successful shorten request; either way the quest-end request follows.
            questingPage.OnFinished += () =>
            {
                this.SendQuestEnd(questingInfo);
            };
            // If the quest is already past its finish time, the character intro is skipped because
            // the end chain will reload the page.
            if (!questingPage.IsFinished())
            {
                _character.SetQuestingView();
                _character.PlayOpeningAnimation();
            }
        }
        else
        {
            // Quest items are built only when no quest is running.
            this.CreateQuestItems(req.questList);

            _character.SetWaitingView();
            _character.PlayOpeningAnimation();
        }
    }

    /// <summary>
    /// Tells the server the quest is done; OnQuestEnd receives the gained item and any completed
    /// series.
    /// </summary>
    private void SendQuestEnd(csQuestInfo questInfo)
    {
        // サーバーリクエスト
        var req = csNetRequest<csNetQuestEndRequest, csNetQuestEndRequest>.GetRequest(this.gameObject);
        req.AddParam("quest_id", questInfo.questId);
        req.OnResult = this.OnQuestEnd;
        req.Send();
    }

    private void OnQuestEnd(csNetQuestEndRequest req)
    {
        _animQuestEnd.OnFinished = () =>
        {
            var itemPopup = csQuestItemGetPopup.Show(req.getItemInfo, req.isNewItem);
            itemPopup.OnClose = () =>
            {
                if (req.completeSeriesInfo != null)
                {
                    _animSeriesCompleted.OnFinished = () =>
                    {
                        // Looks up the full series entry by id in the list kept from the last
                        // quest-list response.
                        var SeriesInfo = seriesList.Find((x) =>
                        {
                            return x.seriesId.Equals( req.completeSeriesInfo.seriesId);
                        });
                        var popup = csQuestSeriesCompletePopup.Show(SeriesInfo);
                        popup.OnClose = () =>
                        {
                            // Reload requests the list again but skips the camera intro; both
                            // branches end in this same reload.
                            this.ReloadPage(true, false);
                        };
                    };
                    _animSeriesCompleted.Play(false, string.Empty);
                }
                else
                {
                    this.ReloadPage(true, false);
                }
            };
        };
        // The whole chain starts here: every later step runs from the OnFinished or OnClose of the
        // step before it.
        _animQuestEnd.Play(false, string.Empty);
    }
}
