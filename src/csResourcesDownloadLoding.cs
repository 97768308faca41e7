/*
 * Loading screen shown during resource downloads, with a progress slider, a percent label, and a
 * horizontally paged grid with left and right arrow buttons. _index tracks the centered page.
 * Update recomputes it from the centering component every frame, so swipes and button presses both
 * keep the arrows in step. Show and Hide and their animated forms control the panel's alpha and
 * active state, and the animated forms run one fade coroutine at a time.
 */
using UnityEngine;
using System.Collections;

public class csResourcesDownloadLoding : MonoBehaviour
{
    #region UI
    [SerializeField]
    private csStoryMapThiefArrowAnimation _arrowAnimation;
    [SerializeField]
    private GameObject _objBtnRight;
    [SerializeField]
    private GameObject _objBtnLeft;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIPanel _btnPanel;
    [SerializeField]
    private UISlider _sliderProgress;
    [SerializeField]
    private UILabel _labelPercent;
    #endregion

    private UIPanel _mainPanel;
    private UICenterOnChild _center;

    private int _index;

    /// <summary>
    /// Depths stack as foreground+1 for the page, +2 for the scroll view and +3 for the buttons, so
    /// the arrows draw above the paged content.
    /// </summary>
    public static csResourcesDownloadLoding createFromPrefab()
    {
        csResourcesDownloadLoding loadingPage = csAssistFunc.LoadProjectPrefab<csResourcesDownloadLoding>("ResourcesDownload", "ResourcesDownloadLoding");

        if (loadingPage != null)
        {
            loadingPage.transform.parent = C.MAINROOT().transform;
            loadingPage.transform.localScale = Vector3.one;
            UIPanel panel = loadingPage.GetComponent<UIPanel>();
            panel.depth = csPopup.getForegroundDepth() + 1;
            loadingPage._mainPanel = panel;
            loadingPage._scrollView.panel.depth = panel.depth + 1;
            loadingPage._btnPanel.depth = loadingPage._scrollView.panel.depth + 1;
        }

        return loadingPage;
    }

    void Awake()
    {
        // The centering component is added at runtime, so after a drag the grid snaps its nearest
        // child to the center.
        _center = _grid.gameObject.AddComponent<UICenterOnChild>();
        //先頭にいるので左ボタンはナシ
        _objBtnLeft.SetActive(false);
        _arrowAnimation.LeftEnable = false;

        //ProgressSetting
        SetProgress(0f);
    }

    private void Update()
    {
        // Scans the grid's children for the centered one. If none matches, _index keeps its old
        // value.
        Transform child = _center.centeredObject.transform;
        var grid = _grid.GetChildList();
        for (int i = 0; i < grid.size; i++)
        {
            if (grid[i].Equals(child))
            {
                _index = i;
            }
        }
        _objBtnLeft.SetActive(_index != 0);
        _objBtnRight.SetActive(_index != grid.size - 1);

        _arrowAnimation.LeftEnable = _index != 0;
        _arrowAnimation.RightEnable = _index != grid.size - 1;

    }

    public void Show()
    {
        _mainPanel.alpha = 1f;
        gameObject.SetActive(true);
    }

    public void ShowAnimation()
    {
        _mainPanel.alpha = 0f;
        gameObject.SetActive(true);
        // Stopping running coroutines keeps a fade-out in progress from fighting this fade-in.
        StopAllCoroutines();
        StartCoroutine(fadein());
    }
    

    public void Hide()
    {
        _mainPanel.alpha = 0f;
        gameObject.SetActive(false);
    }

    public void HideAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(fadeout());
    }

    IEnumerator fadein()
    {
        while (_mainPanel.alpha < 1.0f)
        {
            // Alpha rises by 5 per second, so a full fade takes about 0.2 s, about 12 frames at 60
            // fps. Show then sets it to exactly 1.
            _mainPanel.alpha += 5.0f * Time.deltaTime;
            yield return null;
        }
        Show();
    }

    IEnumerator fadeout()
    {
        while (_mainPanel.alpha > 0.0f)
        {
            _mainPanel.alpha -= 5.0f * Time.deltaTime;
            yield return null;
        }
        // Once alpha reaches 0, Hide zeroes it exactly and deactivates the object.
        Hide();
    }

    #region ButtonEvent
    public void OnRight()
    {
        int count = _grid.GetChildList().size;
        if (_index + 1 < count)
        {
            _arrowAnimation.LeftEnable = true;
            _objBtnLeft.SetActive(true);
            _index++;
            Transform target = _grid.GetChild(_index);
            _center.CenterOn(target);

            // With 3 pages, _index moving from 1 to 2 hides the right arrow, since 3 <= 3.
            if (count <= _index + 1)
            {
                _objBtnRight.SetActive(false);
                _arrowAnimation.RightEnable = false;
            }
        }
    }

    public void OnLeft()
    {
        if (0 < _index)
        {
            _arrowAnimation.RightEnable = true;
            _objBtnRight.SetActive(true);
            _index--;
            Transform target = _grid.GetChild(_index);
            _center.CenterOn(target);

            if (_index <= 0)
            {
                _objBtnLeft.SetActive(false);
                _arrowAnimation.LeftEnable = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// 現在の進捗度
    /// </summary>
    /// <param name="value">0f-1f</param>
    public void SetProgress(float value)
    {
        _sliderProgress.value = value;
        // CeilToInt rounds up, so 0.421 shows "43%" and any value above 0 shows at least "1%".
        _labelPercent.text = Mathf.CeilToInt(value * 100).ToString() + "%";
    }
}
