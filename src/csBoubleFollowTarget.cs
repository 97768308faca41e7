using UnityEngine;
using System.Collections;

/// <summary>
/// 会話の吹き出し追尾クラス
/// </summary>
[ExecuteInEditMode]
public class csBoubleFollowTarget : MonoBehaviour {

	[SerializeField] private GameObject _targetObj;
	[SerializeField] private UISprite _spriteBG;
	[SerializeField] private UITexture _texBG;
	[SerializeField] private Camera _camPerspective;
		//生のカメラ。透視投影で

	[SerializeField] private Camera _camOrthographic;
		//2Dの時のカメラ。平行投影

	[SerializeField] private Vector2 _offset = Vector2.zero;
		//吹き出しと対象物体とのオフセット。
		//もしくはabsolute指定の時の絶対位置

	/// <summary>
	/// The is auto the bubble will follow _targetObj in y axis
	/// </summary>
	private bool _isAuto = true;
	
	/// <summary>
	/// When this flag is true, just the flip enable only
	/// </summary>
	private bool _isAutoFlipOnly = false;
	
	/// <summary>
	/// if true, position is relative from object's eye
	/// </summary>
	private bool _isRelativePosition = false;
	
	/// <summary>
	/// Offset from object's eye, when use relative position
	/// </summary>
	[SerializeField] private float _offsetEyeY = 0f;
	
	/// <summary>
	/// when 3d mode, false. when 2d mode, true
	/// </summary>
	[SerializeField] private bool _is2DMode;

	/// <summary>
	/// Whether the BG image is flipped automatically.
	/// </summary>
	private bool _isAutoFlipBGImage = true;

	private bool _isLeftNow = false;            //左を向いてるかどうか
	private bool _isOnlyRight;					//常に右

	private bool _isDontFixPos;

	public GameObject TargetObj
	{
		get{ return _targetObj; }
		set{ _targetObj = value; }
	}

	//set this before math offset var
	public Vector2 Offset
	{
		get{ return _offset; }
		set{ _offset = value; }
	}

	/// <summary>
	/// Sets a value indicating whether this <see cref="csBoubleFollowTarget"/> is auto.
	/// </summary>
	/// <value><c>true</c> if is auto; otherwise, <c>false</c>.</value>
	public bool IsAuto
	{
		get{ return _isAuto; }
		set{ _isAuto = value; }
	}
	
	/// <summary>
	/// Sets a value indicating whether this <see cref="csBoubleFollowTarget"/> is auto flip only.
	/// </summary>
	/// <value><c>true</c> if is auto flip only; otherwise, <c>false</c>.</value>
	public bool IsAutoFlipOnly
	{
		get{ return _isAutoFlipOnly; }
		set{ _isAutoFlipOnly = value; }
	}
	
	/// <summary>
	/// Sets a value indicating whether this <see cref="csBoubleFollowTarget"/> is relative position.
	/// </summary>
	/// <value><c>true</c> if is relative position; otherwise, <c>false</c>.</value>
	public bool IsRelativePosition
	{
		get{ return _isRelativePosition; }
		set{ _isRelativePosition = value; }
	}
	
	/// <summary>
	/// Gets or sets the offset eye y.
	/// </summary>
	/// <value>The offset eye y.</value>
	public float OffsetEyeY
	{
		get{ return _offsetEyeY; }
		set{ _offsetEyeY = value; }
	}

	/// <summary>
	/// Sets a value indicating whether this <see cref="csBoubleFollowTarget"/> is auto flip BG image.
	/// </summary>
	/// <value><c>true</c> if is auto flip BG image; otherwise, <c>false</c>.</value>
	public bool IsAutoFlipBGImage
	{
		get { return _isAutoFlipBGImage; }
		set { _isAutoFlipBGImage = value; }
	}

	public bool IsLeftNow
	{
		get { return _isLeftNow; }
	}

	public bool IsOnlyRight
	{
		get { return _isOnlyRight; }
		set { _isOnlyRight = value; }
	}

	void Awake()
	{
		if(_camPerspective == null)
		{
			// When no cameras are assigned, both fall back to the object tagged MainCamera, so the
			// same camera serves for world and screen conversion.
			_camPerspective = ((GameObject)GameObject.FindGameObjectWithTag("MainCamera")).GetComponent<Camera>();
		}

		if(_camOrthographic == null)
		{
			_camOrthographic = ((GameObject)GameObject.FindGameObjectWithTag("MainCamera")).GetComponent<Camera>();
		}

	}

	void Update () 
	{
		// Positions set by setForFramePosition with isDontFixPos stay exactly as placed. There is
		// no following and no clamping to the screen.
		if (_isDontFixPos) {
			return;
		}

		// In 2D mode Update never moves the bubble. Placement comes only from the explicit set
		// calls.
		if(!_is2DMode)
		{
			if( !IsAuto && !_isDontFixPos)
			{
				// Fixed placement: each frame only pulls the bubble back inside the screen bounds.
				fixVisiblePosition();
			}
			else
			{
				if(_targetObj != null)
				{
					if (_isAutoFlipOnly)
						setFlipSprite ();
					else
						setPosition ();
				}
				else
				{
					// With no target in auto mode, the bubble snaps to local x = 0.
					csAssistFunc.LocalTransformSetX(this.gameObject.transform, 0f);
				}
			}
		}
	
	}

	/// <summary>
	/// Sets for heroine.
	/// </summary>
	/// <param name="heroineBoubleOffset">Heroine bouble offset.</param>
	/// <param name="followHeroinePos">Follow heroine position.</param>
	/// <param name="isFlipOn">If set to <c>true</c> is flip on.</param>
	public void setForHeroine(Vector2 heroineBoubleOffset, Vector3 followHeroinePos, bool isFlipOn)
	{
		this._isDontFixPos = false;
		// The order matters in these setters: flags and the target are assigned before the
		// position call that reads them.
		OffsetEyeY= 0f;
		Offset = heroineBoubleOffset;
		TargetObj = null;

		IsAuto = false;
		IsAutoFlipOnly = false;
		IsRelativePosition = false;
		IsAutoFlipBGImage = isFlipOn;
		
		set2DRootPosition(followHeroinePos);
	}

	/// <summary>
	/// Sets for on target and position.
	/// </summary>
	/// <param name="targetObj">Target object.</param>
	/// <param name="framePosition">Frame position.</param>
	/// <param name="isFlipOn">If set to <c>true</c> is flip on.</param>
	public void setForOnTargetAndPosition(GameObject targetObj, Vector2 framePosition, bool isFlipOn)
	{
		this._isDontFixPos = false;
		OffsetEyeY= 0f;
		TargetObj = targetObj;
		IsAutoFlipBGImage = isFlipOn;
		// Places the bubble from the target once, then overrides x and y with framePosition. From
		// then on, Update only flips it toward the target.
		setPosition();
		
		csAssistFunc.LocalTransformSetXAndY(gameObject.transform, framePosition.x, framePosition.y);

		IsAuto = true;
		IsAutoFlipOnly = true;
		IsRelativePosition = false;
	}

	/// <summary>
	/// Sets for on target and relative position.
	/// </summary>
	/// <param name="targetObj">Target object.</param>
	/// <param name="offset">Offset.</param>
	/// <param name="offsetEyeY">Offset from object's eye.</param>
	/// <param name="isFlipOn">If set to <c>true</c> is flip on.</param>
	public void setForOnTargetAndRelativePosition(GameObject targetObj, Vector2 offset, float offsetEyeY, bool isFlipOn)
	{
		this._isDontFixPos = false;
		Offset = offset;
		TargetObj = targetObj;
		IsAutoFlipBGImage = isFlipOn;

		// setPosition reads _isRelativePosition, which is still the previous value at this point.
		// The relative eye offset therefore takes effect from the next Update.
		setPosition();

		IsAuto = true;
		IsAutoFlipOnly = false;
		IsRelativePosition = true;
		OffsetEyeY = offsetEyeY;
	}
	
	/// <summary>
	/// Sets for on target.
	/// </summary>
	/// <param name="targetObj">Target object.</param>
	/// <param name="isFlipOn">If set to <c>true</c> is flip on.</param>
	public void setForOnTarget(GameObject targetObj, bool isFlipOn)
	{
		this._isDontFixPos = false;
		OffsetEyeY= 0f;
		TargetObj = targetObj;
		IsAutoFlipBGImage = isFlipOn;

		setPosition();
		
		IsAuto = true;
		IsAutoFlipOnly = false;
		IsRelativePosition = false;
	}

	/// <summary>
	/// Sets for frame position.
	/// </summary>
	/// <param name="framePosition">Frame position.</param>
	/// <param name="isFlipOn">If set to <c>true</c> is flip on.</param>
	public void setForFramePosition(Vector2 framePosition, bool isFlipOn, bool isDontFixPos)
	{
		this._isDontFixPos = isDontFixPos;
		OffsetEyeY = 0f;
		TargetObj = null;
		IsAuto = false;
		IsAutoFlipOnly = false;
		IsRelativePosition = false;
		IsAutoFlipBGImage = isFlipOn;

		csAssistFunc.LocalTransformSetXAndY(gameObject.transform, framePosition.x, framePosition.y);
	}

	/// <summary>
	/// Sets the position.
	/// </summary>
	public void setPosition()
	{
		if(_is2DMode)
		{
			// In 2D mode this overload reads the target position but does not move the bubble.
			// _targetObj must still be non-null.
			Vector3 targetPos = _targetObj.transform.position;
		}
		else
		{
			setPosition(true);
		}
	}
	
	/// <summary>
	/// Sets the position.
	/// </summary>
	public void setPosition(bool isFlipOneTime)
	{
		Vector3 targetPos = _targetObj.transform.position;

		if(_isRelativePosition)
		{
			// The eye offset is scaled by 0.003125 (1/320) into world units, for example 160
			// becomes 0.5.
			targetPos.y = targetPos.y + (_offsetEyeY * 0.003125f);
		}
		
		//スクリーン座標に直す
		Vector3 targetScreenPos = _camPerspective.WorldToScreenPoint(targetPos);
		
		setPosition(targetScreenPos, isFlipOneTime);
	}
	
	/// <summary>
	/// Sets the position for 2D mode.
	/// </summary>
	public void set2DRootPosition(Vector3 targetPos)
	{
		if(csOrientChekcer.IsPortrait)
		{
			if(csOrientChekcer.isNarrowView())
			{
				// In portrait mode the point is rescaled before projection: either by the current
				// orientation scale, or by the ratio kSC_HEIGHT/kSC_WIDTH.
				targetPos *= csOrientObj.currentScale;
			}
			else
			{
				float baseScale = C.kSC_HEIGHT  / C.kSC_WIDTH;  
				targetPos *= baseScale;
			}
		}

		Vector3 targetScreenPos = _camOrthographic.WorldToScreenPoint( targetPos );
		// Keeps the original z rather than the projected depth for the screen-to-world conversion
		// that follows.
		targetScreenPos.z = targetPos.z;
		setPosition(targetScreenPos);
	}
	
	/// <summary>
	/// Sets the position for 2D mode.
	/// </summary>
	/// <param name="targetScreenPos">Target screen position.</param>
	public void setPosition(Vector3 targetScreenPos)
	{
		setPosition(targetScreenPos, true);
	}

	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="targetScreenPos">Target screen position.</param>
	/// <param name="isAutoFlipEnable">If set to <c>true</c> is auto flip enable.</param>
	public void setPosition(Vector3 targetScreenPos, bool isAutoFlipEnable)
	{
		float WIDTH = csOrientChekcer.ShareInstance<csOrientChekcer>().Width;
		float HEIGHT = csOrientChekcer.ShareInstance<csOrientChekcer>().Height;
		
		Vector3 oldPosition = this.gameObject.transform.localPosition;
		float oldZ = oldPosition.z;
		bool isLefterOrRighter = false;
		
		if(isAutoFlipEnable)
		{
			// The flip is reset first, so a bubble that is not flipped again below always ends up
			// facing right.
			_spriteBG.flip = UIBasicSprite.Flip.Nothing;
			csAssistFunc.RotationformSetY(this._texBG.transform, 0f);
		}
		
		if(!_isRelativePosition)
		{
			float positionOffset = 0f;
			if(csOrientChekcer.IsPortrait)
			{
				// Threshold for facing: the screen centre plus 200 design pixels scaled to the
				// real width, reduced to two thirds in portrait. A target left of this line makes
				// the bubble face left.
				positionOffset = (200f * (WIDTH / C.kSC_WIDTH) * 0.6666f);
			}
			else
			{
				positionOffset = (200f * (WIDTH / C.kSC_WIDTH));
			}
			
			if(isLefterOrRighter = (targetScreenPos.x < (WIDTH / 2f) + positionOffset))
			{
				if(isAutoFlipEnable)
					_isLeftNow = true;
			}
			else
			{
				if(isAutoFlipEnable)
					_isLeftNow = false;
			}
			
		}
		else
		{
			// In relative mode the facing comes only from the sign of Offset.x, and it is set even
			// when auto flip is off.
			_isLeftNow = (Offset.x > 0f);
		}

		if (_isOnlyRight) {
			// When only-right is set, _isLeftNow is forced to true. That is the state which flips
			// the background image.
			_isLeftNow = true;	
		}
		
		if(_isAutoFlipBGImage)
		{
			//背景画像を反転
			if(_isLeftNow)
			{
				_spriteBG.flip = UIBasicSprite.Flip.Horizontally;
				csAssistFunc.RotationformSetY(this._texBG.transform, 180f);
			}
			else
			{
				_spriteBG.flip = UIBasicSprite.Flip.Nothing;
				csAssistFunc.RotationformSetY(this._texBG.transform, 0f);
			}
		}

		Vector3 worldTargetPos = _camOrthographic.ScreenToWorldPoint(targetScreenPos);

		//吹き出しを移動
		this.gameObject.transform.position = worldTargetPos;
		
		//オフセットを計算して移動
		Vector2 offset = _offset;
		
		float fixX = offset.x;
		float fixY = offset.y;

		if(!_is2DMode && _isAuto)
		{
			Vector3 camTmpPos;
			// Perspective correction applies only while the camera's local z is above -680. The
			// offset is scaled by (−z − 202)/478 and the difference is added back. For example, at
			// z = −680 the factor is 1 and the offset is unchanged.
			if (((camTmpPos = _camPerspective.transform.localPosition).z) > -680f) {

				float base_cam_face = 478f;
				float base_face_z = -camTmpPos.z + -202f;
				
				float fix_x = offset.x;
				float fix_y = offset.y;
				
				float fix_at_x = fix_x * base_face_z / base_cam_face;
				float fix_at_y = fix_y * base_face_z / base_cam_face;
				
				fixX = offset.x + (offset.x - fix_at_x);
				fixY = offset.y + (offset.y - fix_at_y);
			}

			
		}
		
		if(!_isRelativePosition)
		{
			if(!_isLeftNow)
			{
				// Mirrors the x offset so that the bubble sits on the side it faces.
				fixX = -fixX;
			}
		}

		// Moves relative to the position just taken from the world point, and keeps the previous
		// local z.
		this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x + fixX, this.gameObject.transform.localPosition.y + fixY, oldZ);
		
		// Every placement ends by being clamped on screen.
		fixVisiblePosition();
	}


	/// <summary>
	/// フリップだけして位置を決めない.
	/// </summary>
	public void setFlipSprite()
	{
		//ターゲットの位置
		Vector3 targetPos = _targetObj.transform.position;
		
		//スクリーン座標に直す
		Vector3 targetScreenPos = _camPerspective.WorldToScreenPoint( targetPos );
		
		setFlipSprite( targetScreenPos, true );
	}
	
	/// <summary>
	/// フリップだけして位置を決めない.
	/// </summary>
	/// <param name="targetScreenPos">Target screen position.</param>
	/// <param name="isAutoFlipEnable">If set to <c>true</c> is auto flip enable.</param>
	private void setFlipSprite(Vector3 targetScreenPos, bool isAutoFlipEnable)
	{
		float WIDTH = csOrientChekcer.ShareInstance<csOrientChekcer>().Width;
		float HEIGHT = csOrientChekcer.ShareInstance<csOrientChekcer>().Height;
		
		Vector3 oldPosition = this.gameObject.transform.position;
		Vector3 oldScreenPos = _camOrthographic.WorldToScreenPoint( oldPosition );

		_spriteBG.flip = UIBasicSprite.Flip.Nothing;
		csAssistFunc.RotationformSetY(this._texBG.transform, 0f);

		// Flip-only mode: the bubble faces left when it sits to the right of the target, comparing
		// screen positions from the two cameras.
		if( 0  < oldScreenPos.x - targetScreenPos.x )
		{
			if( isAutoFlipEnable )
				_isLeftNow = true;
		}
		else
		{
			if( isAutoFlipEnable )
				_isLeftNow = false;
		}
	
		if( _isOnlyRight ) {
			_isLeftNow = true;	
		}	

		if( _isAutoFlipBGImage)
		{
			//背景画像を反転
			if( _isLeftNow )
			{
				_spriteBG.flip = UIBasicSprite.Flip.Horizontally;
				csAssistFunc.RotationformSetY(this._texBG.transform, 180f);
			}
			else
			{
				_spriteBG.flip = UIBasicSprite.Flip.Nothing;
				csAssistFunc.RotationformSetY(this._texBG.transform, 0f);
			}
		}
	}

	/// <summary>
	/// Fixes the visible position.
	/// </summary>
	private void fixVisiblePosition()
	{
		//フレームがなんかはみ出てたら調整
		Vector3 bubblePos = this.gameObject.transform.localPosition;

		// Measures whichever background is in use: the texture when it is enabled, otherwise the
		// sprite.
		float frameSpriteHalfWidth = !_texBG.enabled ? _spriteBG.width/2f : _texBG.width/2f;
		float frameSpriteHalfHeight = !_texBG.enabled ? _spriteBG.height/2f : _texBG.height/2f;

		float screenHalfWidth = C.kSC_WIDTH/2f;
		float screenHalfHeight = C.kSC_HEIGHT/2f;

		float movement_height;
		switch (C.kPROJECT) {
		case C.PROJECT.THIEF:
			// The lower edge is raised by a fixed margin for each project. The upper edge always
			// uses the full half height.
			movement_height = screenHalfHeight - 85f;
			break;
		case C.PROJECT.DETECT2:
			movement_height = screenHalfHeight - 100f;
			break;
		case C.PROJECT.SUMATORI:
			movement_height = screenHalfHeight - 88f;
			break;
		default:
			movement_height = screenHalfHeight;
			break;
		}
		
		// A left overflow takes priority. A frame wider than the screen gets only its left edge
		// fixed.
		if(bubblePos.x - frameSpriteHalfWidth < -screenHalfWidth)
		{

			bubblePos.x = -screenHalfWidth + frameSpriteHalfWidth;
		}
		else if(bubblePos.x + frameSpriteHalfWidth > screenHalfWidth)
		{
			bubblePos.x = screenHalfWidth - frameSpriteHalfWidth;
		}

		if(bubblePos.y - frameSpriteHalfHeight < -movement_height)
		{
			bubblePos.y = -movement_height + frameSpriteHalfHeight;
		}
		else if(bubblePos.y + frameSpriteHalfHeight > screenHalfHeight)
		{
			bubblePos.y = screenHalfHeight - frameSpriteHalfHeight;
		}

		this.gameObject.transform.localPosition = bubblePos;
	}

	/// <summary>
	/// Shakes the message.
	/// </summary>
	public void shakeMessage()
	{
		// Following is paused while the shake runs, so Update does not fight the tween. evEnd
		// turns it back on.
		this.enabled = false;
		iTweenManager.Stop( this.gameObject );
		
		float time = 0.2f;
		float delay = 0f;
		iTween.EaseType easeType = iTween.EaseType.linear;
		iTween.LoopType loopType = iTween.LoopType.none;

		//シェイク
		
		Hashtable ht = iTween.Hash( "x", 0.1f, "y",  0.1f, "time", time, "delay", delay, "easetype", easeType, 
		                                   "loopType", loopType, "oncomplete","evEnd", "oncompletetarget",this.gameObject);

		iTween.ShakePosition(this.gameObject, ht);
	}

	/// <summary>
	/// Shakes the rest.
	/// </summary>
	public void shakeRest()
	{
		this.enabled = true;
	}

	private void evEnd()
	{
		iTweenManager.Stop( this.gameObject );
		this.enabled = true;
	}
}
