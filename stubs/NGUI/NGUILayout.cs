// Stand-in for NGUI, the UI library: layout and scrolling (UIGrid, UIScrollView, UICenterOnChild,
// UIWrapContent, SpringPanel). A plain headless replacement: children are placed in cells and the
// scrolled panel keeps its position; nothing is drawn and there is no dragging.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its active children out in cells, row by row (Horizontal) or column by column (Vertical).</summary>
public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;

	bool mReposition = false;

	public bool repositionNow
	{
		get { return mReposition; }
		set { mReposition = value; }
	}

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
	}

	public static int SortByName(Transform a, Transform b)
	{
		return string.CompareOrdinal(a.name, b.name);
	}

	/// <summary>The children in layout order (active ones only when hideInactive).</summary>
	public BetterList<Transform> GetChildList()
	{
		BetterList<Transform> list = new BetterList<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		BetterList<Transform> list = GetChildList();
		return index < list.size ? list[index] : null;
	}

	public void AddChild(Transform trans, bool reposition = true)
	{
		if (trans == null) return;
		trans.parent = transform;
		if (reposition) Reposition();
	}

	/// <summary>Lays out the other children as if this one were gone; it stays parented.</summary>
	public bool RemoveChild(Transform t)
	{
		BetterList<Transform> list = GetChildList();
		BetterList<Transform> rest = new BetterList<Transform>();
		bool found = false;
		foreach (Transform child in list)
		{
			if (child == t) found = true;
			else rest.Add(child);
		}
		if (found) Place(rest);
		return found;
	}

	public virtual void Reposition()
	{
		mReposition = false;
		Place(GetChildList());
		if (onReposition != null) onReposition();
	}

	void Place(BetterList<Transform> list)
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < list.size; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>A clipped panel whose content moves; headless it moves only when the game moves it.</summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;
	public float momentumAmount = 35f;
	public Vector3 currentMomentum = Vector3.zero;
	public UIProgressBar verticalScrollBar;

	UIPanel mPanel;
	bool mStartSaved = false;
	Vector3 mStartPos;
	Vector2 mStartClipOffset;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>There is no pointer input, so the view is never being dragged.</summary>
	public bool isDragging { get { return false; } }

	public delegate void OnDragNotification();

	/// <summary>Called when the finger that dragged the view is lifted (the host's drag).</summary>
	public OnDragNotification onDragFinished;

	// A scroll view's panel always clips or at least constrains, as NGUI sets it.
	void Awake()
	{
		if (panel != null && panel.clipping == UIDrawCall.Clipping.None) panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
		SaveStart();
	}

	void SaveStart()
	{
		if (mStartSaved) return;
		mStartSaved = true;
		mStartPos = transform.localPosition;
		mStartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	/// <summary>Moves the content; the clip region stays where it is on screen.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}

	/// <summary>Back to the position the view started at, with no momentum.</summary>
	public void ResetPosition()
	{
		SaveStart();
		currentMomentum = Vector3.zero;
		foreach (SpringPanel sp in GetComponents<SpringPanel>()) sp.enabled = false;
		transform.localPosition = mStartPos;
		if (panel != null) panel.clipOffset = mStartClipOffset;
	}

	/// <summary>Moves the content so the clip region stays inside it; true if it had to move.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null || panel.clipping == UIDrawCall.Clipping.None) return false;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		if (b.size == Vector3.zero) return false;
		Vector4 cr = panel.finalClipRegion;
		// In this transform's space the content is fixed and the clip region moves with clipOffset.
		Vector3 offset = Vector3.zero;
		if (movement != Movement.Vertical) offset.x = Constrain(cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f, b.min.x, b.max.x, false);
		if (movement != Movement.Horizontal) offset.y = Constrain(cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f, b.min.y, b.max.y, true);
		if (offset.sqrMagnitude < 0.01f) return false;
		// The clip region must move by offset, so the content moves the other way.
		if (instant)
		{
			MoveRelative(-offset);
			currentMomentum = Vector3.zero;
		}
		else
		{
			SpringPanel.Begin(gameObject, transform.localPosition - offset, 13f);
		}
		return true;
	}

	/// <summary>How far the clip range must move to lie inside the content range (or start at its top/left when the content is smaller).</summary>
	static float Constrain(float clipMin, float clipMax, float min, float max, bool alignTop)
	{
		if (max - min < clipMax - clipMin) return alignTop ? max - clipMax : min - clipMin;
		if (clipMin < min) return min - clipMin;
		if (clipMax > max) return max - clipMax;
		return 0f;
	}
}

/// <summary>Moves a panel towards a target position on the clock, then calls onFinished.</summary>
public class SpringPanel : MonoBehaviour, IStandInBusy
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public bool IsBusy { get { return enabled; } }

	void Update()
	{
		Vector3 before = transform.localPosition;
		float f = 1f - Mathf.Exp(-strength * Time.deltaTime);
		Vector3 after = Vector3.Lerp(before, target, f);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		UIScrollView[] sv = GetComponents<UIScrollView>();
		if (sv.Length > 0) sv[0].MoveRelative(after - before);
		else transform.localPosition = after;
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Springs the scroll view so that a child of this object sits in the middle of the panel.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public float nextPageThreshold = 0f;
	public SpringPanel.OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	/// <summary>Centres the nearest child at start unless the game already chose one.</summary>
	void Start()
	{
		if (mCenteredObject == null) Recenter();
	}

	/// <summary>Centres the active child nearest to the panel's centre.</summary>
	public void Recenter()
	{
		if (!FindScrollView()) return;
		Vector3 center = PanelCenter();
		Transform panelTrans = mScrollView.transform;
		Transform closest = null;
		float best = float.MaxValue;
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (panelTrans.InverseTransformPoint(child.position) - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = child;
			}
		}
		CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		if (target == null || !FindScrollView()) return;
		Transform panelTrans = mScrollView.transform;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - PanelCenter();
		if (mScrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (mScrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		mCenteredObject = target.gameObject;
		mScrollView.currentMomentum = Vector3.zero;
		SpringPanel.Begin(panelTrans.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}

	bool FindScrollView()
	{
		// As NGUI's does, the centring recentres when a drag of its scroll view ends.
		if (mScrollView == null && (mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject)) != null) mScrollView.onDragFinished += Recenter;
		return mScrollView != null && mScrollView.panel != null;
	}

	Vector3 PanelCenter()
	{
		Vector4 cr = mScrollView.panel.finalClipRegion;
		return new Vector3(cr.x, cr.y, 0f);
	}
}

/// <summary>Places its children one itemSize apart along the scroll view's axis and moves those that
/// leave the visible range to the other end, reporting each placement through onInitializeItem.</summary>
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
	public delegate void OnStartProcFinished();

	public int itemSize = 100;
	public OnInitializeItem onInitializeItem;
	public OnStartProcFinished onStartProcFinished;

	UIScrollView mScroll;
	bool mHorizontal = false;
	List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		mHorizontal = mScroll != null && mScroll.movement == UIScrollView.Movement.Horizontal;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeInHierarchy) mChildren.Add(t);
		}
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
		WrapContent();
		if (onStartProcFinished != null) onStartProcFinished();
	}

	void Update()
	{
		if (mScroll != null) WrapContent();
	}

	/// <summary>Moves children that are more than half the content away from the panel centre to the other end.</summary>
	public void WrapContent()
	{
		if (mScroll == null || mScroll.panel == null || mChildren.Count == 0) return;
		Vector4 cr = mScroll.panel.finalClipRegion;
		Vector3 center = transform.InverseTransformPoint(mScroll.transform.TransformPoint(new Vector3(cr.x, cr.y, 0f)));
		float extents = itemSize * mChildren.Count * 0.5f;
		float ext2 = extents * 2f;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			if (t == null) continue;
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			float shift = 0f;
			if (distance < -extents) shift = ext2;
			else if (distance > extents) shift = -ext2;
			if (shift == 0f) continue;
			if (mHorizontal) pos.x += shift;
			else pos.y += shift;
			t.localPosition = pos;
			UpdateItem(t, i);
		}
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = mHorizontal ? Mathf.RoundToInt(item.localPosition.x / itemSize) : Mathf.RoundToInt(item.localPosition.y / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
