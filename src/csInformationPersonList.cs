/*
 * Shows one character's profile panel: names with their readings, codename, profile text, three
 * thumbnail textures, a favorite marker and a scrolling grid of that character's stages.
 * createInstanceFromPrefab loads the prefab, stores the profile through Init and lifts the panel
 * above the current foreground, and Start then draws it with UpdateView and wires swipes to the
 * arrow handlers. The arrow handlers never change the character themselves; they raise events so a
 * listener can call UpdateView with another profile. The favorite toggle goes to the server, and
 * the marker changes only when receiveData handles the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class csInformationPersonList : MonoBehaviour
{
    /// <summary>
    /// Listeners receive the panel itself, so they can read CharProfileInfo or PersonIndex and call
    /// UpdateView on the same instance.
    /// </summary>
    public delegate void InformationPersonListOnTouch(csInformationPersonList personList);
    public event InformationPersonListOnTouch evInformationPersonListOnLeft;
    public event InformationPersonListOnTouch evInformationPersonListOnRight;

    [SerializeField] UIScrollView           _scrollView;
    [SerializeField] UIGrid                 _grid;

    [SerializeField] UILabel                _labelNameLast;
    [SerializeField] UILabel                _labelNameFirst;
    [SerializeField] UILabel                _labelFuriganaLast;
    [SerializeField] UILabel                _labelFuriganaFirst;
    [SerializeField] UILabel                _labelCodename;
    [SerializeField] UILabel                _labelProfile;

    [SerializeField] UITexture              _textureImage;
    [SerializeField] UITexture              _textureImageBackground;
    [SerializeField] UITexture              _textureImageName;

    [SerializeField] GameObject             _objFavoriteSpriteOn;


    [SerializeField] csStoryTranslate[]     _translateItems;

    [SerializeField] UISprite               _spriteScrollFrame;
    [SerializeField] UIWidget               _widgetScroll;

    [SerializeField] csStoryMapThiefArrowAnimation _arrowAnimation;
    public csStoryMapThiefArrowAnimation ArrowAnimation
    {
        get{return _arrowAnimation;}
    }

    [SerializeField] csSwipeManager         _swipeManager;

    public int PersonIndex;

    // インスタンス
    public static csInformationPersonList createInstanceFromPrefab(csCharProfileInfo charProfileInfo)
    {
        // Init runs right after loading and before Unity calls Start, so the UpdateView in Start
        // already has a profile to draw.
        csInformationPersonList instance = csAssistFunc.LoadTargetProjectPrefab<csInformationPersonList>(C.MAINROOT(),
                                                                                                         "Information",
                                                                                                         "InformationPersonList");
        instance.Init(charProfileInfo);

        // 前面
        UIPanel panel = instance.gameObject.GetComponent<UIPanel>();
        if(panel != null){
            // Pre-increment puts this panel one depth above the current foreground; for example a
            // foreground depth of 5 gives the panel depth 6.
            int foreground = csAssistFunc.getForegroundDepth();
            panel.depth = ++foreground;
        }

        return instance;
    }

    void Start()
    {
        UpdateView(_charProfileInfo);
        // Directions are crossed on purpose: a left swipe goes to the right neighbour and a right
        // swipe to the left one, like turning a page.
        _swipeManager.evSwipeLeft   += OnArrowRight;
        _swipeManager.evSwipeRight  += OnArrowLeft;

        // ストーリー中は隠す
        if(C.GM().eSceneState == csGameManager.SceneState.STORY)
        {
            // Alpha hides the list and its frame while they stay active, so delayAddItems still
            // builds the grid behind them.
            _widgetScroll.alpha=0.0f;
            _spriteScrollFrame.alpha=0.0f;
        }
    }

    private csCharProfileInfo _charProfileInfo;
    public csCharProfileInfo CharProfileInfo
    {
        get{return _charProfileInfo;}
    }

    void Init(csCharProfileInfo charProfileInfo)
    {
        _charProfileInfo = charProfileInfo;
    }

    // 他の情報に更新する
    public void UpdateView(csCharProfileInfo info, bool isAnimate = false) {
        _charProfileInfo = info;

        // 時間差アニメーション
        if (isAnimate) {
            // Replay restarts each item's transition only when switching characters with
            // animation, not on the first draw from Start.
            foreach (csStoryTranslate item in _translateItems) {
                item.Replay();
            }
        }

        _labelNameLast.text     = _charProfileInfo.NameLast;
        _labelNameFirst.text    = _charProfileInfo.NameFirst;
        _labelFuriganaLast.text = _charProfileInfo.FuriganaLast;
        _labelFuriganaFirst.text= _charProfileInfo.FuriganaFirst;
        _labelCodename.text     = _charProfileInfo.Codename;
        _labelProfile.text      = _charProfileInfo.Profile;

        // Resizing the labels to their text first makes the widths used below match the new names.
        _labelNameLast.MakePixelPerfect();
        _labelNameFirst.MakePixelPerfect();
        _labelFuriganaLast.MakePixelPerfect();
        _labelFuriganaFirst.MakePixelPerfect();

        // First name starts 20 units past the last name's x plus its width; for example last name
        // at x 0 with width 120 puts the first name at 140.
        csAssistFunc.LocalTransformSetX(_labelNameFirst.transform,
                                        _labelNameLast.gameObject.transform.localPosition.x + _labelNameLast.width + 20);
        // Each reading is placed half its name's width past that name's x; with the numbers above
        // that gives 60 and 140 plus half the first name's width.
        csAssistFunc.LocalTransformSetX(_labelFuriganaLast.transform,  _labelNameLast.transform.localPosition.x + _labelNameLast.width * 0.5f);
        // Must come after the first name is moved, because it reads that label's new position.
        csAssistFunc.LocalTransformSetX(_labelFuriganaFirst.transform, _labelNameFirst.transform.localPosition.x + _labelNameFirst.width * 0.5f);

        // ImageURL = [String]img_008_s(例: 図書室の蒐集家)イメージURLｓ
        // ImageNameURL = [String]img_008_s_text.png(例: スクラッパー)イメージ名URL
        _textureImage.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _charProfileInfo.Image);
        _textureImage.MakePixelPerfect();
        _textureImageBackground.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _charProfileInfo.ImageBackground);
        _textureImageBackground.MakePixelPerfect();
        _textureImageName.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _charProfileInfo.ImageName);
        _textureImageName.MakePixelPerfect();

        // お気に入り
        {
            int favoCharNo = C.GM().GameInfo.StatusInfo.FavoCharNo;
            _objFavoriteSpriteOn.SetActive(_charProfileInfo.CharNo == favoCharNo);

            // Frees assets no longer referenced, such as the textures just swapped out of the
            // three image widgets.
            Resources.UnloadUnusedAssets();
        }

        // The lineup is rebuilt with this character's stages.
        StartCoroutine(delayAddItems());
    }

    IEnumerator delayAddItems()
    {
        yield return null; // 一フレ待つとスペッシング機能する
        // The previous character's stages are taken out first.
        foreach (Transform t in _grid.GetChildList())
        {
            // Destroy takes effect only at the end of the frame, so the child is detached first to
            // take it out of the grid before Reposition runs below.
            t.parent = null;
            Destroy(t.gameObject);
        }
        // ラインナップリストに表示するStage
        // UIScrollViewに子要素でUIGridに子要素で表示する
        int idx = 0;
        foreach (ThiefSideMasterData sideMasterData in _charProfileInfo.SideMasterDataList)
        {
            csInformationPersonListItem item = csInformationPersonListItem.createInstanceFromPrefab(sideMasterData);
            // Four-digit zero padding, for example InformationPersonListItem0007, keeps the names
            // in index order when compared as text.
            item.name = "InformationPersonListItem" + idx.ToString("0000");
            // Entry delays step by 0.1 and stop at 0.6; index 3 gets 0.3 and index 8 gets 0.6, so
            // the Clamp01 below leaves the value unchanged.
            float delay = Mathf.Clamp(idx *0.1f,0.0f,0.6f);
            item.MoveInDelay = Mathf.Clamp01(delay);
            _grid.AddChild(item.transform);
            idx++;
        }
        // 間隔調整: 内部でsetDirty(); しているがスペッシングには効かない 更新かける
        _grid.Reposition();
        // スクロールの上限制御: 内部でsetDirty(); しているが上限が残る? 更新かける
        _scrollView.ResetPosition();
    }


    void OnDestroy()
    {
        // Drops every subscriber so no listener keeps a reference to this destroyed panel.
        evInformationPersonListOnLeft   = null;
        evInformationPersonListOnRight  = null;
    }

    // 閉じるボタン
    public void OnClose()
    {
        // The panel is destroyed inside the fade-out callback, once the screen is covered, and the
        // fade-in starts afterwards.
        csMoveSceneAnimation.FadeOutAlpha( (csMoveSceneAnimation anim) =>{
                Destroy(gameObject);
                csMoveSceneAnimation.FadeInAlpha( null );

            // csStoryMap側で開放する
            if(anim != null){
                anim.Remove();
            }
        });

    }

    // お気に入り
    public void OnFavorite()
    {
        // Ignored while the close animation runs, as are both arrow handlers.
        if (csThiefCloseButton.IsAnimating) { return; }

        int favoCharNo = _charProfileInfo.CharNo;
        if (C.GM().GameInfo.StatusInfo.FavoCharNo == favoCharNo) {
            // 自分のお気に入りではなくすため、「未選択」に設定しなおす
            favoCharNo = 0;
        }
        // Nothing local changes here; the stored favorite and the marker change only when the
        // server reply arrives.
        sendNoticeList(favoCharNo);
    }

    // 矢印ボタン: 左
    public void OnArrowLeft()
    {
        if (csThiefCloseButton.IsAnimating) { return; }

        if(evInformationPersonListOnLeft != null)
        {
            evInformationPersonListOnLeft(this);
        }
    }

    // 矢印ボタン: 右
    public void OnArrowRight()
    {
        if (csThiefCloseButton.IsAnimating) { return; }

        if(evInformationPersonListOnRight != null)
        {
            evInformationPersonListOnRight(this);
        }
    }

    void sendNoticeList(int favoCharNo)
    {
        string[] parameters = { "favo_char_no", favoCharNo.ToString() };
        // receiveData is passed as the reply callback together with this GameObject.
        C.GM().NetMgr.SendPacket( parameters, csNetManager.Url_Type.MyRegistFavoCharNo, gameObject, receiveData );
    }

    bool receiveData( csNetManager.Url_Type type, string jsonStr )
    {
        // An empty reply returns false; any other reply returns true, even when the result check
        // fails and nothing is updated.
        if(jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }
        JSONObject jsonObj = new JSONObject(jsonStr);
        if(jsoUtil.jsoResultCheck(jsonObj)){
            switch(type){
            case csNetManager.Url_Type.MyRegistFavoCharNo:
                int favoCharNo  = jsoUtil.jsoIntRead(jsonObj, "res_data", "favo_char_no");
                // The number read from the reply, not the one sent, becomes the stored favorite
                // and decides whether the marker shows.
                C.GM().GameInfo.StatusInfo.FavoCharNo = favoCharNo;

                _objFavoriteSpriteOn.SetActive(_charProfileInfo.CharNo == favoCharNo);
                break;
            }
        }
        return true;
    }


}
