/*
 * Slides a header up and a footer down, moves the scroll view's parent and stretches the panel's
 * clip region, easing between a shown layout and a hidden one. Update takes the direction from the
 * scroll view's vertical momentum, or from OnViewStatusShow and OnViewStatusHide. It then moves a
 * progress value between 0 (shown) and 1 (hidden) over _duration seconds. UpdateView places every
 * element from the default positions that Start recorded, so Start must run before any
 * repositioning.
 */
using UnityEngine;
using DG.Tweening;

public class csScrollViewFullScreen : MonoBehaviour 
{
	#region Define

	public enum ViewStatusTypes{
        Show,
        Hide,
	}

	#endregion

	#region Common functions

	public ViewStatusTypes ViewStatus {
		get { return _viewStatus; }
		set { _viewStatus = value; }
	}

	#endregion

	#region Member Variables

	[SerializeField] private UIScrollView 	_scrollViewTarget;
	[SerializeField] private UIWidget 		_widgetHeader;
	[SerializeField] private UIWidget 		_widgetFooter;
	[SerializeField] private ViewStatusTypes 	_initViewStatus;
	private ViewStatusTypes						_viewStatus;
	/// <summary>
	/// Stays in the range 0 to 1 because Update clamps it. At 0 every element sits at its recorded
	/// default; at 1 the layout is fully hidden.
	/// </summary>
	private float							_hideProgress;
	private float							_lastFrameHideProgress;
	private float							_lastFrameScrollViewPositionY;
	public float							_duration = 0.15f;
	Vector3									_posHeaderDefault		= Vector3.zero;
	Vector3									_posFooterDefault		= Vector3.zero;
	Vector3									_posParentDefault		= Vector3.zero;
	Vector4									_regionScrollPanelDefault= Vector4.zero;

	#endregion

	#region Unity functions

	// Use this for initialization
	void Start () {
        if (_scrollViewTarget == null)
        {
            _scrollViewTarget = gameObject.GetComponent<UIScrollView>();
        }

        if (_scrollViewTarget != null)
        {
            _lastFrameScrollViewPositionY = _scrollViewTarget.transform.localPosition.y;
			// These defaults are captured once, and UpdateView always offsets from them, so any
			// later change to these objects' positions or clip region is overwritten on the next
			// update.
			_posParentDefault		= _scrollViewTarget.transform.parent.localPosition;
			_regionScrollPanelDefault= _scrollViewTarget.panel.baseClipRegion;
        }

        if (_widgetHeader != null)
        {
			_posHeaderDefault = _widgetHeader.gameObject.transform.localPosition;
        }

        if (_widgetFooter != null)
        {
			_posFooterDefault = _widgetFooter.gameObject.transform.localPosition;
        }

        _viewStatus = _initViewStatus;

        if (_viewStatus == ViewStatusTypes.Show)
        {
            _lastFrameHideProgress = _hideProgress = 0.0f;
        }
        else
        {
            _lastFrameHideProgress = _hideProgress = 1.0f;
        }

        UpdateView (_hideProgress);
	}

	// Update is called once per frame
	void Update () {
        // Negative momentum shows the bars and positive momentum hides them. Zero momentum keeps
        // the current status, including one set through OnViewStatusShow or OnViewStatusHide.
        if(0 > _scrollViewTarget.currentMomentum.y)
        {
            _viewStatus = ViewStatusTypes.Show;
        }
        else if(0 < _scrollViewTarget.currentMomentum.y)
        {
            _viewStatus = ViewStatusTypes.Hide;
        }

        // Progress changes by 1/_duration per second. With the default 0.15 s at 60 fps, each
        // frame moves it by about 0.11, so a full transition takes roughly 9 frames.
        float cChangeRatio = (1.0f / _duration) * (ViewStatusTypes.Hide == _viewStatus ? 1 : -1);
        _hideProgress = Mathf.Clamp01(_hideProgress + cChangeRatio * Time.deltaTime);

        if (_lastFrameHideProgress != _hideProgress)
        {
            UpdateView (_hideProgress);
        }

        _lastFrameScrollViewPositionY = _scrollViewTarget.transform.localPosition.y;
        _lastFrameHideProgress = _hideProgress;
	}

	private void UpdateView(float hideProgress){
		if (_widgetHeader != null) {
			var pos = _posHeaderDefault;
			pos.y += _widgetHeader.height * hideProgress;
			_widgetHeader.gameObject.transform.localPosition = pos;
		}

		if (_widgetFooter != null) {
			var pos = _posFooterDefault;
			pos.y += -_widgetFooter.height * hideProgress;
			_widgetFooter.gameObject.transform.localPosition = pos;
		}

		var posParent = _posParentDefault;
		// The parent moves from its default y toward y = 0 as progress approaches 1.
		posParent.y += -_posParentDefault.y * hideProgress;
		gameObject.transform.parent.localPosition = posParent;

		var regionPanel = _regionScrollPanelDefault;
		// The clip region's height (w) is interpolated from its default value toward C.kSC_HEIGHT.
		regionPanel.w += (C.kSC_HEIGHT - regionPanel.w) * hideProgress;
		_scrollViewTarget.panel.baseClipRegion = regionPanel;
	}

    public void OnViewStatusShow()
    {
        _viewStatus = ViewStatusTypes.Show;
    }

    public void OnViewStatusHide()
    {
        _viewStatus = ViewStatusTypes.Hide;
    }

	#endregion
}
