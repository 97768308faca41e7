/*
 * Lets the player drag or tap a handle to slide the option panel _objTarget sideways. The panel
 * moves between its starting local x (closed) and that x plus W_OPTION_OPEN (open). Each frame,
 * Update reads the mouse in NGUI coordinates and makes the panel follow the pointer while a drag
 * that began on this collider is held. On release it toggles the panel for a tap, or opens or
 * closes it by the last drag direction. Opening and closing run an eased tween that reports
 * progress through evUpdate and completion through evEnd; the open ratio goes to the menu and
 * volume-mode changes go to evOptionChangeMode listeners.
 */
using UnityEngine;
using System.Security.Cryptography;

public class csStoryOptionTouch : MonoBehaviour 
{
	[SerializeField] csStoryOptionMenu _optionMenu;
	[SerializeField] Camera _camera;
	[SerializeField] GameObject _objTarget;
	[SerializeField] float ANIM_DURATION = 0.8f;
	[SerializeField] float W_OPTION_OPEN = 912.0f;
	
	BoxCollider _colider;

	Vector2 _offset;
	Vector2 _position; //fix NGUI Problem at 2013 08 19
	Vector2 _startTouchPos;
	Vector2 _touchPos;
	Vector2 _touchLastPos;
	bool _isTouch;

	TouchDirection _touchDir;

	float _totalMove;

	float _lastPosAmount = -1.0f;
	
	bool _isOpen;

	public bool IsOpen
	{
		// Counts as open while a drag is in progress, even if the panel itself is closed.
		get{ return _isOpen || _isTouch; }
	}
	
	enum TouchDirection
	{
		Left = 0,
		Right
	}
	
	void Start()
	{
		_colider = gameObject.GetComponent<BoxCollider>();
		_offset = _objTarget.transform.localPosition;
		_touchLastPos = Vector2.zero;
		_isOpen = false;
	}

	void Update()
	{
		if ( _optionMenu != null )
		{
			// While the story blocks touches, the panel is closed and no input is read.
			if ( !_optionMenu.TouchEnabled() )
			{
				evClose();
				return;
			}
		}
		
		if ( _camera == null )
		{
			_camera = C.MAINCAMERA();
		}

		if ( Input.GetMouseButtonDown( 0 ) )
		{
			_startTouchPos = _touchLastPos = csAssistFunc.ConvertMouseToNGUI( _camera );
			_position = _objTarget.transform.localPosition;
			
			// A drag only starts when the press lands on this object's collider; _totalMove then
			// measures how far it travels.
			_isTouch = csTouchManager.checkHitCheckAtCollider( _colider );
			_totalMove = 0.0f;
		}	

		if ( _isTouch )
		{
			if ( Input.GetMouseButton( 0 ) )
			{
				Vector2 current = csAssistFunc.ConvertMouseToNGUI( _camera );
				_touchPos = current;

				UpdateTouchDirection( _touchLastPos, current );
				
				_touchLastPos = current;
				
				// Dragging a closed panel already switches listeners to Option volume mode.
				if ( !_isOpen)
				{
					if ( evOptionChangeMode != null )
					{
						evOptionChangeMode( csSoundManager.BGMVolumeMode.Option );
					}
				}		
			}
			else if ( Input.GetMouseButtonUp( 0 ) )
			{
				_startTouchPos = Vector2.zero;
				_isTouch = false;
				
				// Less than 0.1 world units of travel counts as a tap.
				if ( _totalMove < 0.1f )
				{
					evTouch();
				}
				else
				{
					switch( _touchDir )
					{
					case TouchDirection.Left:
						evClose();
						break;
					case TouchDirection.Right:
						evOpen();
						break;
					}
				}
			}
		}
		
		UpdateTransform();
		UpdatePosAmount();
	}

	void UpdateTouchDirection( Vector2 last, Vector2 now )
	{
		// The NGUI-space step is scaled by a third of the screen width, and steps below 2 keep the
		// previous direction. With a 1080-pixel screen the factor is 360, so a step of 0.005 gives
		// 1.8 and is ignored. A positive result means the pointer moved left.
		float add = ( last.x - now.x ) * ( Screen.width / 3.0f );
		
		if( Mathf.Abs( add ) < 2.0f ) return;
				
		if ( 0 < add )
			_touchDir = TouchDirection.Left;
		else
			_touchDir = TouchDirection.Right;
	}

	void UpdatePosAmount()
	{
		// The amount is 0 when closed and 1 when fully open. _lastPosAmount starts at -1, so the
		// first frame always reports.
		float amount = ( _objTarget.transform.localPosition.x - _offset.x ) / W_OPTION_OPEN;
		
		if (_lastPosAmount != amount)
		{
			if ( _optionMenu != null )
			{
				_optionMenu.UpdatePosAmount( amount );
			}
			_lastPosAmount = amount;
		}
	}
	
	void UpdateTransform()
	{
		if ( _isTouch )
		{
			Vector3 pos = _objTarget.transform.position;
			float prev = pos.x;
			
			// The pointer x is applied in world space, then clamped in local space to the closed
			// and open limits.
			pos.x = _touchPos.x;			
			_objTarget.transform.position = pos;

			Vector3 local = _objTarget.transform.localPosition;
			
			if ( local.x < _offset.x )
				local.x = _offset.x;
			
			if ( _offset.x + W_OPTION_OPEN < local.x )
				local.x = _offset.x + W_OPTION_OPEN;
			
			_objTarget.transform.localPosition = local;			
			
			_totalMove += Mathf.Abs( prev - _objTarget.transform.position.x );
		}
	}
	
	public delegate void OptionChangeMode(csSoundManager.BGMVolumeMode mode);
	public event OptionChangeMode evOptionChangeMode;
	
	public void evTouch()
	{
		if ( _isOpen )
		{
			evClose();
		}
		else
		{
			evOpen();
		}
	}
	
	public void evClose()
	{
		_isOpen = false;
		
		float ratio = ( _objTarget.transform.localPosition.x - _offset.x ) / W_OPTION_OPEN;
		// An already closed panel gets no tween and no Default mode event. Duration scales with
		// the distance left: with the default 0.8, closing from ratio 0.25 takes 0.8 × 0.25 = 0.2
		// s, while opening from there takes 0.8 × 0.75 = 0.6 s.
		if ( 0.0f < ratio )
		{
			float time = ANIM_DURATION * ratio;
			float delay = 0.0f;
		
			// The tween drives evUpdate from the current ratio to 0 with easeOutExpo, then calls
			// evEnd on this object.
			iTweenManager.PlayWithHashTable( ratio, 0.0f, time, delay, "evUpdate", "easeOutExpo", gameObject, "evEnd", gameObject );
			
			if ( evOptionChangeMode != null )
			{
				evOptionChangeMode( csSoundManager.BGMVolumeMode.Default );
			}

			UpdatePosAmount();
		}
	}
	
	public void evOpen()											
	{
		_isOpen = true;
		
		float ratio = ( _objTarget.transform.localPosition.x - _offset.x ) / W_OPTION_OPEN;

		float time = ANIM_DURATION * ( 1.0f - ratio );
		float delay = 0.0f;
		
		iTweenManager.PlayWithHashTable( ratio, 1.0f, time, delay, "evUpdate", "easeOutExpo", gameObject, "evEnd", gameObject );
		
		if ( evOptionChangeMode != null )
		{
			evOptionChangeMode( csSoundManager.BGMVolumeMode.Option );
		}

		UpdatePosAmount();
	}

	/// <summary>
	/// Maps tween progress v back to a local x between the closed and open positions.
	/// </summary>
	void evUpdate( float v )
	{
		Vector3 pos = _objTarget.transform.localPosition;
		_position.x = pos.x = _offset.x + ( W_OPTION_OPEN * v );
		_objTarget.transform.localPosition = pos;

	}
	
	void evEnd()
	{
		// The tutorial check only runs when a tween ends with the panel open.
		if ( _isOpen )
		{
			//event check
		  	csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Option, string.Empty);			
		}
	}
}
