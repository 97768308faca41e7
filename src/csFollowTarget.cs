/*
 * Keeps this object beside a target object every frame, in the editor as well as in play, and
 * mirrors a background sprite horizontally according to which side of the camera or origin the
 * target is on. Update picks the world-space or local-space path by isLocalPosition. Both paths
 * copy the target position, shift x or y by the chosen side, pick a flip, add _offset.y and then
 * may put back this object's own y. In world space the side shift is _offset; in local space it is
 * half the widget size, with _offset.x added afterwards by arrow direction.
 */
using UnityEngine;

[ExecuteInEditMode]
public class csFollowTarget : MonoBehaviour 
{
	/// <summary>
	/// Chooses the axis and direction of the shift: Right and Left move x, Top and Bottom move y,
	/// and Center leaves the target position as it is.
	/// </summary>
	enum TargetPos {
		Top,
		Right,
		Left,
		Bottom,
		Center
	}

	//おいたい指定オブジェクト
	[SerializeField] private GameObject _targetObj;

	/// <summary>
	/// Its flip is set on every update by both paths, so a flip set elsewhere is overwritten.
	/// </summary>
	[SerializeField] private UISprite _spriteBG;
	/// <summary>
	/// Only the local path reads this, for half its width or height.
	/// </summary>
	[SerializeField] private UIWidget _widget;
	/// <summary>
	/// Only read when auto flip and perspective are both on and the side is Right or Left.
	/// </summary>
	[SerializeField] private UICamera _camPerspective;
	[SerializeField] private TargetPos _targetPos = TargetPos.Center;
	[SerializeField] private Vector2 _offset = Vector2.zero;
	/// <summary>
	/// When true, every y change made below is discarded and this object keeps its current y.
	/// </summary>
	[SerializeField] private bool _isIgnorePosY = true;
	[SerializeField] private bool _isAutoFlipOn = true;
	[SerializeField] private bool _isSpriteArrowRight = true;
	[SerializeField] private bool _isPerspective = true;
	/// <summary>
	/// Local positions are relative to each object's own parent, so the local path compares values
	/// in different frames unless the objects share a parent.
	/// </summary>
	[SerializeField] private bool isLocalPosition = true;

	public GameObject TargetObj {
		set { _targetObj = value; }
		get { return _targetObj; } 
	}

	/// <summary>
	/// Without a target there is nothing to follow, so in play mode the component removes itself
	/// at Start instead of failing every frame in Update; in edit mode Update waits for a target.
	/// </summary>
	void Start()
	{
		if( _targetObj == null && Application.isPlaying )
		{
			Destroy( this );
		}
	}

	void Update()
	{
		if( _targetObj == null )
		{
			return;
		}

		if( isLocalPosition )
		{
			updateFromLocalPosition();
		}
		else
		{
			updateFromPosition();
		}
	}

	void updateFromPosition()
	{
		Vector3 tmpPos = _targetObj.transform.position;
		// Stays false for Top, Bottom and Center, and whenever auto flip is off, so those cases
		// always take the second flip branch.
		bool isArrowRight = false;
		_spriteBG.flip = UISprite.Flip.Nothing;

		switch( _targetPos )
		{
		case TargetPos.Right:
			if( _isAutoFlipOn )
			{
				if( _isPerspective )
				{
					// Example: target x 2 and camera x 5 give true, so with Right the object moves
					// to 2 + _offset.x.
					isArrowRight = ( tmpPos.x < _camPerspective.transform.position.x );
				}
				else
				{
					// Without perspective the world origin takes the camera's place as the
					// dividing line.
					isArrowRight = ( tmpPos.x < 0.0f );
				}
				
				if( isArrowRight )
				{
					tmpPos.x = tmpPos.x + _offset.x;
				}
				else
				{
					tmpPos.x = tmpPos.x - _offset.x;
				}
			}
			else
			{
				// With auto flip off, Right always subtracts _offset.x.
				tmpPos.x = tmpPos.x - _offset.x;
			}
			break;
		case TargetPos.Left:
			if( _isAutoFlipOn )
			{
				if( _isPerspective )
				{
					isArrowRight = ( tmpPos.x < _camPerspective.transform.position.x );
				}
				else
				{
					isArrowRight = ( tmpPos.x < 0.0f );
				}

				if( isArrowRight )
				{
					tmpPos.x = tmpPos.x - _offset.x;
				}
				else
				{
					tmpPos.x = tmpPos.x + _offset.x;
				}
			}
			else
			{
				tmpPos.x = tmpPos.x + _offset.x;
			}
			break;
		case TargetPos.Top:
			// The y offset is added again after the switch, so with _offset.y 10 Top ends at
			// target y (y - 10 + 10) and Bottom at y + 20.
			tmpPos.y = tmpPos.y - _offset.y;
			break;
		case TargetPos.Bottom:
			tmpPos.y = tmpPos.y + _offset.y;
			break;
		case TargetPos.Center:
			break;
		// Only reached by a value outside the enum, for example a cast integer; this object's own
		// position is then kept.
		default:
			tmpPos = this.gameObject.transform.position;
			break;
		}

		// The sprite is mirrored when isArrowRight equals _isSpriteArrowRight and left unmirrored
		// when they differ.
		if( isArrowRight )
		{
			if( _isSpriteArrowRight )
			{
				_spriteBG.flip = UISprite.Flip.Horizontally;
			}
			else
			{
				_spriteBG.flip = UISprite.Flip.Nothing;
			}
		}
		else
		{
			if( _isSpriteArrowRight )
			{
				_spriteBG.flip = UISprite.Flip.Nothing;
			}
			else
			{
				_spriteBG.flip = UISprite.Flip.Horizontally;
			}
		}
		
		// Added for every side, including Center.
		tmpPos.y = tmpPos.y + _offset.y;
		
		if( _isIgnorePosY )
		{
			// Overrides every y change above, including the Top and Bottom shifts.
			tmpPos.y = this.gameObject.transform.position.y;
		}
		
		this.gameObject.transform.position = tmpPos;
	}
	
	void updateFromLocalPosition()
	{
		Vector3 tmpPos = _targetObj.transform.localPosition;
		bool isArrowRight = false;
		_spriteBG.flip = UISprite.Flip.Nothing;

		switch( _targetPos )
		{
		case TargetPos.Right:
			if( _isAutoFlipOn )
			{
				if( _isPerspective )
				{
					isArrowRight = ( tmpPos.x < _camPerspective.transform.localPosition.x );
				}
				else
				{
					isArrowRight = ( tmpPos.x < 0.0f );
				}

				if( isArrowRight )
				{
					// Example: width 200, target x 50 and arrow right give 50 + 100 = 150, before
					// _offset.x is applied below.
					tmpPos.x = tmpPos.x + ( _widget.width * 0.5f );
				}
				else
				{
					tmpPos.x = tmpPos.x - ( _widget.width * 0.5f );
				}
			}
			else
			{
				tmpPos.x = tmpPos.x - ( _widget.width * 0.5f );
			}
			break;
		case TargetPos.Left:
			if( _isAutoFlipOn )
			{
				if( _isPerspective )
				{
					isArrowRight = ( tmpPos.x < _camPerspective.transform.localPosition.x );
				}
				else
				{
					isArrowRight = ( tmpPos.x < 0.0f );
				}
				
				if( isArrowRight )
				{
					tmpPos.x = tmpPos.x - ( _widget.width * 0.5f );
				}
				else
				{
					tmpPos.x = tmpPos.x + ( _widget.width * 0.5f );
				}
			}
			else
			{
				tmpPos.x = tmpPos.x + ( _widget.width * 0.5f );
			}
			break;
		case TargetPos.Top:
			// Uses half the widget height; _offset.y is added after the switch.
			tmpPos.y = tmpPos.y - ( _widget.height * 0.5f );
			break;
		case TargetPos.Bottom:
			tmpPos.y = tmpPos.y + ( _widget.height * 0.5f );
			break;
		case TargetPos.Center:
			break;
		default:
			tmpPos = this.gameObject.transform.localPosition;
			break;
		}

		if( isArrowRight )
		{
			// Unlike the world path, _offset.x is applied here for every side, Center included:
			// subtracted when the arrow is right, added otherwise.
			tmpPos.x = tmpPos.x - _offset.x;

			if( _isSpriteArrowRight )
			{
				_spriteBG.flip = UISprite.Flip.Horizontally;
			}
			else
			{
				_spriteBG.flip = UISprite.Flip.Nothing;
			}
		}
		else
		{
			tmpPos.x = tmpPos.x + _offset.x;

			if( _isSpriteArrowRight )
			{
				_spriteBG.flip = UISprite.Flip.Nothing;
			}
			else
			{
				_spriteBG.flip = UISprite.Flip.Horizontally;
			}
		}

		tmpPos.y = tmpPos.y + _offset.y;
		
		if( _isIgnorePosY )
		{
			tmpPos.y = this.gameObject.transform.localPosition.y;
		}
		
		this.gameObject.transform.localPosition = tmpPos;
	}
}
