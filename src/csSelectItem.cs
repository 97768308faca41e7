/*
 * Drives one answer button in a selection list: it shows its text, fades in, handles taps, and
 * plays a hide effect, while the owning csSelectObj decides what happens with the choice. setData
 * picks the item's Type and whether its collider takes taps, then showObj slides it in and fades
 * it in. The delay grows with _myIndex, so the items appear one after another. The _isAnimationing
 * flag and the label's alpha keep OnSelectItem from acting until the fade-in has finished.
 * Highlight state and background colour are set together through setBgColor.
 */
using UnityEngine;

public class csSelectItem : MonoBehaviour {
	public const string kSELECT_TYPE_NORMAL = "N";
	public const string kSELECT_TYPE_SECRET = "S";
	public const string kSELECT_TYPE_DONTSELECT = "D";
		
	public enum Type { Normal, Secret, DontSelect, Hide };
	/// <summary>
	/// Starts as Hide and is overwritten by every setData call.
	/// </summary>
	private Type _type = Type.Hide;
	
	[SerializeField]
	private csSelectObj _selectObj;
	[SerializeField]
	private UILabel _labelMessage;
	[SerializeField]
	private UISprite _spriteBG;
	[SerializeField]
	private byte _myIndex;
	
	/// <summary>
	/// Null when the item is hidden by setData(null).
	/// </summary>
	private SelectData _selectData;
	/// <summary>
	/// World position captured in Awake, so each show animation restarts from the same spot.
	/// </summary>
	private Vector3 _originPos = Vector3.zero;
	private bool _isHighlight;
	private bool _isAnimationing;
	
	public string Link {
		get {
			return _selectData.link;
		}
	}

	public string LocalId {
		get {
			return _selectData.localId;
		}
	}

	public string MasterId {
		get {
			return _selectData.masterId;
		}
	}

	public bool IsHighlight {
		get {
			return _isHighlight;
		}
	}
	
	public bool IsAnimationing {
		get {
			return _isAnimationing;
		}
	}

	void Awake()
	{
		// Captured before any tween moves the object, so repeated showObj calls do not drift
		// downward.
		_originPos = transform.position;
	}
	
	private void InitItems( string message ) {
		switch ( _type ) {
		case Type.Normal:
			setActive( true );
			break;
		case Type.Secret:
			setActive( true );
			break;
		case Type.DontSelect:
			setActive( true );
			break;
		case Type.Hide:
			setActive( false );
			break;
		}	
	}
	
	/// <summary>
	/// Resets the highlight before checking data, so a reused item always starts white. Null data
	/// hides the whole object. Otherwise "N" and "S" take taps, and "D" shows its text but has its
	/// collider off. Any other type string hides the label and disables the collider, yet the
	/// object stays active and still runs showObj.
	/// </summary>
	public void setData(SelectData data, int index) {
		_selectData = data;
		
		_isHighlight = false;
		setBgColor();

		if (data == null) {
			_type = Type.Hide;
			setLabel(string.Empty);
			NGUITools.SetActive(gameObject, false);
		} else {
			NGUITools.SetActive(gameObject, true);
			BoxCollider coll = gameObject.GetComponent<BoxCollider>();
			
			switch (_selectData.type)
			{
			case (kSELECT_TYPE_NORMAL):
			{
				coll.enabled = true;
				_type = Type.Normal;
				setLabel(_selectData.text);
				break;
			}
			case (kSELECT_TYPE_SECRET):
			{
				coll.enabled = true;
				_type = Type.Secret;
				setLabel(_selectData.text);
				break;
			}
			case (kSELECT_TYPE_DONTSELECT):
			{
				coll.enabled = false;
				_type = Type.DontSelect;
				setLabel(_selectData.text);
				break;
			}
			default:
			{
				coll.enabled = false;
				_type = Type.Hide;
				setLabel(string.Empty);
				break;
			}
			}
		
			showObj(index);
		}
	}
	
	private void setLabel(string message) {
		_labelMessage.text = message;
	}
	
	/// <summary>
	/// White when not highlighted, a fixed tint when highlighted. Both colours are fully opaque.
	/// </summary>
	public void setBgColor() {
		if (!_isHighlight)
		{
			_spriteBG.color = new Color(1.000f, 1.000f, 1.000f, 1.000f);
		}
		else
		{
			_spriteBG.color = new Color( 224.0f/255.0f, 193.0f/255.0f, 161.0f/255.0f, 1.000f );
		}
	}

	/// <summary>
	/// Turns the background white only if the item was highlighted, then clears the flag.
	/// </summary>
	public void resetStatsAndColorAni()
	{
		if (_isHighlight)
		{
			_spriteBG.color = new Color(1.000f, 1.000f, 1.000f, 1.000f);
		}

		_isHighlight = false;
	}

	void setActive(bool isActive) {
		NGUITools.SetActiveChildren(gameObject, isActive);
	}
	
	/// <summary>
	/// Returns early while the item is still animating in, while the owner is not waiting for a
	/// choice or has already got one, and while the label is not yet fully faded in. The first tap
	/// clears other highlights, highlights this item and starts the owner's highlight animation
	/// before reporting. A tap on an item that is already highlighted just reports it again.
	/// </summary>
	public void OnSelectItem() {
		if (_isAnimationing)
		{
			return;
		}

		if(_selectObj.IsWaitForSelect == false || this._selectObj.IsSelected == true) {
			return;
		}
		
		if(_labelMessage.alpha < 1.0f) {
			return;
		}

		if (_isHighlight)
		{
			_selectObj.OnSelectItem( this );
		}
		else
		{
			_selectObj.OnResetHighlightItems();
			
			this._isHighlight = true;
			this.setBgColor();

			_selectObj.OnSetHighlightAnimation(); //선택 애니메이션 띄우기
			_selectObj.OnSelectItem( this );
		}
	}
	
	/// <summary>
	/// Hides both graphics, snaps back to the origin and starts a 0.2 s drop of 0.015 with a fade
	/// from 0 to 1. For example, _myIndex 3 gives a 0.3 s delay. finishedShowAni clears
	/// _isAnimationing at the end.
	/// </summary>
	private void showObj(int index) {
		_isAnimationing = true;

		this.updateBgAlpha( 0.0f );
		this.updateLbAlpha( 0.0f );
		
		float moveMotionDelay = 0.1f * this._myIndex;

		Vector3 targetPos = this._originPos;
		targetPos.y += -0.015f;
		this.transform.position = this._originPos;
		iTweenManager.MoveAddY( -0.015f, 0.2f, moveMotionDelay, this.gameObject, "linear");
		iTweenManager.PlayWithHashTable(
					0.0f, 1.0f, 0.2f, moveMotionDelay,
					"updateAlpha", 
					"linear", 
					gameObject,
					"finishedShowAni",
					gameObject
			);
	}

	
	/// <summary>
	/// For the chosen item, the owner's shared effect sprite is moved to this item's height at
	/// scale 1. It then grows to 1.7 by 1.3 and fades out over 1 s, and FinishSelectEffectScale is
	/// called when the scale ends. Items that were not chosen drop 0.015 and fade out over 0.35 s,
	/// with no completion callback.
	/// </summary>
	public void hideObj(bool isSelected) {
		if (isSelected) {
			string easeMethod = "easeOutQuad";
			float time = 1.0f;
			
			csAssistFunc.LocalTransformSetY( _selectObj.SpriteSelectEffect.transform, transform.localPosition.y );
			csAssistFunc.ScaleformSetXAndY( _selectObj.SpriteSelectEffect.transform, 1.0f, 1.0f );
			_selectObj.SpriteSelectEffect.gameObject.SetActive( true );
			_selectObj.SpriteSelectEffect.color = new Color( 224.0f/255.0f, 193.0f/255.0f, 161.0f/255.0f, 0.5f );
			iTweenManager.ScaleTo( 1.7f, 1.3f, time, easeMethod, _selectObj.SpriteSelectEffect.gameObject, "FinishSelectEffectScale", gameObject );
			iTweenManager.PlayWithHashTable(
						1.0f, 0.0f, time,
						"updateAlpha", 
						easeMethod,
						_selectObj.SpriteSelectEffect.gameObject
				);
		}
		else {
			iTweenManager.MoveAddY(-0.015f, 0.35f, this.gameObject, "linear");
			iTweenManager.PlayWithHashTable(
						1.0f, 0.0f, 0.35f,
						"updateAlpha", 
						"linear", 
						gameObject
				);
		}
	}
		
	/// <summary>
	/// Sets alpha straight to zero with no tween or callback.
	/// </summary>
	public void hideObjNoAni() {	
		this.updateAlpha( 0.0f );
	}
	
	public void finishedShowAni() {
		_isAnimationing = false;
    }
	
	/// <summary>
	/// Second stage of the chosen item's exit: hides the effect sprite, then fades this item out
	/// over 0.2 s after a 0.2 s delay before calling FinishAnimation.
	/// </summary>
	public void FinishSelectEffectScale() {
		_selectObj.SpriteSelectEffect.gameObject.SetActive( false );
		iTweenManager.PlayWithHashTable(
					1.0f, 0.0f, 0.2f, 0.2f,
					"updateAlpha", 
					"linear",
					this.gameObject,
					"FinishAnimation",
					this.gameObject
				);
    }
	
	public void FinishAnimation() {
		_selectObj.FinishSelectEffectScale( this );
    }
	
	/// <summary>
	/// Used as the tween update target, so one value drives the background and label alpha
	/// together.
	/// </summary>
	private void updateAlpha( float val ) {
		this.updateBgAlpha( val );
		this.updateLbAlpha( val );
	}
	
	private void updateBgAlpha( float val ) {
		this._spriteBG.alpha = val;
	}
	
	private void updateLbAlpha( float val ) {
		this._labelMessage.alpha = val;
	}
}
