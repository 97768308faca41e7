/*
 * Displays one story background layer either as a static UITexture or as an SsSprite animation,
 * with only one of the two children active at a time. Callers first load content with setTexture
 * or showAnimation, then call showTexture or showAniSprite to switch children, or hideObjs or
 * resetObjs to hide. When _isAlphaAnimation is set, showing and hiding fade alpha through
 * iTweenManager, and each step of the fade goes through updateAlpha. Hiding sets _isHide at once,
 * but the objects are only deactivated in completeHideUpdate, which runs either directly or when
 * the fade-out ends.
 */
using System;
using UnityEngine;

//-----------------------------------------------
// ストーリー再生時、画像を管理しているクラス
//-----------------------------------------------

public class csStoryBGImg : csStoryViewObjBase
{
	const string kANIMATION_NAME = "csStoryBGImg";	// アニメーション識別名

	[SerializeField]
	SsSprite	_sSprite;

	[SerializeField]
	UITexture	_tex		= null;

	public SsSprite		AniSprite	{ get { return _sSprite; } }
	public UITexture	Tex			{ get { return _tex; } }

	/// <summary>
	/// ssアニメーション用テクスチャ
	/// </summary>
	public Texture AniTexture()
	{
		// Takes the main texture of the SS sprite's first material, and returns null when the
		// sprite has no materials.
		if (0 < _sSprite._materials.Length)
		{
			return _sSprite._materials[ 0 ].mainTexture;
		}
		return null;
	}

	/// <summary>
	/// 表示用テクスチャ
	/// </summary>
	public Texture Texture()
	{
		return _tex.mainTexture;
	}

	/// <summary>
	/// 幅（SSアニメーションは対応しない）
	/// </summary>
	public float getWidth()
	{
		return _tex.width;
	}

	/// <summary>
	/// シェーダー変更
	/// </summary>
	public void setTextureShader(string shaderName)
	{
		// Does nothing unless the material exists, already holds a main texture and a non-empty
		// shader name is given.
		if( _tex.material != null && !string.IsNullOrEmpty(shaderName) && _tex.material.mainTexture != null)
		{
			// The name check below skips both the reassignment and setMaterialValues when this
			// shader is already on the material.
			Shader sh = C.GM().StrMgr.Shaders.getShader(shaderName);

			// すでに設定済みのShaderだった
			if (_tex.material.shader.name.Equals(sh.name))
			{
				return;
			}

			_tex.material.shader = sh;
			C.GM().StrMgr.ShaderValues.setMaterialValues(shaderName ,_tex.material);
		}
	}
	
	/// <summary>
	/// アニメーション表示
	/// </summary>
	public void showAnimation( SsAnimation anime, int cnt, string shader )
	{
		SsSprite	sprite = AniSprite;
		if( anime != null )
		{
			Shader sh = C.GM().StrMgr.Shaders.getShader(shader);
			// isCustomShader is false only for the name "IGNORE", which leaves every animation
			// material on its own shader and turns off the renderer override.
			bool isCustomShader = true && (shader.Equals("IGNORE") == false);

			// マテリアルチェック用
			if (isCustomShader)
			{
				foreach( SsImageFile imgFile in anime.ImageList )
				{
					foreach (var m in imgFile.materials)
					{
						// When the lookup returned a shader, each material gets it along with its
						// values; otherwise a material on "Default" that has _BlurSize gets the
						// blur reset to 0.
						if (m != null && sh != null)
						{
							m.shader = sh;
							C.GM().StrMgr.ShaderValues.setMaterialValues(shader ,m);
						}
						else if (m != null && m.shader.name.Equals("Default") && m.HasProperty("_BlurSize"))
						{	// ssのテクスチャのブラー値を初期化
							m.SetFloat("_BlurSize", 0f);
						}
					}
				}
			}

			UIUnityRenderer	render = sprite.GetComponent<UIUnityRenderer>();

			render.isOverrideShader = isCustomShader;
			render.customShaderName	= shader;
			// The renderer stores the name even when the override is off, and customShader is null
			// for an empty name.
			render.customShader     = !string.IsNullOrEmpty(shader) ? sh : null;

			// 表示Update
			sprite.enabled = true;
			sprite.gameObject.SetActive(true);
			// Animation and PlayCount are assigned before Play() is called.
			sprite.Animation = anime;
			sprite.PlayCount = cnt;
			sprite.Play();

			if( null != render )
			{
				render.resetDrawCall();
			}
		}
	}

	/// <summary>
	/// 表示テクスチャを登録
	/// </summary>
	public void setTexture( Texture tex, string shaderName )
	{
		if( _tex.material != null )
		{
			// A non-empty name switches to the looked-up shader only when the name differs; an
			// empty name falls back to Shader.Find("Default") unless the material is already on
			// it.
			if (!string.IsNullOrEmpty(shaderName))
			{
				Shader sh = C.GM().StrMgr.Shaders.getShader(shaderName);

				// Shaderが違うか
				if (_tex.material.shader.name.Equals(sh.name) == false)
				{
					_tex.material.shader = sh;

					// ここでシェーダーを設定
					C.GM().StrMgr.ShaderValues.setMaterialValues(shaderName ,_tex.material);
				}
			}
			else if (_tex.material.shader.name.Equals("Default") == false)
			{
				_tex.material.shader = Shader.Find("Default");
			}

			// The texture goes onto the material when there is one, otherwise onto the UITexture
			// itself.
			_tex.material.mainTexture = tex;
		}
		else
		{
			_tex.mainTexture = tex;
		}

		// With alpha animation on, the texture starts at 0 so that the later 0-to-1 fade in
		// showTexture begins from invisible.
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
	/// 深度セット
	/// </summary>
	public int getDepth()
	{
		return _tex.depth;
	}
	public override void setDepth( int depth )
	{
		// The same depth is given to the texture and to the SS sprite's renderer, so both children
		// sort alike.
		_tex.depth = depth;
		UIUnityRenderer	sSpriteRenderer = _sSprite.GetComponent<UIUnityRenderer>();
		if( null != sSpriteRenderer )
		{
			sSpriteRenderer.depth = depth;
		}
		else
		{
			Debug.Log("NO UIUNITYRENDERRER");
		}
	}

	/// <summary>
	/// すべて非表示＆リセット
	/// </summary>
	public void resetObjs()
	{
		// Hides at once with no fade, then clears both textures, the animation and the
		// _prevOrgData and _prevSpriteData caches, and stops a running Translate.
		hideProc( false );
		_tex.mainTexture	= null;
		if (_tex.material != null)
		{
			_tex.material.mainTexture = null;
		}
		_sSprite.Animation	= null;
		_prevOrgData		= string.Empty;
		_prevSpriteData		= null;

		if (Translate != null && Translate.IsAnimating)
		{
			Translate.Reset();
			Translate.Stop();
		}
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
	/// Ss表示
	/// </summary>
	public void showAniSprite()
	{
		showAniProc( _isAlphaAnimation );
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
	/// 表示アニメーションで、Ss表示して
	/// </summary>
	public void showAnimationAniSprite()
	{
		showAniProc( _isAlphaAnimation );	
	}

	/// <summary>
	/// テクスチャ表示コンポーネントの表示処理(isAnimation:0～1アニメーションさせるか)
	/// </summary>
	void showTexProc( bool isAnimation )
	{
		Tex.enabled					= true;
		Tex.gameObject.SetActive( true );
		AniSprite.enabled			= false;
		AniSprite.gameObject.SetActive( false );
		gameObject.SetActive( true );
		_isHide						= false;

		if( isAnimation )
		{
			// Tweens from 0 to 1 over _timeAlphaAnimation, calling updateAlpha on this object at
			// each step, under the name kANIMATION_NAME.
			iTweenManager.PlayWithHashTable ( kANIMATION_NAME, 0.0f, 1.0f, _timeAlphaAnimation, "updateAlpha", "linear", gameObject );
		}
		else
		{
			updateAlpha ( 1.0f );
		}
	}
		
	/// <summary>
	/// SsSprite表示コンポーネントの表示処理(isAnimation:0～1アニメーションさせるか)
	/// </summary>
	void showAniProc( bool isAnimation )
	{
		Tex.enabled					= false;
		Tex.gameObject.SetActive( false );
		AniSprite.enabled			= true;
		AniSprite.gameObject.SetActive( true );
		gameObject.SetActive( true );
		_isHide						= false;

		if( isAnimation )
		{
			iTweenManager.PlayWithHashTable ( kANIMATION_NAME, 0.0f, 1.0f, _timeAlphaAnimation, "updateAlpha", "linear", gameObject );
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
			// Fades from 1 to 0 and then calls completeHideUpdate; _isHide is already true while
			// the fade runs.
			iTweenManager.PlayWithHashTable ( kANIMATION_NAME, 1.0f, 0.0f, _timeAlphaAnimation, "updateAlpha", "linear", gameObject, "completeHideUpdate", gameObject );
		}
		else
		{
			completeHideUpdate();
		}
	}

	/// <summary>
	/// 値をアニメーションで利用できないので、無理矢理アニメーションで利用できるものにして無理矢理代入
	/// </summary>
	public override void updateForcingAlpha ( float val )
	{
		// Ignored while hidden; unlike updateAlpha, it writes alpha whatever _isAlphaAnimation is
		// and also sets the sprite renderer's alpha.
		if (_isHide)
		{
			return;
		}	

		Tex.alpha = val;
		UIUnityRenderer	sSpriteRenderer = AniSprite.GetComponent<UIUnityRenderer>();
		if( null != sSpriteRenderer )
		{
			sSpriteRenderer.alpha = val;
		}


		if( null != AniSprite.GetParts() )
		{
			foreach( SsPart part in AniSprite.GetParts() )
			{
				part.ForceAlpha( val );
			}
		}
	}

	/// <summary>
	/// アニメーションで透明度の値を変化させる場合に自動で呼び出される
	/// </summary>
	protected override void updateAlpha ( float val )
	{
		base.updateAlpha( val );

		// Texture and part alpha only change when _isAlphaAnimation is set, so the direct
		// updateAlpha(1.0f) call in the show methods leaves them at the value setTexture gave.
		if( _isAlphaAnimation )
		{
			Tex.alpha = val;
		}
		
		if( _isAlphaAnimation )
		{
			SsPart[] parts = AniSprite.GetParts();
			if( null != parts )
			{
				foreach( SsPart part in parts )
				{
					part.ForceAlpha( val );
				}
			}
		}
	}

	/// <summary>
	/// 表示->非表示アニメーション完了時に呼ばれる
	/// </summary>
	void completeHideUpdate()
	{
		// Rechecks _isHide because a show call made during the fade-out clears it, and the
		// finished tween must then leave the objects active.
		if( _isHide )
		{
			Tex.enabled						= false;
			Tex.gameObject.SetActive( false );
			if ( Tex.material != null )
			{
				Tex.material.mainTexture	= null;
			}

			AniSprite.Animation				= null;
			AniSprite.enabled				= false;
			AniSprite.gameObject.SetActive( false );
			gameObject.SetActive( false );
		}
	}
}
