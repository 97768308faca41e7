/*
 * Drives a dropdown menu. AddItem and AddItems build csPulldownItem children under a grid, and
 * each item's selection event is routed into evPulldownItem. That handler shows the chosen title,
 * raises evPulldown when the index changes and closes the list. OnPulldown toggles between open
 * and closed with an iTween running from 0 to 1 or back, and its per-frame evUpdate grows the
 * background and fades the items. The default sizes captured in Start are what closing restores,
 * and _isAnimating blocks further toggles until the tween's evEnd callback clears it.
 */
using UnityEngine;
using System.Collections.Generic;
//プルダウンメニュー
public class csPulldown : MonoBehaviour
{
    public delegate void Pulldown(int index);
    public event Pulldown evPulldown;
    private int _currentIndex = -1;
    /// <summary>
    /// Setting an index behaves like the user picking that item: the title changes, evPulldown
    /// fires if the index differs, and an open list closes. The index must fall within the items
    /// already added, or the list lookup throws.
    /// </summary>
    public int CurrentIndex {
        get { return _currentIndex; }
        set
        {
            int idx = value;
            evPulldownItem(_pulldownItemList[idx], idx);
            _currentIndex = idx;
        }
    }
    [SerializeField]
    private UIPanel _panel;
    [SerializeField]
    private UIWidget _widget;
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UISprite _spriteBG;
    [SerializeField]
    private UIGrid _gridItems;
    [SerializeField]
    private UIWidget _widgetItems;

    /// <summary>
    /// Created only by the first AddItem or AddItems call; evUpdate reads its Count, so items must
    /// be added before the menu is toggled.
    /// </summary>
    private List<csPulldownItem> _pulldownItemList;

    public float cellWidth = 150f;
    public float cellHeight = 60f;

    /// <summary>
    /// Sizes as laid out in the scene, captured once in Start. Closing restores the widget to them,
    /// and both directions reset the background width to them.
    /// </summary>
    private int _defaultWidgetWidth;
    private int _defaultWidgetHeight;
    private int _defaultSpriteBGWidth;
    private int _defaultSpriteBGHeight;
    private bool _isOpen = false;
    private bool _isAnimating = false;

    public static csPulldown getPulldown()
    {
        csPulldown pulldown = csAssistFunc.LoadTargetProjectPrefab<csPulldown>(C.MAINROOT(), "Common", "Pulldown");
        return pulldown;
    }

    private void Start()
    {
        // Grid columns follow the background sprite's width, while the items themselves are sized
        // from cellWidth in AddItem.
        _gridItems.cellWidth = _spriteBG.width;
        _gridItems.cellHeight = cellHeight;

        _defaultWidgetWidth = _widget.width;
        _defaultWidgetHeight = _widget.height;

        _defaultSpriteBGWidth = _spriteBG.width;
        _defaultSpriteBGHeight = _spriteBG.height;

        // The item area starts fully transparent; only evUpdate raises its alpha, during the
        // second half of an opening tween.
        _widgetItems.alpha = 0f;

        //最前面にする。
        _panel.depth = csAssistFunc.getForegroundDepth() + 1;

        _gridItems.Reposition();
    }

    private void OnDestroy()
    {
        evPulldown = null;
    }

    public void AddItem(string title)
    {
        if (null == _pulldownItemList)
        {
            _pulldownItemList = new List<csPulldownItem>();
        }

        // The count before adding becomes the new item's index, so indices run 0, 1, 2 in
        // insertion order and the third item is named PulldownItem002.
        int itemCount = _pulldownItemList.Count;

        csPulldownItem item = csPulldownItem.getPulldownItem(title, itemCount, (int)cellWidth, (int)cellHeight);
        item.name = "PulldownItem" + itemCount.ToString("000");
        item.evPulldownItem += evPulldownItem;

        _gridItems.AddChild(item.transform);
        _pulldownItemList.Add(item);

        _gridItems.Reposition();
    }

    /// <summary>
    /// Does the same as AddItem for each title in order, but repositions the grid once at the end.
    /// An empty list adds nothing, yet still creates the list and repositions.
    /// </summary>
    public void AddItems(List<string> titles)
    {
        if (null == _pulldownItemList)
        {
            _pulldownItemList = new List<csPulldownItem>();
        }

        foreach (string title in titles)
        {
            int itemCount = _pulldownItemList.Count;
            csPulldownItem item = csPulldownItem.getPulldownItem(title, itemCount, (int)cellWidth, (int)cellHeight);
            item.name = "PulldownItem" + itemCount.ToString("000");
            item.evPulldownItem += evPulldownItem;

            _gridItems.AddChild(item.transform);
            _pulldownItemList.Add(item);
        }

        _gridItems.Reposition();
    }

    /// <summary>
    /// Shared by taps and by the CurrentIndex setter. Subscribers hear only real changes: picking
    /// index 2 twice raises evPulldown once. _currentIndex is updated after the event, so a handler
    /// still reads the previous value through CurrentIndex.
    /// </summary>
    private void evPulldownItem(csPulldownItem item, int index)
    {
        _labelTitle.text = item.Title;
        if (_currentIndex != index && evPulldown != null)
        {
            evPulldown(index);
        }
        _currentIndex = index;

        if (_isOpen)
        {
            OnPulldown();
        }
    }

    /// <summary>
    /// プルダウンの表示・非表示を切り替える。
    /// </summary>
    public void OnPulldown()
    {
        // A toggle made while a tween runs is dropped entirely, so _isOpen stays in step with the
        // last animation started.
        if (_isAnimating)
        {
            return;
        }

        _isOpen = !_isOpen;

        if (_isOpen)
        {
            //BG幅をディフォルトに合わせる
            _spriteBG.width = _defaultSpriteBGWidth;

            if (PlayOpen())
            {
                // While open, the widget is enlarged to twice C.kSC_WIDTH by C.kSC_HEIGHT; closing
                // shrinks it back to the size saved in Start.
                _widget.width = (int)(C.kSC_WIDTH * 2);
                _widget.height = (int)(C.kSC_HEIGHT * 2);

                //最前面にする。
                _panel.depth = csAssistFunc.getForegroundDepth() + 1;
            }
        }
        else
        {
            //BG幅をディフォルトに合わせる
            _spriteBG.width = _defaultSpriteBGWidth;

            if (PlayClose())
            {
                _widget.width = _defaultWidgetWidth;
                _widget.height = _defaultWidgetHeight;

                //最前面にする。
                _panel.depth = csAssistFunc.getForegroundDepth() + 1;
            }
        }
    }

    /// <summary>
    /// Tweens from 0 to 1 over 0.3 seconds, calling evUpdate each step and evEnd at the end on this
    /// GameObject. Returns false without starting if another tween holds _isAnimating.
    /// </summary>
    private bool PlayOpen()
    {
        if (_isAnimating) { return false; }
        _isAnimating = true;

        iTweenManager.PlayWithHashTable(
            start: 0f,
            end: 1f,
            time: 0.3f,
            delay: 0f,
            onUpdate: "evUpdate",
            easeType: iTween.EaseType.linear.ToString(),
            loopType: iTween.LoopType.none,
            sender: this.gameObject,
            onComplete: "evEnd",
            onReceiver: this.gameObject
        );

        return true;
    }

    /// <summary>
    /// Mirrors PlayOpen, running from 1 to 0 over 0.2 seconds, so the items fade out first and the
    /// background shrinks afterwards.
    /// </summary>
    private bool PlayClose()
    {
        if (_isAnimating) { return false; }
        _isAnimating = true;

        iTweenManager.PlayWithHashTable(
            start: 1f,
            end: 0f,
            time: 0.2f,
            delay: 0f,
            onUpdate: "evUpdate",
            easeType: iTween.EaseType.linear.ToString(),
            loopType: iTween.LoopType.none,
            sender: this.gameObject,
            onComplete: "evEnd",
            onReceiver: this.gameObject
        );

        return true;
    }

    /// <summary>
    /// Tween更新処理
    /// </summary>
    /// <param name="v">アニメーション進捗状況</param>
    private void evUpdate(float v)
    {
        //Spriteの高さ
        float sp = Mathf.Clamp01(v / 0.5f);

        //アイテムのAlphaTween
        float alpha = Mathf.Clamp01((v - 0.5f) / 0.5f);

        // The first half of progress stretches the background and the second half fades the items
        // in. Example with 3 items and cellHeight 60: at v 0.25 the height is the default plus 90
        // and alpha is 0. At v 0.75 the height is the default plus 180 and alpha is 0.5.
        _spriteBG.height = (int)(_defaultSpriteBGHeight + _pulldownItemList.Count * cellHeight * sp);

        float widgetItemsAlpha = alpha;
        _widgetItems.alpha = widgetItemsAlpha;
    }

    /// <summary>
    /// 終了イベント
    /// </summary>
    private void evEnd()
    {
        // Releases the lock so the next OnPulldown call can toggle again.
        _isAnimating = false;
    }
}
