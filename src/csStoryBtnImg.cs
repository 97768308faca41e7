/*
 * Shows a story button as either a UITexture or a UISprite, each with its own title label, and
 * passes clicks on to _noticeTarget through SendMessage with BtnEvent as the argument. Setup
 * methods load the image, title and colour; the size methods resize the image, then match the
 * label and the BoxCollider on the sprite's GameObject to it. Showing and hiding work as in the
 * background image: one child is activated, alpha fades through iTweenManager when
 * _isAlphaAnimation is set, and deactivation waits for completeHideUpdate, which rechecks _isHide.
 */
using UnityEngine;

//-----------------------------------------------
// ストーリー再生時、ボタンイメージ（画像＆文字列）を管理しているクラス
//-----------------------------------------------

public class csStoryBtnImg : csStoryViewObjBase
{
	[SerializeField]
	GameObject		_noticeTarget;			// 押したときイベントを通知する対象

	[SerializeField]
	string			_messageUpdateToStory;	// 押したときイベントを通知する内容のメッセージ

	[SerializeField]
	UITexture		_tex			= null;	// 表示テクスチャ

	[SerializeField]
	UILabel			_labelTextureTitle;		// テクスチャレイヤの表示文字レイヤ

	[SerializeField]
	UISprite		_sprite			= null;	// 表示スプライト

	[SerializeField]
	UILabel			_labelSpriteTitle;		// スプライトレイヤの表示文字レイヤ

	/// <summary>
	/// Sent as the argument of the click message; it stays empty until the setter is used.
	/// </summary>
	string			_btnEvent		= string.Empty;


	public UITexture	Tex				{ get { return _tex; } }
	public UILabel		LabelTextureTitle{ get { return _labelTextureTitle; } }
	public UISprite		Sprite			{ get { return _sprite; } }
	public UILabel		LabelSpriteTitle{ get { return _labelSpriteTitle; } }
	public string		BtnEvent		{ get { return _btnEvent; } set{ _btnEvent = value; } }

	/// <summary>
	/// 表示用テクスチャ
	/// </summary>
	public Texture Texture()
	{
		return _tex.mainTexture;
	}

	/// <summary>
	/// アトラス取得
	/// </summary>
	public UIAtlas Atlas()
	{
		return _sprite.atlas;
	}

	/// <summary>
	/// アトラスのスプライト名取得
	/// </summary>
	public string SpriteName()
	{
		return _sprite.spriteName;
	}

	/// <summary>
	/// UITexturePixelPerfect用の初期テクスチャのセットアップ
	/// </summary>
	public void setTexture( Texture tex, string btnTitle, float r, float g, float b )
	{
		_tex.mainTexture	= tex;
		// The texture is sized to its image here, and setTextureSize can change that size later.
		_tex.MakePixelPerfect();
		_labelTextureTitle.text				= btnTitle;
		_labelTextureTitle.color			= new Color( r, g, b );

		// Starts at 0 when alpha animation is on, so the fade-in begins from invisible.
		if( !IsAlphaAnimation )
		{
			_tex.alpha	= 1.0f;
		}
		else
		{
			_tex.alpha	= 0.0f;
		}
	}

	/// <summary>
	/// UITexturePixelPerfect用のテクスチャサイズのセットアップ
	/// </summary>
	public void setTextureSize( int w, int h )
	{
		// Only (0, 0) means native size; any other pair is applied as given, so (0, 50) sets width
		// 0 and height 50.
		if( w == 0 && h == 0 )
		{
			_tex.MakePixelPerfect();
		}
		else
		{
			_tex.width  = w;
			_tex.height = h;
		}
		// The title label copies the final size so that its area matches the image.
		_labelTextureTitle.width	= _tex.width;
		_labelTextureTitle.height	= _tex.height;


		// もし当たり判定が入っていたらコレクションのサイズを同期する
		GameObject	targetObj = _sprite.gameObject;
		// The collider is taken from the sprite's GameObject even in this texture path, and its
		// depth is 0.
		if( targetObj != null )
		{
			BoxCollider	boxCollider = targetObj.GetComponent<BoxCollider>();
		
			if( boxCollider != null )
			{
				boxCollider.size = new Vector3( _tex.width, _tex.height, 0 );
				Debug.Log( "collider:" + targetObj.name + ",boxcollidersize:" + boxCollider.size + ",_sprite w:" + _tex.width + ",_sprite.h:" + _tex.height );
			}
		}
	}
	
	/// <summary>
	/// 初期スプライトのセットアップ
	/// </summary>
	public void setSprite( UIAtlas atlas, string spriteName, string btnTitle, float r, float g, float b )
	{
		_sprite.atlas						= atlas;
		_sprite.spriteName					= spriteName;
		_labelSpriteTitle.text				= btnTitle;
		_labelSpriteTitle.color				= new Color( r, g, b );
		
		if( !IsAlphaAnimation )
		{
			_sprite.alpha	= 1.0f;
		}
		else
		{
			_sprite.alpha	= 0.0f;
		}
	}
	
	/// <summary>
	/// スプライトサイズのセットアップ
	/// </summary>
	public void setSpriteSize( int w, int h )
	{
		// Same rule as setTextureSize: only (0, 0) uses the sprite's native size.
		if( w == 0 && h == 0 )
		{
			_sprite.MakePixelPerfect();
		}
		else
		{
			_sprite.width  = w;
			_sprite.height = h;
		}
		_labelSpriteTitle.width	= _sprite.width;
		_labelSpriteTitle.height= _sprite.height;

		
		GameObject	targetObj = _sprite.gameObject;
		if( targetObj != null )
		{
			BoxCollider	boxCollider = targetObj.GetComponent<BoxCollider>();
			
			if( boxCollider != null )
			{
				boxCollider.size = new Vector3( _sprite.width, _sprite.height, 0 );
			}
		}
	}

	/// <summary>
	/// 深度セット（何もしない）
	/// </summary>
	public override void setDepth( int depth )
	{

	}

	/// <summary>
	/// すべて非表示＆リセット
	/// </summary>
	public void resetObjs()
	{
		// Hides at once with no fade and clears only _prevOrgData; the texture, sprite and labels
		// keep their contents.
		hideProc( false );
		_prevOrgData		= string.Empty;
	}

	/// <summary>
	/// 隠し
	/// </summary>
	public void hideObjs()
	{
		hideProc( _isAlphaAnimation );
	}
	
	/// <summary>
	/// テクスチャ表示
	/// </summary>
	public void showTexture()
	{
		showTexProc( _isAlphaAnimation );
	}

	/// <summary>
	/// スプライト表示
	/// </summary>
	public void showSprite()
	{
		showSpriteProc( _isAlphaAnimation );
	}

	/// <summary>
	/// 表示アニメーションで、隠し
	/// </summary>
	public void hideAnimation()
	{
		hideProc( _isAlphaAnimation );
	}
	
	/// <summary>
	/// 表示アニメーションで、テクスチャを表示
	/// </summary>
	public void showAnimationTexture()
	{
		showTexProc( _isAlphaAnimation );
	}
	
	/// <summary>
	/// 表示アニメーションで、スプライト表示
	/// </summary>
	public void showAnimationSprite()
	{
		showSpriteProc( _isAlphaAnimation );	
	}

	/// <summary>
	/// テクスチャ表示コンポーネントの表示処理(isAnimation:0～1アニメーションさせるか)
	/// </summary>
	void showTexProc( bool isAnimation )
	{
		Tex.enabled					= true;
		Tex.gameObject.SetActive( true );
		Sprite.enabled				= false;
		Sprite.gameObject.SetActive( false );
		gameObject.SetActive( true );
		_isHide						= false;

		if( isAnimation )
		{
			// Fades from 0 to 1 over _timeAlphaAnimation through updateAlpha; unlike the
			// background image, this tween is given no name.
			iTweenManager.PlayWithHashTable ( 0.0f, 1.0f, _timeAlphaAnimation, "updateAlpha", "linear", gameObject );
		}
		else
		{
			updateAlpha ( 1.0f );
		}
	}
	
	/// <summary>
	/// スプライト表示コンポーネントの表示処理(isAnimation:0～1アニメーションさせるか)
	/// </summary>
	void showSpriteProc( bool isAnimation )
	{
		Tex.enabled					= false;
		Tex.gameObject.SetActive( false );
		Sprite.enabled				= true;
		Sprite.gameObject.SetActive( true );
		gameObject.SetActive( true );
		_isHide						= false;

		if( isAnimation )
		{
			iTweenManager.PlayWithHashTable ( 0.0f, 1.0f, _timeAlphaAnimation, "updateAlpha", "linear", gameObject );
		}
		else
		{
			updateAlpha( 1.0f );

		}
	}	
	
	/// <summary>
	/// 表示隠し
	/// </summary>
	void hideProc( bool isAnimation )
	{
		_isHide				= true;

		if( isAnimation )
		{
			// Fades from 1 to 0 and then calls completeHideUpdate, with _isHide already set.
			iTweenManager.PlayWithHashTable ( 1.0f, 0.0f, _timeAlphaAnimation, "updateAlpha", "linear", gameObject, "completeHideUpdate", gameObject );
		}
		else
		{
			completeHideUpdate();
		}
	}

	/// <summary>
	/// アニメーションで透明度の値を変化させる場合に自動で呼び出される
	/// </summary>
	protected override void updateAlpha ( float val )
	{
		base.updateAlpha( val );

		// Texture and sprite alpha only follow the tween when _isAlphaAnimation is set; otherwise
		// setTexture and setSprite have already set them to 1.
		if( _isAlphaAnimation )
		{
			Tex.alpha = val;
			Sprite.alpha = val;
		}
	}

	/// <summary>
	/// 表示->非表示アニメーション完了時に呼ばれる
	/// </summary>
	void completeHideUpdate()
	{
		// A show call made during the fade-out clears _isHide, so the finished tween then leaves
		// the button visible.
		if( _isHide )
		{
			Tex.enabled						= false;
			Tex.gameObject.SetActive( false );
			Sprite.enabled					= false;
			Sprite.gameObject.SetActive( false );
			gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// ボタンが押されたとき
	/// </summary>
	public void OnBtnClick()
	{
		// With no target nothing is sent; otherwise the method named in _messageUpdateToStory is
		// called on the target with BtnEvent.
		if( _noticeTarget != null )
		{
			_noticeTarget.SendMessage( _messageUpdateToStory, BtnEvent );
		}
	}

}
