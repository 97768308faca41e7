/*
 * Drives one talking-character view made of a rear, an optional center and a front UITexture,
 * layered with eye and mouth SsSprite animations. Callers load images with the showAnimation*Tex
 * methods and animations with showAnimationE/showAnimationM. They then start blinking through
 * playAnimationE, which runs a delayed coroutine, and talking through playAnimationM, whose length
 * depends on a string count. Showing and hiding run iTween fades named kANIMATION_NAME that call
 * updateAlpha on each step and completeHideUpdate at the end. The inherited _isHide flag decides
 * whether that end callback tears the layers down, so the order of hide and show calls matters.
 */
using UnityEngine;
using System.Collections;

public class csTalkChar : csStoryViewObjBase
{
    [SerializeField] SsSprite _sSpriteE;
    [SerializeField] SsSprite _sSpriteM;
    [SerializeField] UITexture _texFront;
    [SerializeField] UITexture _texCenter;
    [SerializeField] UITexture _texRear;

    /// <summary>
    /// Used both to start and to StopByName the fade, so starting a new fade cancels the one still
    /// running on this object.
    /// </summary>
    const string kANIMATION_NAME = "csTalkChar";

    public SsSprite AniSpriteE { get { return _sSpriteE; } }
    public SsSprite AniSpriteM { get { return _sSpriteM; } }
    public UITexture TexFront { get { return _texFront; } }
    /// <summary>
    /// The center layer may be unassigned, so every caller here checks TexCenter for null before
    /// touching it.
    /// </summary>
    public UITexture TexCenter { get { return _texCenter != null ? _texCenter : null; } }
    public UITexture TexRear { get { return _texRear; } }

    /// <summary>
    /// Frame the mouth sprite rests on after its animation finishes; evFinishMouthAnimation applies
    /// it only when it does not pass the animation's end frame.
    /// </summary>
    private float _defaultMouthFrame;

    public float DefaultMouthFrame
    {
        get { return _defaultMouthFrame; }
        set { _defaultMouthFrame = value; }
    }


    SceneData.ImgNameData _imgNameData;

    public SceneData.ImgNameData ImgNameData
    {
        get { return _imgNameData; }
        set { _imgNameData = value; }
    }

    string _doubtFailFaceId = string.Empty;

    public string DoubtFailFaceId
    {
        get { return _doubtFailFaceId; }
        set { _doubtFailFaceId = value; }
    }

    [SerializeField] byte _charNo = 0;

    public byte CharNo
    {
        get { return _charNo; }
    }

    /// <summary>
    /// Null or empty text returns false without converting; otherwise the text goes through
    /// csAssistFunc.ToByte and is compared with the stored number.
    /// </summary>
    public bool isEqualCharNo(string uCharNo)
    {
        if (string.IsNullOrEmpty(uCharNo))
        {
            return false;
        }
        byte bCharNo = csAssistFunc.ToByte(uCharNo);
        return _charNo == bCharNo;
    }


    /// <summary>
    /// Stores charNo as the value isEqualCharNo compares against.
    /// </summary>
    public void setCharNo( byte imgNum, byte charNo )
    {
        _charNo = charNo;
    }


    /// <summary>
    /// Gives the first material's main texture, or null when the sprite has no materials.
    /// </summary>
    public Texture AniTextureE()
    {
        if (0 < _sSpriteE._materials.Length)
        {
            return _sSpriteE._materials[0].mainTexture;
        }
        return null;
    }

    public Texture AniTextureM()
    {
        if (0 < _sSpriteM._materials.Length)
        {
            return _sSpriteM._materials[0].mainTexture;
        }
        return null;
    }

    public Texture FrontTexture()
    {
        return _texFront.mainTexture;
    }

    public Texture CenterTexture()
    {
        if (_texCenter != null)
        {
            return _texCenter.mainTexture;
        }
        return null;
    }

    public Texture RearTexture()
    {
        return _texRear.mainTexture;
    }


    /// <summary>
    /// The rear depth is the base of the stack that setDepth builds.
    /// </summary>
    public int getDepth()
    {
        return _texRear.depth;
    }

    /// <summary>
    /// Stacks the layers upward from the rear: with a center, depth 10 gives rear 10, eye and mouth
    /// 11, center 12 and front 13; without a center, the front takes 12. A missing UIUnityRenderer
    /// only logs and leaves that sprite's depth unchanged.
    /// </summary>
    public override void setDepth(int depth)
    {
        _texRear.depth = depth;

        UIUnityRenderer uiUnityRenderer = _sSpriteM.GetComponent<UIUnityRenderer>();
        if (uiUnityRenderer != null)
        {
            uiUnityRenderer.depth = depth + 1;
        }
        else
        {
            Debug.Log("NO UIUNITYRENDERRER");
        }

        uiUnityRenderer = _sSpriteE.GetComponent<UIUnityRenderer>();
        if (uiUnityRenderer != null)
        {
            uiUnityRenderer.depth = depth + 1;
        }
        else
        {
            Debug.Log("NO UIUNITYRENDERRER");
        }

        if (_texCenter != null)
        {
            _texCenter.depth = depth + 2;
            _texFront.depth = depth + 3;
        }
        else
        {
            _texFront.depth = depth + 2;
        }
    }

    public float getWidth()
    {
        return _texRear.width;
    }


    /// <summary>
    /// Starts hidden and fully transparent, so the first show must fade or force the alpha up.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _isHide = true;

        updateAlpha( 0.0f );

        // This subscription is what returns the mouth to DefaultMouthFrame after each talk
        // animation.
        _sSpriteM.AnimationFinished += new SsSprite.AnimationCallback(evFinishMouthAnimation);
    }

    void OnDestroy()
    {
        // Delegate removal matches on target and method, so this new delegate removes the one
        // added in Awake.
        _sSpriteM.AnimationFinished -= new SsSprite.AnimationCallback(evFinishMouthAnimation);
    }


    /// <summary>
    /// True for counts of 9 or fewer and false from 10 up; playAnimationM uses it to choose a short
    /// single mouth pass.
    /// </summary>
    public static bool checkMinStrCnt( int cnt )
    {
        return cnt < 10;
    }


    /// <summary>
    /// Returns the character to a blank state: hides without a fade, clears textures on both the
    /// widgets and their materials, drops both animations, clears the inherited cached previous
    /// data and stops a running Translate.
    /// </summary>
    public void resetObjs()
    {
        // Passing false makes completeHideUpdate run at once, so the layers are deactivated before
        // their textures are cleared below.
        hideObjs(false);

        if (_texCenter != null)
        {
            _texCenter.mainTexture = null;
            if (_texCenter.material != null)
            {
                _texCenter.material.mainTexture = null;
            }
        }
        _texFront.mainTexture = null;
        if (_texFront.material != null)
        {
            _texFront.material.mainTexture = null;
        }
        _texRear.mainTexture = null;
        if (_texRear.material != null)
        {
            _texRear.material.mainTexture = null;
        }

        _sSpriteE.Animation = null;
        _sSpriteM.Animation = null;

        _prevOrgData = string.Empty;
        _prevSpriteData = null;

        if (Translate != null && Translate.IsAnimating)
        {
            Translate.Reset();
            Translate.Stop();
        }
    }


    /// <summary>
    /// Uses the inherited _isAlphaAnimation setting to choose between fading out and hiding at
    /// once.
    /// </summary>
    public void hideObjs()
    {
        hideObjs(_isAlphaAnimation);
    }

    public void hideObjs(bool isFadeAnimation)
    {
        // Must be set before the fade starts, because completeHideUpdate tears down only while
        // _isHide is true. A playFadeAnimation call made before the fade ends sets it back to
        // false, and the teardown is then skipped.
        _isHide = true;
        iTween.StopByName( gameObject, kANIMATION_NAME );
        if (isFadeAnimation)
        {
            // Tweens from 1 to 0 over _timeAlphaAnimation, naming updateAlpha as the per-step
            // method and completeHideUpdate as the completion method.
            iTweenManager.PlayWithHashTable(kANIMATION_NAME, 1f, 0f, _timeAlphaAnimation, "updateAlpha", "linear", gameObject, "completeHideUpdate", this.gameObject);
        }
        else
        {
            completeHideUpdate();
        }
    }


    /// <summary>
    /// Clears and deactivates only the rear layer, leaving the other layers as they are.
    /// </summary>
    public void hideAnimationRearTex()
    {
        TexRear.mainTexture = null;
        TexRear.enabled = false;
        TexRear.gameObject.SetActive( false );
    }

    public void hideAnimationCenterTex()
    {
        if (TexCenter != null)
        {
            TexCenter.mainTexture = null;
            TexCenter.enabled = false;
            TexCenter.gameObject.SetActive( false );
        }
    }

    public void hideAnimationFrontTex()
    {
        TexFront.mainTexture = null;
        TexFront.enabled = false;
        TexFront.gameObject.SetActive( false );
    }

    public void hideAnimationEye()
    {
        // A coroutine started with a string name can only be stopped by that name, so this cancels
        // a blink queued by playAnimationE.
        StopCoroutine("playAnimationEye");
        AniSpriteE.enabled = false;
        AniSpriteE.gameObject.SetActive( false );
    }

    public void hideAnimationMouth()
    {
        AniSpriteM.enabled = false;
        AniSpriteM.gameObject.SetActive( false );
    }


    /// <summary>
    /// The net effect is that eye, mouth and center are switched off and only the rear stays
    /// active; the front layer is not touched.
    /// </summary>
    public void showTexture()
    {
        StopCoroutine( "playAnimationEye" );
        AniSpriteE.enabled = false;
        AniSpriteE.gameObject.SetActive( false );

        AniSpriteM.enabled = false;
        AniSpriteM.gameObject.SetActive( false );

        TexRear.enabled = false;
        TexRear.gameObject.SetActive( false );

        if (TexCenter != null)
        {
            TexCenter.enabled = false;
            TexCenter.gameObject.SetActive( false );
        }

        TexRear.enabled = true;
        TexRear.gameObject.SetActive( true );
    }


    /// <summary>
    /// Clearing _isHide makes the completion callback a no-op after a fade-in. Without animation,
    /// alpha jumps straight to 1.
    /// </summary>
    public void playFadeAnimation( bool isAnimation )
    {
        _isHide = false;
        iTween.StopByName(this.gameObject, kANIMATION_NAME);
        if (isAnimation)
        {
            iTweenManager.PlayWithHashTable( kANIMATION_NAME, 0f, 1f, _timeAlphaAnimation, "updateAlpha", "linear" , gameObject, "completeHideUpdate", this.gameObject );
        }
        else
        {
            updateAlpha(1f);
        }
    }


    /// <summary>
    /// Switches each texture layer to the named shader only when the layer has a material, the name
    /// is not empty and the material holds a texture. The switch and the stored shader values are
    /// applied only when the shader name differs. The sprites instead receive the shader through
    /// their renderers, and an empty name clears customShader to null.
    /// </summary>
    public void setTextureShader( string shaderName )
    {
        // Looked up before any checks; with an empty name the three texture branches are skipped.
        Shader shader = C.GM().StrMgr.Shaders.getShader( shaderName );

        if (TexRear.material != null && !string.IsNullOrEmpty(shaderName) && TexRear.material.mainTexture != null)
        {
            if (!TexRear.material.shader.name.Equals(shader.name))
            {
                TexRear.material.shader = shader;
                C.GM().StrMgr.ShaderValues.setMaterialValues( shaderName, TexRear.material );
            }
        }

        if ((TexCenter != null) && (TexCenter.material != null) && !string.IsNullOrEmpty(shaderName) && (TexCenter.material.mainTexture != null))
        {
            if (!TexCenter.material.shader.name.Equals(shader.name))
            {
                TexCenter.material.shader = shader;
                C.GM().StrMgr.ShaderValues.setMaterialValues( shaderName, TexCenter.material );
            }
        }

        if (TexFront.material != null && !string.IsNullOrEmpty(shaderName) && TexFront.material.mainTexture != null)
        {
            if (!TexFront.material.shader.name.Equals(shader.name))
            {
                TexFront.material.shader = shader;
                C.GM().StrMgr.ShaderValues.setMaterialValues( shaderName, TexFront.material );
            }
        }

        // Only a sprite with a loaded animation gets the custom shader, and resetDrawCall rebuilds
        // its draw call with the new setting.
        SsSprite sprite = AniSpriteE;
        UIUnityRenderer uiUnityRenderer = sprite.GetComponent<UIUnityRenderer>();
        if (sprite.Animation != null)
        {
            uiUnityRenderer.customShaderName = shaderName;
            uiUnityRenderer.customShader = string.IsNullOrEmpty(shaderName) ? null : shader;
            if (uiUnityRenderer != null)
            {
                uiUnityRenderer.resetDrawCall();
            }
        }

        sprite = AniSpriteM;
        uiUnityRenderer = sprite.GetComponent<UIUnityRenderer>();
        if (sprite.Animation != null)
        {
            uiUnityRenderer.customShaderName = shaderName;
            uiUnityRenderer.customShader = string.IsNullOrEmpty(shaderName) ? null : shader;
            if (uiUnityRenderer != null)
            {
                uiUnityRenderer.resetDrawCall();
            }
        }
    }

    public void showAniObjs()
    {
    }

    public void showAniMsgObjs()
    {
    }


    /// <summary>
    /// A null texture hides the rear layer instead of showing an empty one.
    /// </summary>
    public void showAnimationRearTex( Texture tex, string shaderName )
    {
        if (tex != null)
        {
            showAnimationTex( TexRear, tex, shaderName );
        }
        else
        {
            hideAnimationRearTex();
        }
    }


    /// <summary>
    /// With a material, the texture is set on the material after choosing a shader: the named one
    /// when given, otherwise the shader found by the name "Default". Without a material, it goes to
    /// the widget's mainTexture instead. The widget is then sized to the texture, activated and
    /// given a starting alpha.
    /// </summary>
    private void showAnimationTex(UITexture tex, Texture texture, string shaderName)
    {

        if ((tex != null) && (tex.material != null))
        {
            if (!string.IsNullOrEmpty(shaderName))
            {
                Shader shader = C.GM().StrMgr.Shaders.getShader(shaderName);
                if (!tex.material.shader.name.Equals((object)shader))
                {
                    tex.material.shader = shader;
                    C.GM().StrMgr.ShaderValues.setMaterialValues(shaderName, tex.material);
                }
            }
            else if (!tex.material.shader.name.Equals("Default"))
            {
                tex.material.shader = Shader.Find("Default");
            }
            tex.material.mainTexture = texture;
        }
        else
        {
            tex.mainTexture = texture;
        }
        // The widget takes the texture's pixel size, so a 512x1024 texture gives a 512x1024
        // widget.
        tex.width  = texture.width;
        tex.height = texture.height;

        tex.enabled = true;
        tex.gameObject.SetActive( true );

        // When fading, the layer starts at 0 so the fade-in raised through updateAlpha brings it
        // up.
        if (!IsAlphaAnimation)
        {
            tex.alpha = 1.0f;
        }
        else
        {
            tex.alpha = 0.0f;
        }

    }

    /// <summary>
    /// Needs both a texture and an assigned center widget; otherwise it hides, which does nothing
    /// when no center widget exists.
    /// </summary>
    public void showAnimationCenterTex( Texture tex, string shaderName )
    {
        if (tex != null && TexCenter != null)
        {
            showAnimationTex( TexCenter, tex, shaderName );
        }
        else
        {
            hideAnimationCenterTex();
        }
    }

    public void showAnimationFrontTex( Texture tex, string shaderName )
    {
        if (tex != null)
        {
            // Places the front layer from the rear size before showing: a 500x800 rear puts it at
            // (-250, 400).
            csAssistFunc.LocalTransformSetXAndY( TexFront.transform, -(TexRear.width / 2), (TexRear.height / 2) );
            showAnimationTex( TexFront, tex, shaderName );
        }
        else{
            hideAnimationFrontTex();
        }
    }


    /// <summary>
    /// Does nothing for a null animation. Unless the shader is "IGNORE", every material in the
    /// animation's images gets the looked-up shader and its stored values. When the lookup gives
    /// nothing, a blur material with _BlurSize has its blur set to 0. The sprite is then activated,
    /// the play count set, and the animation either played or paused.
    /// </summary>
    public void showAnimation( SsSprite ssSprite, SsAnimation anime, int cnt, bool isResetTransform, bool isPlay, string shader )
    {
        if (anime != null)
        {
            Shader shaderBlur = C.GM().StrMgr.Shaders.getShader( shader );
            // Override is on for every shader name except "IGNORE".
            bool isOver = (true && !shader.Equals("IGNORE"));
            if (isOver)
            {
                foreach (SsImageFile image in anime.ImageList)
                {
                    foreach (Material mat in image.materials)
                    {
                        if (mat != null && shaderBlur != null)
                        {
                            mat.shader = shaderBlur;
                            C.GM().StrMgr.ShaderValues.setMaterialValues( shader, mat );
                        }
                        else if(mat != null && mat.shader.name.Equals("Custom/SixDoubtsBlur") && mat.HasProperty("_BlurSize"))
                        {
                            mat.SetFloat("_BlurSize", 0f);
                        }
                    }
                }
            }

            UIUnityRenderer uiUnityRenderer = ssSprite.GetComponent<UIUnityRenderer>();
            uiUnityRenderer.isOverrideShader = isOver;
            uiUnityRenderer.customShaderName = shader;
            uiUnityRenderer.customShader = shaderBlur;

            // When hidden with fading on, the mesh is turned off and the delay coroutine turns it
            // back on one frame later. When hidden with fading off, alpha is forced to 1 at once.
            if ( _isAlphaAnimation )
            {
                if (_isHide)         // uiUnityRenderer.alpha が 1. になると、一瞬前回の画像が表示されるので
                {
                    StartCoroutine( delay( ssSprite ) );
                    MeshRenderer mesh = ssSprite.GetComponent<MeshRenderer>();
                    mesh.enabled = false;
                }
            }
            else if(_isHide)
            {
                uiUnityRenderer.alpha = 1.0f;
                setAniAlpha(ssSprite.GetParts(), 1f);
            }


            ssSprite.enabled = true;
            ssSprite.gameObject.SetActive( true );

            ssSprite.Animation = anime;
            ssSprite.PlayAtStart = false;
            // A negative count such as -1 becomes 1; 0 passes through unchanged, as showAnimationM
            // relies on.
            if (cnt < 0)
            {
                cnt = 1;
            }
            ssSprite.PlayCount = cnt;
            if (isPlay)
            {
                ssSprite.Play();
            }
            else
            {
                ssSprite.Pause();
            }

            // Forces the renderer and parts to 0 so the following fade-in starts from transparent.
            if (_isAlphaAnimation && _isHide)
            {
                uiUnityRenderer.alpha = 0.0f;
                setAniAlpha(ssSprite.GetParts(), 0f);
            }

            if (uiUnityRenderer != null)
            {
                uiUnityRenderer.resetDrawCall();
            }

            // Only when asked does the sprite go back to local (0, 0); otherwise the position set
            // by setTransformAnimations is kept.
            if (isResetTransform)
            {
                csAssistFunc.LocalTransformSetXAndY(ssSprite.transform, 0, 0);
            }
        }
    }

    /// <summary>
    /// Waits one frame with yield return null, then re-enables the mesh turned off in
    /// showAnimation.
    /// </summary>
    private IEnumerator delay( SsSprite ssSprite )
    {
        yield return null;
        MeshRenderer mesh = ssSprite.GetComponent<MeshRenderer>();
        mesh.enabled = true;
    }

    public void showAnimationE(SsAnimation animeE, int cnt, bool isResetTransform, string shader, bool isPlay)
    {
        // Stops a pending delayed blink so it cannot restart the newly assigned eye animation.
        StopCoroutine("playAnimationEye");
        showAnimation(AniSpriteE, animeE, cnt, isResetTransform, isPlay, shader);
    }

    public void showAnimationE(SsAnimation animeE, int cnt, bool isResetTransform, string shader)
    {
        showAnimationE(animeE, cnt, isResetTransform, shader, true);
    }

    public void showAnimationM(SsAnimation animeM, bool isResetTransform, string shader, bool isPlay)
    {
        // The mouth always starts with count 0; playAnimationM sets its real count and end frame
        // later.
        showAnimation(AniSpriteM, animeM, 0, isResetTransform, isPlay, shader);
    }

    /// <summary>
    /// Assigning null drops every subscriber, including those added through
    /// setFinishAnimationEDelegate; completeHideUpdate calls this on hide.
    /// </summary>
    public void resetFinishAnimationEDelegate()
    {
        AniSpriteE.AnimationFinished = null;
    }

    public void setFinishAnimationEDelegate(SsSprite.AnimationCallback callback)
    {
        AniSpriteE.AnimationFinished += callback;
    }
    
    public void unsetFinishAnimationEDelegate(SsSprite.AnimationCallback callback)
    {
        AniSpriteE.AnimationFinished -= callback;
    }


    /// <summary>
    /// Moves the eye, mouth and center to the same local XY; the rear and front are not moved.
    /// </summary>
    public void setTransformAnimations( Vector2 vec )
    {
        csAssistFunc.LocalTransformSetXAndY(AniSpriteE.transform, vec.x, vec.y);
        csAssistFunc.LocalTransformSetXAndY(AniSpriteM.transform, vec.x, vec.y);
        if (TexCenter != null)
        {
            csAssistFunc.LocalTransformSetXAndY(TexCenter.transform, vec.x, vec.y);
        }
    }


    /// <summary>
    /// Pauses the eye and sets its speed. After delay seconds, playAnimationEye restarts it from
    /// frame 0. Starting it by name lets the StopCoroutine("playAnimationEye") calls cancel it.
    /// </summary>
    public void playAnimationE( float speed, float delay)
    {
        AniSpriteE.Pause();
        AniSpriteE.Speed = speed;

        StartCoroutine("playAnimationEye", delay);
    }


    /// <summary>
    /// Ignored while no mouth animation is loaded.
    /// </summary>
    public void setAnimationFrameM( float frame )
    {
        if (AniSpriteM.Animation != null)
        {
            AniSpriteM.AnimFrame = frame;
        }
    }

    /// <summary>
    /// Always restarts from frame 0. A count of 4 passes checkMinStrCnt and plays once up to frame
    /// 15; a count of 12 gets PlayCount 0 and runs to the animation's own end frame when one is
    /// loaded.
    /// </summary>
    public void playAnimationM( float speed, int strCnt )
    {
        AniSpriteM.Pause();
        AniSpriteM.AnimFrame = 0.0f;
        AniSpriteM.Speed = speed;
        if (checkMinStrCnt( strCnt ))
        {
            AniSpriteM.PlayCount = 1;
            AniSpriteM.EndFrame = 15.0f;
        }
        else
        {
            AniSpriteM.PlayCount = 0;
            if (AniSpriteM.Animation != null)
            {
                AniSpriteM.EndFrame = AniSpriteM.Animation.EndFrame;
            }
        }

        AniSpriteM.Play();
    }

    /// <summary>
    /// The delay runs before the rewind, so the eye keeps its paused frame while waiting.
    /// </summary>
    IEnumerator playAnimationEye(float delay)
    {
        yield return new WaitForSeconds(delay);
        AniSpriteE.AnimFrame = 0.0f;
        AniSpriteE.Play();
    }

    /// <summary>
    /// With a default of 3 and an end frame of 20 the mouth rests on frame 3; a default of 25
    /// leaves the frame as it finished.
    /// </summary>
    void evFinishMouthAnimation(SsSprite sprite)
    {
        if (_defaultMouthFrame <= sprite.Animation.EndFrame)
        {
            sprite.AnimFrame = _defaultMouthFrame;
        }
    }

    /// <summary>
    /// Skipped while hidden. Unlike updateAlpha, it sets every texture, renderer and part whether
    /// or not fading is enabled.
    /// </summary>
    public override void updateForcingAlpha(float val)
    {
        if (_isHide)
        {
            return;
        }

        TexRear.alpha = val;
        TexFront.alpha = val;

        if (TexCenter != null)
        {
            TexCenter.alpha = val;
        }

        UIUnityRenderer uiUnityRenderer = AniSpriteE.GetComponent<UIUnityRenderer>();
        if (uiUnityRenderer != null)
        {
            uiUnityRenderer.alpha = val;
        }

        uiUnityRenderer = AniSpriteM.GetComponent<UIUnityRenderer>();
        if (uiUnityRenderer != null)
        {
            uiUnityRenderer.alpha = val;
        }

        if (AniSpriteE.GetParts() != null)
        {
            foreach (SsPart part in AniSpriteE.GetParts())
            {
                part.ForceAlpha(val);
            }
        }
        if (AniSpriteM.GetParts() != null)
        {
            foreach (SsPart part in AniSpriteM.GetParts())
            {
                part.ForceAlpha(val);
            }
        }
    }



    /// <summary>
    /// Both sprite renderers always follow val. The texture layers and sprite parts follow it only
    /// when fading is enabled, since otherwise showAnimationTex and showAnimation have already
    /// fixed them at 1.
    /// </summary>
    protected override void updateAlpha(float val)
    {
        base.updateAlpha(val);

        if (_isAlphaAnimation)
        {
            TexRear.alpha = val;
            TexFront.alpha = val;

            if (TexCenter != null)
            {
                TexCenter.alpha = val;
            }
        }

        UIUnityRenderer uiUnityRenderer = AniSpriteE.GetComponent<UIUnityRenderer>();
        if (uiUnityRenderer != null)
        {
            uiUnityRenderer.alpha = val;
        }

        uiUnityRenderer = AniSpriteM.GetComponent<UIUnityRenderer>();
        if (uiUnityRenderer != null)
        {
            uiUnityRenderer.alpha = val;
        }

        if (_isAlphaAnimation)
        {
            setAniAlpha(AniSpriteE.GetParts(), val);
            setAniAlpha(AniSpriteM.GetParts(), val);
        }
    }

    /// <summary>
    /// Null parts are ignored, as happens while a sprite has no animation.
    /// </summary>
    private void setAniAlpha(SsPart[] parts, float val)
    {
        if (parts != null)
        {
            foreach (SsPart part in parts)
            {
                part.ForceAlpha(val);
            }
        }
    }


    /// <summary>
    /// Runs at the end of both fade-out and fade-in, but acts only while _isHide is true. It
    /// deactivates every layer, drops the eye finish handlers and both animations, and clears the
    /// material textures.
    /// </summary>
    private void completeHideUpdate()
    {
        if (_isHide)
        {
            StopCoroutine("playAnimationEye");
            AniSpriteE.enabled = false;
            AniSpriteE.gameObject.SetActive(false);
            resetFinishAnimationEDelegate();
            AniSpriteE.Animation = null;

            AniSpriteM.enabled = false;
            AniSpriteM.gameObject.SetActive(false);
            AniSpriteM.Animation = null;

            TexRear.enabled = false;
            TexRear.gameObject.SetActive(false);
            if (TexRear.material != null)
            {
                TexRear.material.mainTexture = null;
            }

            TexFront.enabled = false;
            TexFront.gameObject.SetActive(false);
            if (TexFront.material != null)
            {
                TexFront.material.mainTexture = null;
            }

            if (TexCenter != null)
            {
                TexCenter.enabled = false;
                TexCenter.gameObject.SetActive(false);

                if (TexCenter.material != null)
                {
                    TexCenter.material.mainTexture = null;
                }
            }

            // Leaves everything at 0 so the next show begins from transparent.
            updateAlpha(0f);
        }
    }
}
