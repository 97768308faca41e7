/*
 * Shows the Another Story list popup: it requests the list from the server, rebuilds it in a
 * scroll grid, previews the selected entry and lets the player spend coins on it or open it. The
 * server reply in receiveData fills fileDataList and calls Initialize, which clears the selection,
 * filters and orders the data with Sort, builds cells, selects the first cell and fades the panel
 * in. csSumatoriAnotherStorySortPopup edits three indexes for file number, genre and coin
 * condition and hands them back through a callback. The main popup then re-runs the same clear,
 * sort and select steps. csSumatoriAnotherStoryPullDownItem is the row used in the sort popup's
 * pull-down lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the loaded story data and the current filter indexes, and keeps the grid cells and the
/// preview pane in step with them.
/// </summary>
public class csSumatoriAnotherStoryPopup : csPopupComponentBase
{
    private const string EXCHANGE_AS = "infoas_btn_exchange";
    private const string READ_AS = "infoas_btn_read";

    /// <summary>
    /// First entry of both the file-number and genre option lists, so index 0 in either list means
    /// no filter.
    /// </summary>
    private const string ALL = "すべて";

    public System.Action OnComplete;

    [Header("Prefabs")]
    [SerializeField]
    private csSumatoriAnotherStoryItem anotherStoryItemPrefab;

    [Header("Button")]
    [SerializeField]
    private UIButton playButton;
    [SerializeField]
    private UISprite playButtonSprite;
    [SerializeField]
    private UIButton opinionButton;

    [Header("Scroll View")]
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UIScrollView scrollView;

    [Header("Preview")]
    [SerializeField]
    private UITexture previewTexture;
    [SerializeField]
    private UILabel storyLabel;
    [SerializeField]
    private UILabel priceLabel;

    [Header("Notice")]
    [SerializeField]
    private GameObject _objNoticeNew;               //!< 未読お知らせ表示
    [SerializeField]
    private UILabel _labelUnreadNoticeCnt;          //!< 未読お知らせ表示


    /// <summary>
    /// Indexes into the arrays from GetFileNumbers, GetGenres and the sort popup's condition
    /// buttons. All start at 0, meaning show everything.
    /// </summary>
    private int currentFileNo;
    private int currentGenre;
    private int currentCondition;

    /// <summary>
    /// First unlocked cell built by the last AddDataToScrollView; stays null when no unlocked entry
    /// passes the filters.
    /// </summary>
    private csSumatoriAnotherStoryItem firstCell;
    private SumatoriFileData currentFileData;
    /// <summary>
    /// Null until the first InfoRoomAnotherStory reply arrives, so the sort and filter helpers rely
    /// on that reply having been handled.
    /// </summary>
    private List<SumatoriFileData> fileDataList;


    /// <summary>
    /// Registers the back-button handler and the notice-count listener that OnDestroy removes, and
    /// starts the list request.
    /// </summary>
    protected override void Awake()
    {
        // 戻るボタンで閉じるメソッドを登録
        SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(this.OnPressedCancelButton);

        
        // The list panel is drawn one depth above this popup's panel. The popup stays fully
        // transparent until Initialize sets alpha back to 1 after data arrives.
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            grid.transform.parent.GetComponent<UIPanel>().depth = panel.depth + 1;
            panel.alpha = 0;
        }
        
        // The reply is handled asynchronously in receiveData; nothing is listed until then.
        RequestAnotherStoryList();

        // ステータスの変更を監視
        C.GM().GameInfo.StatusInfo.evChangeUnreadNoticeCount += this.refreshNoticeCount;

        // 未読お知らせ数取得
        this.refreshNoticeCount(C.GM().GameInfo.StatusInfo.UnreadNoticeCount);
    }

    /// <summary>
    /// Undoes both registrations from Awake so neither the back-button event nor the status event
    /// calls into a destroyed popup.
    /// </summary>
    private void OnDestroy()
    {
        // 戻るボタンで閉じるメソッドを削除
        if (SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
        {
            // The singleton is null-checked because it may already be gone when this object is
            // destroyed during teardown.
            SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(this.OnPressedCancelButton);
        }
        
        C.GM().GameInfo.StatusInfo.evChangeUnreadNoticeCount -= this.refreshNoticeCount;
    }

    /// <summary>
    /// Also bound to the Android back button in Awake.
    /// </summary>
    public void OnPressedCancelButton()
    {
        // The popup is closed with OnBack inside the fade-out callback, and the screen then fades
        // back in before the animation object is removed.
        csMoveSceneAnimation.FadeOutAlpha((anim) =>
        {
            if (te != null) te();
            OnBack();

            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
            {
                anim.Remove();
            }
        });
    }

    /// <summary>
    /// Fades out and opens the story map menu popup over this one; unlike the cancel path, it does
    /// not fade back in here.
    /// </summary>
    public void OnPressedMenuOpenButton()
    {
        csMoveSceneAnimation.FadeOutAlpha((anim) =>
        {
            csSumatoriStoryMapMenuPopup.Show(null);

            if (anim != null)
            {
                anim.Remove();
            }
        });
    }

    /// <summary>
    /// Opens the sort popup with the current option lists and indexes. On confirm, the returned
    /// indexes replace the current ones and the list is rebuilt.
    /// </summary>
    public void OnPressedSortButton()
    {
        csSumatoriAnotherStorySortPopup.Show(GetSortData(), (asConcernedFileNo, asGenre, asCondition) =>
        {
            // 並び替え成功
            currentFileNo = asConcernedFileNo;
            currentGenre = asGenre;
            currentCondition = asCondition;

            // Clearing first makes the preview empty if the new filter leaves no cells, because
            // evTouchedItem with a null cell keeps the null currentFileData.
            ClearSelect();
            Sort();
            evTouchedItem(firstCell);
        });
    }

    /// <summary>
    /// Does nothing without a selection. Entries that still cost coins go to purchase, except the
    /// AsSeries group, which only shows a notice; free entries start the story.
    /// </summary>
    public void OnPressedPlayButton()
    {
        if (currentFileData == null)
        {
            return;
        }

        if (currentFileData.NeedCoin > 0)
        {
            if (currentFileData.PageGroup == SumatoriPageGroupKind.AsSeries)
            {
                // ストーリー限定不思議発見は情報屋では出さない
                csPopup.showPopup(ePOPUP_TYPE.OK, "ちょっとまって！",
                    "このストーリーは、探索したら見れるよ");
            }
            else
            {
                // The first callback marks the entry as free locally by setting strNeedCoin to
                // "0". UpdatePreview then hides the price and switches the button to the read
                // sprite. The second callback does nothing.
                csSumatoriAskWhetherUsePointPopup.Show(
                    currentFileData,
                    () =>
                    {
                        currentFileData.strNeedCoin = "0";
                        UpdatePreview(currentFileData);
                    },
                    () =>
                    {
                    });
            }
        }
        else
        {
            // The three flags are mutually exclusive, since each compares the single NextType
            // value with a different kind; the story is started as StoryType.SIDESTORY.
            GameHandlerSumatori.moveToAsStory(currentFileData.SceStageId,
                (currentFileData.NextType == SumatoriNextType.liar),
                (currentFileData.NextType == SumatoriNextType.mindliar),
                (currentFileData.NextType == SumatoriNextType.quiz),
                StoryType.SIDESTORY,
                null
            );
        }
    }

    /// <summary>
    /// Opens the comments popup for the selected stage, passing whether its Status is exactly "Z".
    /// </summary>
    public void OnPressedOpinionButton()
    {
        if (currentFileData == null)
        {
            return;
        }

        // みんなの声
        csSumatoriOpinionOfEveryonePopup.Show(currentFileData.SceStageId, currentFileData.Status.Equals("Z"), null, null);
    }

    /// <summary>
    /// Shows the badge only when the count is positive and clamps the text to one digit; for
    /// example, 12 unread is shown as "9".
    /// </summary>
    private void refreshNoticeCount(int unreadNoticeCnt)
    {
        if (unreadNoticeCnt > 0)
        {
            // 未読ありの場合
            if (_objNoticeNew != null)
            {
                _objNoticeNew.SetActive(true);

                if (unreadNoticeCnt > 9)
                {
                    unreadNoticeCnt = 9;
                }
                _labelUnreadNoticeCnt.text = unreadNoticeCnt.ToString();
            }
        }
        else
        {
            // 未読なしの場合
            if (_objNoticeNew != null)
            {
                _objNoticeNew.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Deselects every cell in the grid and then selects the given one. With a null cell,
    /// currentFileData keeps its previous value before the preview is refreshed.
    /// </summary>
    public void evTouchedItem(csSumatoriAnotherStoryItem cell)
    {
        foreach (var item in grid.GetChildList())
        {
            item.GetComponent<csSumatoriAnotherStoryItem>().SetSelect(false);
        }

        if(cell != null)
        {
            currentFileData = cell.Data;
            cell.SetSelect(true);
        }

        UpdatePreview(currentFileData);
    }

    /// <summary>
    /// Network callback for RequestAnotherStoryList. It returns false only for an empty or null
    /// body, and true both when the result check fails and when data was handled.
    /// </summary>
    bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }
        JSONObject jso = new JSONObject(jsonStr);

        // A reply that fails jsoResultCheck is not parsed and leaves fileDataList and the screen
        // untouched.
        if (jsoUtil.jsoResultCheck (jso) == false)
        {
            return true;
        }

        switch (type)
        {
        case csNetManager.Url_Type.InfoRoomAnotherStory:
        {
            Dictionary<string, object> dic = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;

            Dictionary<string, object> dicd = dic["res_data"] as Dictionary<string, object>;

            // 情報課テーブル
            List<object> tableList = dicd["infocerter_list"] as List<object>;

            // Each reply replaces the whole list, so every earlier entry is dropped. Each entry of
            // res_data.infocerter_list becomes one SumatoriFileData whose fields are copied as
            // strings by key.
            fileDataList = new List<SumatoriFileData>();
            for (int i = 0; i < tableList.Count; i++)
            {

                Dictionary<string, object> Item = tableList[i] as Dictionary<string, object>;

                SumatoriFileData data = new SumatoriFileData();

                // ステージID
                data.SceStageId = Item["sce_stage_id"] as string;
                // タイトル
                data.StageTitle = Item["stage_title"] as string;
                // サブタイトル
                data.StageSubTitle = Item["stage_sub_title"] as string;
                // ジャンル
                data.Genre = Item["stage_title_label"] as string;
                // 本文
                data.StrContents = Item["contents"] as string;
                // ファイルNo
                data.fileNo = Item["file_no"] as string;
                // サムネイル
                data.Thumbnail = Item["thumbnail"] as string;
                // ステータス
                data.Status = Item["status"] as string;
                // 値段
                data.Price = Item["price"] as string;
                // コインID
                data.CoinId = Item["coin_id"] as string;
                // 次に行く先
                data.strNextType = Item["next_type"] as string;
                // コインの値段
                data.strNeedCoin = Item["consumed_as_point"] as string;
                // New
                data.StrIsNew = Item["is_new"] as string;
                // ロック
                data.StrIsLock = Item["is_lock"] as string;
                // ページグループ
                data.StrPageGroup = Item["as_type"] as string;

                fileDataList.Add(data);
            }

            // Runs only after the list is rebuilt, so Sort and the cells always see the fresh
            // data.
            Initialize();

            break;
        }
        default:
            break;
        }
        return true;
    }


    /// <summary>
    /// Instantiates the popup prefab under the main root. Awake on the new object starts the data
    /// request, so callers need no further setup.
    /// </summary>
    public static csSumatoriAnotherStoryPopup Show()
    {
        csSumatoriAnotherStoryPopup obj = csAssistFunc.LoadTargetProjectPrefab<csSumatoriAnotherStoryPopup>(C.MAINROOT(), "InfoRoom", "SumatoriAnotherStoryListPopup");
        return obj;
    }

    /// <summary>
    /// Runs once per successful list reply: it resets the selection, rebuilds the filtered grid and
    /// selects the first cell, then fades the hidden panel in.
    /// </summary>
    void Initialize()
    {
        ClearSelect();
        Sort();
        evTouchedItem(firstCell);

        csMoveSceneAnimation.FadeInAlpha((anim) =>
        {
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.alpha = 1;
            }

            if (anim != null)
            {
                anim.Remove();
            }
        });
    }

    /// <summary>
    /// Null data hides the price, comments and play controls and empties the texts. Otherwise it
    /// shows them, loads the thumbnail and picks the button sprite from strNeedCoin.
    /// </summary>
    private void UpdatePreview(SumatoriFileData data)
    {
        // Runs on every selection change, before the new thumbnail is loaded.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (data == null)
        {
            previewTexture.mainTexture = null;
            storyLabel.text = string.Empty;
            priceLabel.text = string.Empty;
            priceLabel.transform.parent.gameObject.SetActive(false);
            opinionButton.gameObject.SetActive(false);
            playButton.gameObject.SetActive(false);
            return;
        }

        priceLabel.transform.parent.gameObject.SetActive(true);
        opinionButton.gameObject.SetActive(true);
        playButton.gameObject.SetActive(true);

        // Thumbnails are read from local storage under THUMB/; for example, Thumbnail "a01.png"
        // gives path "THUMB/a01.png".
        string path = "THUMB/" + data.Thumbnail;
        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);

        previewTexture.mainTexture = tex;
        storyLabel.text = data.Contents;
        // The SH000025 template has its "@s" placeholder replaced by the coin count; for example,
        // strNeedCoin "30" puts "30" where "@s" was.
        priceLabel.text = csGameManager.GetString("SH000025").Replace("@s", data.strNeedCoin);

        string spriteName = EXCHANGE_AS;
        playButtonSprite.spriteName = spriteName;
        playButton.normalSprite = spriteName;

        // Only the exact string "0" counts as free. In that case, the price row is hidden and the
        // exchange sprite set above is replaced by the read sprite.
        if (data.strNeedCoin.Equals("0"))
        {
            priceLabel.text = string.Empty;
            priceLabel.transform.parent.gameObject.SetActive(false);

            spriteName = READ_AS;
            playButtonSprite.spriteName = spriteName;
            playButton.normalSprite = spriteName;
        }
    }

    /// <summary>
    /// Rebuilds the grid from the sequence Sort produced, skipping locked entries, and records the
    /// first created cell for the initial selection.
    /// </summary>
    private void AddDataToScrollView(IEnumerable<SumatoriFileData> fileDataList)
    {
        ClearScrollView();
        firstCell = null;

        for (int i = 0; i < fileDataList.Count(); i++)
        {
            SumatoriFileData data = fileDataList.ElementAt(i);

            // Locked entries are never shown, matching GetFileNumbers and GetGenres, which also
            // leave them out of the option lists.
            if (data.IsLock)
            {
                continue;
            }

            csSumatoriAnotherStoryItem cell = Instantiate(anotherStoryItemPrefab) as csSumatoriAnotherStoryItem;
            cell.setData(data);
            cell.evTouchedItem += evTouchedItem;

            cell.lineSprite.gameObject.SetActive(i < fileDataList.Count() - 1);

            grid.AddChild(cell.transform);
            cell.transform.localScale = Vector3.one;

            // firstCell is the first unlocked entry in the file-number order set by Sort.
            if (firstCell == null)
            {
                firstCell = cell;
            }
        }

        // Reposition lays out the new cells, and ResetPosition scrolls back to the top.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Each cell is detached before Destroy because Unity destroys objects only at the end of the
    /// frame. Without the detach, the old cells would still be laid out by the Reposition that
    /// follows.
    /// </summary>
    private void ClearScrollView()
    {
        foreach (var child in grid.GetChildList())
        {
            child.parent = null;
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Clears the selection and hides the preview controls; Initialize and the sort callback both
    /// call this before Sort.
    /// </summary>
    private void ClearSelect()
    {
        currentFileData = null;
        UpdatePreview(null);
    }

    /// <summary>
    /// Sends the list request with no parameters; the reply arrives in receiveData keyed by
    /// InfoRoomAnotherStory.
    /// </summary>
    private void RequestAnotherStoryList()
    {
        string[] param = new string[0];

        C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.InfoRoomAnotherStory, this.gameObject, receiveData);
    }

    /// <summary>
    /// Bundles the current option lists and indexes for the sort popup, which indexes the lists
    /// with the same numbers.
    /// </summary>
    private csSumatoriAnotherStoryPopup.SumatoriSortData GetSortData()
    {
        csSumatoriAnotherStoryPopup.SumatoriSortData data = new csSumatoriAnotherStoryPopup.SumatoriSortData()
        {
            fileNums = GetFileNumbers(),
            genres = GetGenres(),
            currentFileNo = currentFileNo,
            currentGenre = currentGenre,
            currentCondition = currentCondition,
        };
        return data;
    }

    /// <summary>
    /// Builds the file-number options as ALL followed by the first two characters of each unlocked
    /// SceStageId, without duplicates.
    /// </summary>
    private string[] GetFileNumbers()
    {
        IEnumerable<SumatoriFileData> arrow = fileDataList.Where<SumatoriFileData>(fileData => { return !fileData.IsLock; });
        List<string> fileNums = new List<string>();
        fileNums.Add(ALL);
        foreach (SumatoriFileData data in arrow)
        {
            // For example, stage IDs "0312", "0305" and "0501" give "03", "03" and "05". After
            // Distinct the result is ALL, "03", "05".
            fileNums.Add(data.SceStageId.Substring(0, "00".Length));
        }
        // Sort calls this again and indexes the result with currentFileNo, so the index stays
        // valid only while fileDataList is unchanged.
        return fileNums.Distinct().ToArray();
    }

    private string[] GetGenres()
    {
        IEnumerable<SumatoriFileData> arrow = fileDataList.Where<SumatoriFileData>(fileData => { return !fileData.IsLock; });
        List<string> genres = new List<string>();
        genres.Add(ALL);
        foreach (SumatoriFileData data in arrow)
        {
            genres.Add(data.Genre);
        }
        return genres.Distinct().ToArray();
    }

    /// <summary>
    /// Applies the file-number, genre and coin-condition filters in turn, orders the rest, and
    /// rebuilds the grid from them.
    /// </summary>
    private void Sort()
    {
        IEnumerable<SumatoriFileData> arrow = fileDataList;

        // Index 0 is ALL and skips the filter. With the options ALL, "03", "05", index 2 keeps
        // only stages whose IDs begin with "05".
        if (currentFileNo > 0)
        {
            string[] fileNums = GetFileNumbers();
            arrow = arrow.Where<SumatoriFileData>(fileData => fileData.SceStageId.Substring(0, "00".Length).Equals(fileNums[currentFileNo]));
        }
        if (currentGenre > 0)
        {
            string[] genres = GetGenres();
            arrow = arrow.Where<SumatoriFileData>(fileData => fileData.Genre.Equals(genres[currentGenre]));
        }
        // Condition 1 keeps entries that still cost coins, and condition 2 keeps those with
        // NeedCoin of 0 or less. Any other value, including 0, keeps all.
        switch (currentCondition)
        {
            case 1:
                arrow = arrow.Where<SumatoriFileData>(fileData => fileData.NeedCoin > 0);
                break;
            case 2:
                arrow = arrow.Where<SumatoriFileData>(fileData => fileData.NeedCoin <= 0);
                break;
            default:
                break;
        }

        // Entries are ordered by the integer that csAssistFunc.ToInt returns for fileNo, not by
        // the string.
        arrow = arrow.OrderBy<SumatoriFileData, int>(fileData => csAssistFunc.ToInt(fileData.fileNo));
        AddDataToScrollView(arrow);
    }

    /// <summary>
    /// Passes the option lists and the three selected indexes into the sort popup in one value.
    /// </summary>
    public struct SumatoriSortData
    {
        public string[] fileNums;
        public string[] genres;
        public int currentFileNo;
        public int currentGenre;
        public int currentCondition;
    }
}

/// <summary>
/// One row of a sort-popup pull-down list; pressing it reports itself to whichever handler the
/// popup assigned.
/// </summary>
public class csSumatoriAnotherStoryPullDownItem : MonoBehaviour
{
    public System.Action<csSumatoriAnotherStoryPullDownItem> OnPressedCallback;

    [SerializeField]
    private UISprite _selectedSprite;

    public UILabel TitleLabel;
    public UISprite LineSprite;



    public void OnPressedButton()
    {
        if (OnPressedCallback != null) OnPressedCallback(this);
    }

    /// <summary>
    /// The selected row shows its highlight sprite with black text, and other rows hide it and use
    /// white text.
    /// </summary>
    public void SetSelect(bool isSelect)
    {
        _selectedSprite.gameObject.SetActive(isSelect);
        if (isSelect)
        {
            TitleLabel.color = Color.black;
        }
        else
        {
            TitleLabel.color = Color.white;
        }
    }
}

/// <summary>
/// Edits the three filter indexes used by csSumatoriAnotherStoryPopup and returns them only through
/// OnComplete on confirm. It offers two pull-down lists built from the given strings and three
/// exclusive condition buttons.
/// </summary>
public class csSumatoriAnotherStorySortPopup : csPopupComponentBase
{
    private const string ALL_ON = "infoas_btn_allon";
    private const string ALL_OFF = "infoas_btn_alloff";
    private const string READ_ON = "infoas_btn_sumion";
    private const string READ_OFF = "infoas_btn_sumioff";
    private const string NOTYET_ON = "infoas_btn_madaon";
    private const string NOTYET_OFF = "infoas_btn_madaoff";

    /// <summary>
    /// Receives the file-number index, the genre index and the condition index, in that order.
    /// </summary>
    public System.Action<int, int, int> OnComplete;

    [Header("Button")]
    [SerializeField]
    private UIButton concernedFileButton;
    [SerializeField]
    private UILabel concernedFileButtonLabel;

    [SerializeField]
    private UIButton genreButton;
    [SerializeField]
    private UILabel genreButtonLabel;

    [SerializeField]
    private UIButton[] exchangeButtons;

    [Header("Scroll View")]
    [SerializeField]
    private csSumatoriAnotherStoryPullDownItem pulldownItemPrefab;
    [SerializeField]
    private UIScrollView fileScrollView;
    [SerializeField]
    private UIGrid fileGrid;
    [SerializeField]
    private UIScrollView genreScrollView;
    [SerializeField]
    private UIGrid genreGrid;


    /// <summary>
    /// The working copies of the indexes; they reach the caller only in OnPressedConfirmButton.
    /// </summary>
    private int fileNoIndex;
    private int genreIndex;
    private int conditionIndex;

    /// <summary>
    /// Option texts copied in by SetData. A pull-down row's index in its grid is used directly as
    /// an index into these lists.
    /// </summary>
    private List<string> fileNoStrings = new List<string>();
    private List<string> genreStrings = new List<string>();

    /// <summary>
    /// Closes without calling OnComplete, so the main popup keeps its previous filters.
    /// </summary>
    public void OnPressedCancelButton()
    {
        HideScrollView();
        if (te != null) te();
        OnBack();
    }

    /// <summary>
    /// Hides any open pull-down list.
    /// </summary>
    public void OnPressedPopup()
    {
        HideScrollView();
    }

    /// <summary>
    /// Hands the chosen indexes back; the main popup stores them and re-sorts its list.
    /// </summary>
    public void OnPressedConfirmButton()
    {
        HideScrollView();
        if (OnComplete != null) OnComplete(fileNoIndex, genreIndex, conditionIndex);
        OnBack();
    }

    /// <summary>
    /// Returns every option to index 0 without closing the popup.
    /// </summary>
    public void OnPressedResetButton()
    {
        HideScrollView();
        Reset();
    }

    /// <summary>
    /// Opens the file-number list after closing both lists, then rebuilds its rows from
    /// fileNoStrings each time.
    /// </summary>
    public void OnPressedFileButton()
    {
        HideScrollView();

        fileScrollView.gameObject.SetActive(true);
        fileScrollView.verticalScrollBar.alpha = 1;

        // Old rows are detached before Destroy, because Unity's destroy is deferred to the end of
        // the frame and Reposition would still place them.
        foreach (var item in fileGrid.GetComponentsInChildren<csSumatoriAnotherStoryPullDownItem>())
        {
            item.transform.parent = null;
            Destroy(item.gameObject);
        }
        // Rows are appended in list order, so a row's position in the grid matches its index in
        // fileNoStrings.
        for (int i = 0; i < fileNoStrings.Count; i++)
        {
            var item = Instantiate(pulldownItemPrefab) as csSumatoriAnotherStoryPullDownItem;
            item.OnPressedCallback = OnPressedFileScrollViewItem;
            item.TitleLabel.text = fileNoStrings[i];
            item.LineSprite.gameObject.SetActive(i < fileNoStrings.Count());

            item.transform.SetParent(fileGrid.transform);
            item.transform.localScale = Vector3.one;
        }

        fileGrid.Reposition();
        fileScrollView.ResetPosition();
    }

    public void OnPressedASGenreButton()
    {
        HideScrollView();

        genreScrollView.gameObject.SetActive(true);
        genreScrollView.verticalScrollBar.alpha = 1;

        foreach (var item in genreGrid.GetComponentsInChildren<csSumatoriAnotherStoryPullDownItem>())
        {
            item.transform.parent = null;
            Destroy(item.gameObject);
        }

        for (int i = 0; i < genreStrings.Count; i++)
        {
            var item = Instantiate(pulldownItemPrefab) as csSumatoriAnotherStoryPullDownItem;
            item.OnPressedCallback = OnPressedGenreScrollViewItem;
            item.TitleLabel.text = genreStrings[i];
            item.LineSprite.gameObject.SetActive(i < genreStrings.Count());

            item.transform.SetParent(genreGrid.transform);
            item.transform.localScale = Vector3.one;
        }

        genreGrid.Reposition();
        genreScrollView.ResetPosition();
    }

    /// <summary>
    /// Gives each of the first three buttons its on sprite if it is the sender and its off sprite
    /// otherwise, in the order ALL, NOTYET and READ. The sender's array position becomes
    /// conditionIndex, so the NOTYET button (1) keeps entries that still cost coins.
    /// </summary>
    public void OnPressedExchangeButton(GameObject sender)
    {
        for (int i = 0; i < exchangeButtons.Length; i++)
        {
            UISprite sprite = exchangeButtons[i].GetComponentInChildren<UISprite>();

            switch (i)
            {
                case 0:
                    sprite.spriteName = ALL_OFF;
                    if (exchangeButtons[i].gameObject.Equals(sender))
                    {
                        sprite.spriteName = ALL_ON;
                    }
                    break;
                case 1:
                    sprite.spriteName = NOTYET_OFF;
                    if (exchangeButtons[i].gameObject.Equals(sender))
                    {
                        sprite.spriteName = NOTYET_ON;
                    }
                    break;
                case 2:
                    sprite.spriteName = READ_OFF;
                    if (exchangeButtons[i].gameObject.Equals(sender))
                    {
                        sprite.spriteName = READ_ON;
                    }
                    break;
                default:
                    break;
            }
        }

        UIButton senderButton = sender.GetComponent<UIButton>();
        // Array.IndexOf gives -1 if the sender's UIButton is not in exchangeButtons.
        conditionIndex = Array.IndexOf(exchangeButtons, senderButton);
    }

    /// <summary>
    /// Maps the pressed row back to its position in the file grid, stores it as fileNoIndex and
    /// shows its text on the button.
    /// </summary>
    public void OnPressedFileScrollViewItem(csSumatoriAnotherStoryPullDownItem cell)
    {
        HideScrollView();

        // Includes inactive objects, so the rows are still found if hiding the scroll view has
        // just deactivated them.
        csSumatoriAnotherStoryPullDownItem[] cells = fileGrid.GetComponentsInChildren<csSumatoriAnotherStoryPullDownItem>(true);
        int index = Array.IndexOf(cells, cell);
        fileNoIndex = index;
        concernedFileButtonLabel.text = fileNoStrings[index];

        ShowSelectedCell(cell);
    }

    public void OnPressedGenreScrollViewItem(csSumatoriAnotherStoryPullDownItem cell)
    {
        HideScrollView();

        csSumatoriAnotherStoryPullDownItem[] cells = genreGrid.GetComponentsInChildren<csSumatoriAnotherStoryPullDownItem>(true);
        int index = Array.IndexOf(cells, cell);
        genreIndex = index;
        genreButtonLabel.text = genreStrings[index];

        ShowSelectedCell(cell);
    }

    /// <summary>
    /// Loads the popup prefab and fills it from sortData. OnComplete receives the chosen indexes on
    /// confirm.
    /// </summary>
    public static csSumatoriAnotherStorySortPopup Show(
        csSumatoriAnotherStoryPopup.SumatoriSortData sortData,
        System.Action<int, int, int> OnComplete = null,
        System.Action OnCancel = null)
    {
        csSumatoriAnotherStorySortPopup popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriAnotherStorySortPopup>(C.MAINROOT(), "InfoRoom", "SumatoriAnotherStorySortPopup");
        // The popup starts at 0.01 scale on x and y.
        popup.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        popup.te = OnCancel;
        popup.OnComplete = OnComplete;

        // SetData must run before SetOption, because SetOption reads the labels from the lists it
        // fills.
        popup.SetData(sortData.fileNums, sortData.genres);
        popup.SetOption(sortData.currentFileNo, sortData.currentGenre, sortData.currentCondition);

        return popup;
    }

    private void SetData(string[] fileNums, string[] genres)
    {
        fileNoStrings.Clear();
        fileNoStrings.AddRange(fileNums);
        genreStrings.Clear();
        genreStrings.AddRange(genres);
    }

    /// <summary>
    /// The indexes must be valid for the option lists and the button array; index 0 always exists
    /// in the lists because GetFileNumbers and GetGenres put ALL first.
    /// </summary>
    private void SetOption(int fileNoIndex, int genreIndex, int conditionIndex)
    {
        this.fileNoIndex = fileNoIndex;
        this.genreIndex = genreIndex;
        this.conditionIndex = conditionIndex;

        concernedFileButtonLabel.text = fileNoStrings[this.fileNoIndex];
        genreButtonLabel.text = genreStrings[this.genreIndex];

        // Reusing the button handler updates all three condition sprites and sets conditionIndex
        // again from the chosen button.
        OnPressedExchangeButton(exchangeButtons[this.conditionIndex].gameObject);
    }

    /// <summary>
    /// Selects ALL for both lists and the first condition button.
    /// </summary>
    private void Reset()
    {
        SetOption(0, 0, 0);
    }

    /// <summary>
    /// Deactivates both pull-down lists and hides their scroll bars; every button handler calls
    /// this first, so at most one list is open.
    /// </summary>
    private void HideScrollView()
    {
        fileScrollView.gameObject.SetActive(false);
        genreScrollView.gameObject.SetActive(false);

        fileScrollView.verticalScrollBar.alpha = 0;
        genreScrollView.verticalScrollBar.alpha = 0;
    }

    /// <summary>
    /// Clears the highlight on the rows found active under genreGrid, then highlights the given
    /// cell.
    /// </summary>
    private void ShowSelectedCell(csSumatoriAnotherStoryPullDownItem cell)
    {
        csSumatoriAnotherStoryPullDownItem[] cells = genreGrid.GetComponentsInChildren<csSumatoriAnotherStoryPullDownItem>();
        foreach (csSumatoriAnotherStoryPullDownItem item in cells)
        {
            item.SetSelect(false);
        }

        if (cell != null)
        {
            cell.SetSelect(true);
        }
    }
}
