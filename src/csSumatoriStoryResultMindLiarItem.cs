/*
 * One draggable character thumbnail in the liar pick. SetLiar loads its thumbnail and sizes its
 * widgets; the manager forwards touch events to TouchDown, Dragging and TouchUp, which move it
 * with the finger and, on release, start a move back home. MoveAnimation starts a tween whose step
 * and end callbacks, evUpdate and evEnd, interpolate position, scale and thumbnail size and then
 * restore the resting depth and scale. While that tween runs, InRect reports no hit, so an item in
 * flight cannot be picked up.
 */
using UnityEngine;

/// <summary>
/// マインドライアゲーム用のキャラクターアイテム.
/// </summary>
public class csSumatoriStoryResultMindLiarItem : MonoBehaviour
{
	/// <summary>
	/// 深度のベース.
	/// </summary>
	private const int kDepthBase = 10;

	/// <summary>
	/// 移動時のスケール.
	/// </summary>
	private const float kMovingScale = 1.1f;

	/// <summary>
	/// デフォルトのサムネイルサイズ.
	/// </summary>
	private const int kDefaultWidth = 128;
	private const int kDefaultHeight = 128;

	/// <summary>
	/// サムネイル.
	/// </summary>
	[SerializeField]
	private UITexture _textureThumbnail;

	/// <summary>
	/// サムネイル.
	/// </summary>
	public UITexture Thumbnail { get { return _textureThumbnail; } }

	/// <summary>
	/// 使用しているライアーのデータ.
	/// </summary>
	private csSumatoriLiarInfo.Liar _liar;

	/// <summary>
	/// ライアーのデータ.
	/// </summary>
	public csSumatoriLiarInfo.Liar liar { get { return _liar; } }

	/// <summary>
	/// このアイテムのウィジェット.
	/// </summary>
	private UIWidget _widget;
	
	/// <summary>
	/// このアイテムのウィジェット.
	/// </summary>
	public UIWidget widget 
	{ get{ 
			if (_widget == null) {
				_widget = GetComponent<UIWidget>();
			}
			return _widget; 
		} 
	}

	/// <summary>
	/// 元々いた場所.
	/// </summary>
	private Vector2 _originalPosition;

	/// <summary>
	/// サイズ.
	/// </summary>
	private Vector2 _originalSize;

	/// <summary>
	/// 移動開始位置.
	/// </summary>
	private Vector2 _moveFromPosition;

	/// <summary>
	/// 移動終了位置.
	/// </summary>
	private Vector2 _moveToPosition;

	/// <summary>
	/// 移動時のアイコンサイズ（開始）.
	/// </summary>
	private Vector2 _moveFromSize;

	/// <summary>
	/// 移動時のアイコンサイズ（終了）.
	/// </summary>
	private Vector2 _moveToSize;

	/// <summary>
	/// true. アニメーション中.
	/// </summary>
	private bool _isAnimating;

	/// <summary>
	/// タッチ位置との差分.
	/// </summary>
	private Vector2 _diffrence;

	void Start()
	{
		// Home is taken once, at Start; MoveToOriginalPosition and the target-size choice in
		// MoveAnimation both compare against it.
		_originalPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
	}

	/// <summary>
	/// Liarを設定する.
	/// </summary>
	public void SetLiar(csSumatoriLiarInfo.Liar liar)
	{
		_liar = liar;

		// サムネ_ドキュメントディレクトリから取得する.
		var thumbname = "THUMB/" + liar.thumbChar;
		
		// テクスチャを読み込み.
		var tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(thumbname);
		
		if (tex != null) {
			_textureThumbnail.mainTexture = tex;
			// Every UIWidget under the item, the item's own widget included, gets the texture's
			// pixel size, which is also kept as the size to restore on the way home.
			foreach (var w in widget.GetComponentsInChildren<UIWidget>())
			{
				w.width = tex.width;
				w.height = tex.height;
			}

			_originalSize.x = tex.width;
			_originalSize.y = tex.height;

		} else {
			// Without a texture the size falls back to the default plus 12 on each side, so 140 by
			// 140.
			var width = kDefaultWidth + 12;
			var height = kDefaultHeight + 12;
			foreach (var w in widget.GetComponentsInChildren<UIWidget>())
			{
				w.width = width;
				w.height = height;
			}
			
			_originalSize.x = width;
			_originalSize.y = height;
		}
	}

	/// <summary>
	/// 深度を設定する.
	/// </summary>
	public void SetDepth(int depth)
	{
		widget.depth = depth;
		_textureThumbnail.depth = depth;
	}

	/// <summary>
	/// サムネイル（子要素）のスケールを変更.
	/// </summary>
	public void SetThumbnailScale(float scale)
	{
		_textureThumbnail.transform.localScale = new Vector3(scale, scale, 1f);
	}

	/// <summary>
	/// サムネイルのサイズを変更.
	/// </summary>
	public void SetThumbnailSize(Vector2 size)
	{
		_textureThumbnail.width = (int)size.x;
		_textureThumbnail.height = (int)size.y;
	}

	/// <summary>
	/// 親のウィジェットのRectを取得.
	/// </summary>
	public Rect GetRect()
	{
		// localCorners 0 and 2 are the bottom-left and top-right corners relative to the widget;
		// adding its local position moves the rect into the parent's space.
		Rect rect = new Rect(
			widget.localCorners[0].x, widget.localCorners[0].y, 
			widget.localCorners[2].x - widget.localCorners[0].x, 
			widget.localCorners[2].y - widget.localCorners[0].y);
		rect.x += widget.transform.localPosition.x;
		rect.y += widget.transform.localPosition.y;
		return rect;
	}

	/// <summary>
	/// 領域内か.
	/// </summary>
	public bool InRect(Vector2 position)
	{
		// 移動中には当たり判定を行わない.
		if (_isAnimating) return false;

		return GetRect().Contains(position);
	}

	/// <summary>
	/// 元々いた場所に戻る.
	/// </summary>
	public void MoveToOriginalPosition(bool isAnimating)
	{
		if (isAnimating) {
			MoveAnimation(_originalPosition);
		} else {
			transform.localPosition = _originalPosition;
		}
	}

	/// <summary>
	/// アニメーション中か.
	/// </summary>
	public bool IsAnimating { get { return _isAnimating; } }

	/// <summary>
	/// 指定の位置へ移動.
	/// </summary>
	public void MoveAnimation(Vector2 position)
	{
		// A move to anywhere but home shrinks the thumbnail to 128 by 128 to fit a target; a move
		// home restores the size recorded in SetLiar.
		var isToOrigin = (position == _originalPosition);
		_isAnimating = true;
		_moveFromPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
		_moveToPosition = position;
		_moveFromSize = new Vector2(_textureThumbnail.width, _textureThumbnail.height);
		_moveToSize = !isToOrigin ? new Vector2(kDefaultWidth, kDefaultHeight) : _originalSize;

		var time = Mathf.Clamp(Vector2.Distance(_moveFromPosition, _moveToPosition) * 0.02f , 0.1f, 0.8f);
	   	// Stopping the running tween first lets a later MoveAnimation replace an earlier one, as
	   	// when the manager sends a released item to a target right after TouchUp sent it home.
	   	iTweenManager.Stop(this.gameObject);
		// The step and end callbacks are passed as strings that match evUpdate and evEnd, so
		// renaming those methods breaks the animation.
		iTweenManager.PlayWithHashTable(0f, 1f, 0.2f, 0.01f, 
			"evUpdate", iTween.EaseType.easeOutSine.ToString() ,iTween.LoopType.none, this.gameObject,
			 "evEnd", this.gameObject);
	}

	/// <summary>
	/// 指定の位置へ移動.
	/// </summary>
	private void evUpdate(float v)
	{
		// At v 0 the item sits at its start point with the enlarged 1.1 scale; at v 1 it reaches
		// the target at scale 1 and the target size, so halfway gives scale 1.05.
		var newpos = Vector2.Lerp(_moveFromPosition, _moveToPosition, v);
		transform.localPosition = newpos;

		var scale = Mathf.Lerp(kMovingScale, 1f, v);
		SetThumbnailScale(scale);

		var newsize = Vector2.Lerp(_moveFromSize, _moveToSize, v);
		SetThumbnailSize(newsize);
	}

	/// <summary>
	/// アニメーション終了時.
	/// </summary>
	private void evEnd()
	{
		_isAnimating = false;
		// Depth returns to the resting 10 after a grab raised it to 11.
		SetDepth(kDepthBase);
		SetThumbnailScale(1f);
	}

	/// <summary>
	/// タッチの座標へ移動.
	/// </summary>
	void SetTouchPosition(Vector2 position)
	{
		transform.LocalTransformSetXAndY(position.x + _diffrence.x, position.y + _diffrence.y);
	}

	/// <summary>
	/// タッチ開始時.
	/// </summary>
	public void TouchDown(csTouchItemManager.TouchState state)
	{
		var pos = state.ToLocalCursorPosition();
		// The grab offset keeps the item from jumping under the finger: touching (110, 40) on an
		// item at (100, 50) stores (-10, 10), and dragging to (200, 200) puts the item at (190,
		// 210).
		_diffrence = new Vector2(transform.localPosition.x - pos.x, transform.localPosition.y - pos.y);
		SetTouchPosition(pos);
		
		// Depth 11 draws the held item above resting items at 10.
		SetDepth(kDepthBase+1);
		SetThumbnailScale(kMovingScale);

		var sound = C.GM().SoundMgr;
		sound.play("Project/Sumatori/Sound/Liar/segw_charmove");
	}

	/// <summary>
	/// タッチ終了時.
	/// </summary>
	public void TouchUp(csTouchItemManager.TouchState state)
	{
		var pos = state.ToLocalCursorPosition();
		SetTouchPosition(pos);

		// The drop always starts a return home; the manager may replace it with a move to a
		// target.
		MoveAnimation(_originalPosition);
	}

	/// <summary>
	/// ドラッグ中.
	/// </summary>
	public void Dragging(csTouchItemManager.TouchState state)
	{
		var pos = state.ToLocalCursorPosition();

		SetTouchPosition(pos);
	}
}
