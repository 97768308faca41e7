/*
 * Draws one story row at a time into a Unity scene and keeps the message panels in step with the
 * story state. Serialized arrays hold the layers: backgrounds, effect CGs and BGs, front effects,
 * talking characters, a separate heroine, buttons and particles. They also hold stacked message
 * frames and a single older-style message frame. Init must supply the data manager that textures
 * and animations are loaded from, and updatePositions must run before drawing, because it creates
 * the "POS_<number>" anchor objects that layers are parented under. Most draw methods read
 * StoryRow, which comes from the story or else the tutorial, and skip work when their own cached
 * row index already matches; resetDrawObjs clears those caches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class csStoryDraw : MonoBehaviour
{
    /// <summary>
    /// Fetched from the singleton in Awake. When it is null, Awake returns before any frame events
    /// are registered and before the view object list is built.
    /// </summary>
    private csGameManager _gm;
    [SerializeField]
    private csBlurObjMgr _blurMgr;

    /// <summary>
    /// Set only by Init and left null until then. Every texture, animation and atlas the draw
    /// methods show is fetched through it, so Init has to run before the first draw call.
    /// </summary>
    private csStoryDataManager _storyDataManager;
    [SerializeField]
    private UIPanel _panelMessage;
    /// <summary>
    /// Rate of change per second for the shared panel alpha. At 12, a full fade from 0 to 1 takes
    /// about 1/12 of a second, which is roughly 0.083 s.
    /// </summary>
    [SerializeField]
    private float _panelAlphaAmount = 12f;
    /// <summary>
    /// Shared visibility in the range 0..1. UpdateDrawValues moves it and UpdateDraw copies it to
    /// the message panel, the button panel, the heroine and the heroine background.
    /// </summary>
    private float _panelAlpha;
    [SerializeField]
    private UIPanel _panelBtn;

    /// <summary>
    /// Stacked message frames. currentMSGFrameIndex picks the frame that receives the next text,
    /// and frames below it stay visible, so several lines can be shown at once.
    /// </summary>
    [SerializeField]
    private csStoryMessageFrame[] _messageFrame;

    /// <summary>
    /// Single frame used by the OLD_STYLE frame types. When it is unassigned, setTextOldStyle
    /// returns at once and the old-style speed setting is skipped.
    /// </summary>
    [SerializeField]
    private GameObject _objOldMessageFrame;
    [SerializeField]
    private UILabel _labelOldMessage;
    [SerializeField]
    private csUIHorizonLabel _labelOldMessageCenterLeft;
    [SerializeField]
    private TypeEffect _typeofOldMessage;
    [SerializeField]
    private TypeEffect _typeofOldName;

    /// <summary>
    /// Zero-based character slots that match the row's Img array. The typing callbacks use
    /// one-based numbers (slot 1 is element 0), and the number 100 means _heroine instead.
    /// </summary>
    [SerializeField]
    private csTalkChar[] _talkChar;
    [SerializeField]
    private csTalkChar _heroine;
    [SerializeField]
    private UISprite _spriteHeroineBG;
    [SerializeField]
    private UILabel _labelSituation;

    /// <summary>
    /// Each array lines up with the row array of the same kind (Bg, EfCg, EfBg, EfFront) by index.
    /// Some draw loops do not bound the index by the array length, so the row must not hold more
    /// entries than there are slots.
    /// </summary>
    [SerializeField]
    private csStoryBGImg[] _spriteBGs;
    [SerializeField]
    private csStoryBGImg[] _spriteEFCGs;
    [SerializeField]
    private csStoryBGImg[] _spriteEFBGs;
    [SerializeField]
    private csStoryBGImg[] _spriteFrontEFs;
    [SerializeField]
    private csStoryBtnImg[] _spriteBtns;
    [SerializeField]
    private csStoryParticles[] _particles;

    [SerializeField]
    private Light _lightFront;
    [SerializeField]
    private Light _lightRear;

    /// <summary>
    /// setViews indexes this array with the row's ViewType. Element 0 is also the parent of every
    /// 3D position anchor that updatePositions creates.
    /// </summary>
    [SerializeField]
    private GameObject[] _objAnimViews;
    /// <summary>
    /// Parent of the 2D position anchors. Buttons, front effects and any other drawAniAndTexture
    /// call with is2D set are attached under these anchors.
    /// </summary>
    [SerializeField]
    private GameObject _obj2DView;

    /// <summary>
    /// When this is set, it takes precedence over _tutorial as the row source. UpdateDrawValues and
    /// UpdateDraw do nothing while it is null.
    /// </summary>
    [SerializeField]
    private csStory _story;
    private csTutorial _tutorial;
    /// <summary>
    /// Maps "POS_&lt;number&gt;" to anchor objects under the first animation view, with _posDic2D
    /// as the matching map under the 2D view. Both maps are created lazily by updatePositions, and
    /// drawChar reads this map without a null check.
    /// </summary>
    private Dictionary<string, GameObject> _posDic;
    private Dictionary<string, GameObject> _posDic2D;

    public csGameManager GM { get { return _gm; } }
    public csBlurObjMgr BlurMgr { get { return _blurMgr; } }
    public csTalkChar[] TalkChars { get { return _talkChar; } }
    public csStoryBGImg[] SpriteBGs { get { return _spriteBGs; } }
    public csStoryBGImg[] SpriteEFCGs { get { return _spriteEFCGs; } }
    public csStoryBGImg[] SpriteEFBGs { get { return _spriteEFBGs; } }
    public csStoryBGImg[] SpriteFrontEFs { get { return _spriteFrontEFs; } }
    public csTutorial Tutorial { get { return _tutorial; } set { _tutorial = value; } }
    /// <summary>
    /// Returns the story's row when a story exists, else the tutorial's row, else null. Most draw
    /// methods dereference the result directly, so one of the two sources must be present.
    /// </summary>
    public csStory.RowData StoryRow
    {
        get
        {
            if (_story != null)
            {
                return _story.Row;
            }
            else if (_tutorial != null)
            {
                return _tutorial.Row;
            }
            return null;
        }
    }

    /// <summary>
    /// Depth-ordered drawables filled in Awake. It holds backgrounds, effect BGs, talk characters,
    /// effect CGs and, when present, buttons and particles. Front effects and the heroine are not
    /// in it, so setViews never changes their depth.
    /// </summary>
    private List<csStoryViewObjBase> _viewObjList = new List<csStoryViewObjBase>();

    /// <summary>
    /// Per-layer caches of the row index last drawn, where -1 means nothing has been drawn. The
    /// caches are independent, so drawEffect and drawEfCg on the same row both draw the effect CGs.
    /// resetDrawObjs sets them all back to -1 to force a full redraw.
    /// </summary>
    private int _drawBGPrevIndex = -1;
    private int _drawChPrevIndex = -1;
    private int _drawHeroPrevIndex = -1;
    private int _drawEfPrevIndex = -1;
    private int _drawEfCgPrevIndex = -1;
    private int _drawEfBgPrevIndex = -1;
    private int _drawEfFrontPrevIndex = -1;
    private int _drawBtnPrevIndex = -1;
    private int _drawParticlesPrevIndex = -1;
    /// <summary>
    /// Index of the stacked frame that receives the next text. ADD_MESSAGE raises it, and
    /// DELETE_PREV_MESSAGE, ADD_SKIP_MESSAGE_END, hideLabel, resetDrawObjs and the old-style path
    /// set it back to 0.
    /// </summary>
    private int currentMSGFrameIndex;

    void Awake()
    {
        this._gm = SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>();
        if (this._gm == null)
        {
            return;
        }

        // Applies the stored text speed once at start-up. drawLabel re-applies it on every call,
        // so later changes in game settings take effect.
        this.setMessageSpeed(this.GM.GameInfo.CurrentTextSpeed);

        if (this._labelSituation != null)
        {
            this._labelSituation.text = string.Empty;
        }

        // Each frame reports the end of typing to evFinishTypeEffect and sends mouth frames to
        // evSetAnimationFrame. OnDestroy passes delegates built from the same instance and
        // methods, and such delegates compare equal.
        foreach (var _msgFrame in this._messageFrame)
        {
            _msgFrame.setEvent(new TypeEffect.FinishTypeEffect(this.evFinishTypeEffect), new TypeEffect.SetAnimationFrame(this.evSetAnimationFrame));
        }

        // Starts every background texture at the reference background size. drawAniAndTexture
        // later overwrites the size with the data's own size for ZMG and ANI entries.
        foreach (var _bg in this._spriteBGs)
        {
            _bg.Tex.width = C.BG_WIDTH;
            _bg.Tex.height = C.BG_HEIGHT;
        }

        // The order in which objects are added here only matters before the first sort. List.Sort
        // is not stable, so objects with equal Priority can end up in any order after setViews.
        for (int i = 0; i < this._spriteBGs.Length; i++)
        {
            this._viewObjList.Add(this._spriteBGs[i]);
        }
        for (int i = 0; i < this._spriteEFBGs.Length; i++)
        {
            this._viewObjList.Add(this._spriteEFBGs[i]);
        }
        for (int i = 0; i < this._talkChar.Length; i++)
        {
            this._viewObjList.Add(this._talkChar[i]);
        }
        for (int i = 0; i < this._spriteEFCGs.Length; i++)
        {
            this._viewObjList.Add(this._spriteEFCGs[i]);
        }
        // The button and particle arrays are checked for null here and in setCamDelay. The other
        // layer arrays are used as if always assigned.
        if (this._spriteBtns != null)
        {
            for (int i = 0; i < this._spriteBtns.Length; i++)
            {
                this._viewObjList.Add(this._spriteBtns[i]);
            }
        }
        if (this._particles != null)
        {
            for (int i = 0; i < this._particles.Length; i++)
            {
                this._viewObjList.Add(this._particles[i]);
            }
        }
    }

    public void Init(csStoryDataManager storyDataManager)
    {
        this._storyDataManager = storyDataManager;
    }

    void Update()
    {
        // Values are updated before drawing, so the panels show this frame's alpha rather than
        // last frame's.
        this.UpdateDrawValues();

        this.UpdateDraw();
    }

    private void UpdateDrawValues()
    {
        if (this._story != null)
        {
            // Moves toward 1 while the story allows messages and is not in the mode that hides
            // labels, and toward 0 otherwise. For example, with a frame time of 0.016 s and a rate
            // of 12, each frame changes the alpha by 0.192, so a full fade takes about 6 frames.
            this._panelAlpha += ((this._story.checkMessageEnable() && !this._story.StoryAni.isDontShowLabelMode()) ? 1f : -1f) * _panelAlphaAmount * Time.deltaTime;
            // Keeps the alpha inside 0..1 so the fade stops at fully shown or fully hidden instead
            // of drifting past them.
            this._panelAlpha = Mathf.Clamp01(this._panelAlpha);
        }
    }

    private void UpdateDraw()
    {
        if (this._story != null)
        {
            if (this._panelMessage != null)
            {
                // Assigns only when the value differs, so a settled fade writes nothing to the
                // panels.
                if (this._panelMessage.alpha != this._panelAlpha)
                {
                    this._panelMessage.alpha = this._panelAlpha;
                }
            }
            if (this._panelBtn != null)
            {
                if (this._panelBtn.alpha != this._panelAlpha)
                {
                    this._panelBtn.alpha = this._panelAlpha;
                }
            }
            // The heroine gets the alpha each frame through its own method, and _heroine must be
            // assigned.
            this._heroine.updateForcingAlpha(this._panelAlpha);
            if (this._spriteHeroineBG != null)
            {
                if (this._spriteHeroineBG.alpha != this._panelAlpha)
                {
                    this._spriteHeroineBG.alpha = this._panelAlpha;
                }
            }
        }
    }

    /// <summary>
    /// Builds or moves the anchor objects for the position numbers in listUsedPos, using x and y
    /// from the scene position table. Each used number gets two anchors, one under the first
    /// animation view and one under the 2D view. Anchors from earlier calls stay in the maps even
    /// when their number is no longer in the list.
    /// </summary>
    public void updatePositions(List<string> listUsedPos)
    {
        // The maps are created here on first use, which is why this must run before any draw call
        // that looks up an anchor.
        if (this._posDic == null)
        {
            this._posDic = new Dictionary<string, GameObject>();
        }
        if (this._posDic2D == null)
        {
            this._posDic2D = new Dictionary<string, GameObject>();
        }

        GameObject _anim = this._objAnimViews[0];

        Dictionary<string, Dictionary<string, string>> posDicList = this.GM.StrMgr.ScenePosition.getObjPositionDicList();
        // Every table entry used must contain "x" and "y" keys, because they are read with the
        // dictionary indexer.
        foreach (string posNo in posDicList.Keys)
        {
            if (! listUsedPos.Contains(posNo))
            {
                continue;
            }
            // ここで追加
            string posKey = "POS_" + posNo;
            // Pass 0 works on the 3D anchor under _objAnimViews[0], and pass 1 works on the 2D
            // anchor under _obj2DView. For example, position "3" yields "POS_3" in both maps.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    _anim = this._objAnimViews[0];
                }
                else
                {
                    _anim = this._obj2DView;
                }

                // An existing anchor is only moved and rescaled. The two-argument Vector3
                // constructor leaves z at 0.
                if (i == 0 && this._posDic.ContainsKey(posKey))
                {
                    float fix_x = csAssistFunc.ToFloat(posDicList[posNo]["x"]);
                    float fix_y = csAssistFunc.ToFloat(posDicList[posNo]["y"]);
                    this._posDic[posKey].transform.localPosition = new Vector3(
                        fix_x,
                        fix_y
                    );
                    this._posDic[posKey].transform.localScale = new Vector3(
                        1f, 1f
                    );
                }
                else if (i == 1 && this._posDic2D.ContainsKey(posKey))
                {
                    float fix_x = csAssistFunc.ToFloat(posDicList[posNo]["x"]);
                    float fix_y = csAssistFunc.ToFloat(posDicList[posNo]["y"]);
                    this._posDic2D[posKey].transform.localPosition = new Vector3(
                        fix_x,
                        fix_y
                    );
                    this._posDic2D[posKey].transform.localScale = new Vector3(
                        1f, 1f
                    );
                }
                else
                {
                    // A missing anchor is created as a child of the current view and takes the
                    // view's layer, so the same cameras that render the view also render the
                    // layers placed under it.
                    GameObject obj = new GameObject();
                    obj.name = posKey;
                    obj.layer = _anim.gameObject.layer;
                    obj.transform.parent = _anim.gameObject.transform;
                    float fix_x = csAssistFunc.ToFloat(posDicList[posNo]["x"]);
                    float fix_y = csAssistFunc.ToFloat(posDicList[posNo]["y"]);
                    obj.transform.localPosition = new Vector3(
                        fix_x,
                        fix_y
                    );
                    obj.transform.localScale = new Vector3(
                        1f, 1f
                    );
                    // The new anchor is stored under its name, which equals posKey, so later calls
                    // and the draw methods find it.
                    if (i == 0)
                    {
                        this._posDic.Add(obj.name, obj);
                    }
                    else
                    {
                        this._posDic2D.Add(obj.name, obj);
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Clearing the story stops UpdateDrawValues and UpdateDraw from touching panels while the
        // object is being torn down.
        this._story = null;

        foreach (var _msgFrame in this._messageFrame)
        {
            _msgFrame.unsetEvent(new TypeEffect.FinishTypeEffect(this.evFinishTypeEffect), new TypeEffect.SetAnimationFrame(this.evSetAnimationFrame));
        }
    }

    /// <summary>
    /// Sets every drawable's alpha-animation delay. Only a "stop" camera work passes its Delay;
    /// null or any other camera type passes -1. Front effects and the heroine are not updated here.
    /// </summary>
    public void setCamDelay(csStoryCameraWork.CameraWorkInfo info)
    {
        float camDelay = -1f;
        if (info != null)
        {
            if (info.CamType == csStoryCameraWork.CameraWorkType.stop)
            {
                camDelay = info.Delay;
            }
        }
        for (int i = 0; i < this._spriteBGs.Length; i++)
        {
            this._spriteBGs[i].TimeAlphaAnimation = camDelay;
        }
        for (int i = 0; i < this._spriteEFBGs.Length; i++)
        {
            this._spriteEFBGs[i].TimeAlphaAnimation = camDelay;
        }
        for (int i = 0; i < this._talkChar.Length; i++)
        {
            this._talkChar[i].TimeAlphaAnimation = camDelay;
        }
        for (int i = 0; i < this._spriteEFCGs.Length; i++)
        {
            this._spriteEFCGs[i].TimeAlphaAnimation = camDelay;
        }
        if (this._spriteBtns != null)
        {
            for (int i = 0; i < this._spriteBtns.Length; i++)
            {
                this._spriteBtns[i].TimeAlphaAnimation = camDelay;
            }
        }
        if (this._particles != null)
        {
            for (int i = 0; i < this._particles.Length; i++)
            {
                this._particles[i].TimeAlphaAnimation = camDelay;
            }
        }
    }

    public void setMessageFramesHidden()
    {
        // Walks frames 0 through currentMSGFrameIndex inclusive, so the index must stay below the
        // frame count. checkTypeEffect runs on each frame before it is deactivated.
        for (int i = 0; i <= this.currentMSGFrameIndex; i++)
        {
            this._messageFrame[i].checkTypeEffect();
            this._messageFrame[i].setObjActive(false);
        }
    }

    /// <summary>
    /// Sets the typing speed on every stacked frame, and on both old-style typewriters when the old
    /// frame object exists.
    /// </summary>
    public void setMessageSpeed(int speed)
    {
        foreach (var _msgFrame in this._messageFrame)
        {
            _msgFrame.setMessageSpeed(speed);
        }
        if (this._objOldMessageFrame != null)
        {
            _typeofOldName.charsPerSecond = speed;
            _typeofOldMessage.charsPerSecond = speed;
        }
    }

    public csTalkChar GetCurrentTalkChar()
    {
        // Returns the slot of the speaking character. It returns null when the row's UImgNo is not
        // an index into the character slots.
        if (this.StoryRow.IsUImgNoIsIndex)
        {
            return this.TalkChars[this.StoryRow.UImgNoToIndex];
        }
       return null;
    }

    /// <summary>
    /// A pure query: true only when no stacked frame is still typing and the old-style typewriter
    /// is unassigned, inactive, finished according to boolDon, or holds null text. The loop stops
    /// at the first unfinished frame.
    /// </summary>
    public bool isTypeEffectDone()
    {
        bool _done = true;
        foreach (var _msgFrame in this._messageFrame)
        {
            if (!_msgFrame.isTypeEffectDone())
            {
                if (_done)
                {
                    _done = false;
                    break;
                }
            }
        }
        if (_done == true && this._typeofOldMessage != null && this._typeofOldMessage.gameObject.activeSelf && ! this._typeofOldMessage.boolDon && this._typeofOldMessage.mText != null)
        {
            _done = false;
        }
        return _done;
    }

    /// <summary>
    /// Unlike isTypeEffectDone, this does not stop at the first unfinished frame: it calls
    /// checkTypeEffect on every stacked frame and calls Stop on a running old-style typewriter. It
    /// returns false if anything was still running when the call began.
    /// </summary>
    public bool checkTypeEffect()
    {
        bool _done = true;
        foreach (var _msgFrame in this._messageFrame)
        {
            if (!_msgFrame.checkTypeEffect())
            {
                if (_done)
                {
                    _done = false;
                }
            }
        }
        if (this._typeofOldMessage != null && this._typeofOldMessage.gameObject.activeSelf && !this._typeofOldMessage.boolDon && this._typeofOldMessage.mText != null)
        {
            this._typeofOldMessage.Stop();
            _done = false;
        }
        return _done;
    }

    /// <summary>
    /// Decides whether a character that is being hidden may fade out. It returns false with no
    /// story, or when the row's animation has a fade-in, and true otherwise. The animation info
    /// found for the row's AnimationStr must not be null.
    /// </summary>
    private bool isCharUseFade()
    {
        if (this._story == null)
        {
            return false;
        }
        csStoryAnimation.csSTAniInfo _aniInfo = this._story.StoryAni.getAniInfoForKey(this.StoryRow.AnimationStr);
        csStoryFadePhaseController.csFadeInfo _fadeInfo = _aniInfo.fadeInfo;
        if (_fadeInfo != null && _fadeInfo.isFadeIn)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reports whether the sprite that a WAIT control type waits on is still animating. Each manual
    /// type and its _AUTOPLAY twin map to the same layer and zero-based slot. For example,
    /// WAIT_EF_CG3 checks _spriteEFCGs[2], and WAIT_IMG1 checks the eye sprite of _talkChar[0].
    /// </summary>
    public bool isAnimaationingSsSprite(csStory.ControllType controllType)
    {
        int uCharIndex = 0;
        bool isTalkChar = false;
        bool isBG = false;
        bool isEFCG = false;
        bool isEFBG = false;
        bool isFront = false;
        switch (controllType)
        {
            case csStory.ControllType.WAIT_IMG1_AUTOPLAY:
            case csStory.ControllType.WAIT_IMG1: uCharIndex = 0; isTalkChar = true; break;
            case csStory.ControllType.WAIT_IMG2_AUTOPLAY:
            case csStory.ControllType.WAIT_IMG2: uCharIndex = 1; isTalkChar = true; break;
            case csStory.ControllType.WAIT_IMG3_AUTOPLAY:
            case csStory.ControllType.WAIT_IMG3: uCharIndex = 2; isTalkChar = true; break;
            case csStory.ControllType.WAIT_IMG4_AUTOPLAY:
            case csStory.ControllType.WAIT_IMG4: uCharIndex = 3; isTalkChar = true; break;
            case csStory.ControllType.WAIT_IMG5_AUTOPLAY:
            case csStory.ControllType.WAIT_IMG5: uCharIndex = 4; isTalkChar = true; break;
            case csStory.ControllType.WAIT_IMG6_AUTOPLAY:
            case csStory.ControllType.WAIT_IMG6: uCharIndex = 5; isTalkChar = true; break;
            case csStory.ControllType.WAIT_IMG7_AUTOPLAY:
            case csStory.ControllType.WAIT_IMG7: uCharIndex = 6; isTalkChar = true; break;
            case csStory.ControllType.WAIT_BG1_AUTOPLAY:
            case csStory.ControllType.WAIT_BG1: uCharIndex = 0; isBG = true; break;
            case csStory.ControllType.WAIT_BG2_AUTOPLAY:
            case csStory.ControllType.WAIT_BG2: uCharIndex = 1; isBG = true; break;
            case csStory.ControllType.WAIT_EF_CG1_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_CG1: uCharIndex = 0; isEFCG = true; break;
            case csStory.ControllType.WAIT_EF_CG2_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_CG2: uCharIndex = 1; isEFCG = true; break;
            case csStory.ControllType.WAIT_EF_CG3_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_CG3: uCharIndex = 2; isEFCG = true; break;
            case csStory.ControllType.WAIT_EF_CG4_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_CG4: uCharIndex = 3; isEFCG = true; break;
            case csStory.ControllType.WAIT_EF_BG1_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_BG1: uCharIndex = 0; isEFBG = true; break;
            case csStory.ControllType.WAIT_EF_BG2_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_BG2: uCharIndex = 1; isEFBG = true; break;
            case csStory.ControllType.WAIT_EF_F1_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_F1: uCharIndex = 0; isFront = true; break;
            case csStory.ControllType.WAIT_EF_F2_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_F2: uCharIndex = 1; isFront = true; break;
            case csStory.ControllType.WAIT_EF_F3_AUTOPLAY:
            case csStory.ControllType.WAIT_EF_F3: uCharIndex = 2; isFront = true; break;
        }
        // Character waits look at the eye sprite, AniSpriteE. Every other layer looks at its
        // AniSprite.
        if (isTalkChar)
        {
            if (this._talkChar[uCharIndex].gameObject.activeSelf && this._talkChar[uCharIndex].AniSpriteE.enabled)
            {
                return this._talkChar[uCharIndex].AniSpriteE.IsPlaying();
            }
        }
        else if (isBG)
        {
            if (this._spriteBGs[uCharIndex].gameObject.activeSelf && this._spriteBGs[uCharIndex].AniSprite.enabled)
            {
                return this._spriteBGs[uCharIndex].AniSprite.IsPlaying();
            }
        }
        else if (isEFCG)
        {
            if (this._spriteEFCGs[uCharIndex].gameObject.activeSelf && this._spriteEFCGs[uCharIndex].AniSprite.enabled)
            {
                return this._spriteEFCGs[uCharIndex].AniSprite.IsPlaying();
            }
        }
        else if (isEFBG)
        {
            if (this._spriteEFBGs[uCharIndex].gameObject.activeSelf && this._spriteEFBGs[uCharIndex].AniSprite.enabled)
            {
                return this._spriteEFBGs[uCharIndex].AniSprite.IsPlaying();
            }
        }
        else if (isFront)
        {
            if (this._spriteFrontEFs[uCharIndex].gameObject.activeSelf && this._spriteFrontEFs[uCharIndex].AniSprite.enabled)
            {
                return this._spriteFrontEFs[uCharIndex].AniSprite.IsPlaying();
            }
        }
        // Also reached for control types outside the switch, because all layer flags stay false. A
        // sprite that is inactive or disabled counts as not playing.
        return false;
    }

    /// <summary>
    /// Routes text either to the single old-style frame or to the stacked frames, depending on
    /// frameType. isEffectWriter false makes the typing finish immediately through checkTypeEffect.
    /// controllType decides whether the stack grows, resets or redraws.
    /// </summary>
    public void setText(string text, int size, int uImgNo, bool isChanged, int showImgCnt, csStory.ControllType controllType, csStory.PageType pageType, bool isEffectWriter, int uCharNo, csStory.FrameType frameType)
    {
        // Old-style path: every stacked frame is emptied and hidden, and the stack index returns
        // to 0, so only the old frame shows text.
        if (frameType == csStory.FrameType.OLD_STYLE || frameType == csStory.FrameType.OLD_STYLE_CENTER || frameType == csStory.FrameType.OLD_STYLE_CENTER_LEFT)
        {
            this.currentMSGFrameIndex = 0;
            for (int i = 0; i < this._messageFrame.Length; ++i)
            {
                csStoryMessageFrame _msgFrame = this._messageFrame[i];
                _msgFrame.setText(string.Empty, 40, uImgNo, true, 0, this._talkChar, pageType, false);
                _msgFrame.setObjActive(false);
            }
            // The speaker name comes from character info keyed by uCharNo as a string.
            string _name = this.GM.StrMgr.CharInfo.getName(uCharNo.ToString());
            // Both CENTER types center the text, and CENTER_LEFT also switches to the statically
            // positioned label. For example, OLD_STYLE_CENTER_LEFT gives true and true, and
            // OLD_STYLE gives false and false.
            bool _isCenter = (frameType == csStory.FrameType.OLD_STYLE_CENTER || frameType == csStory.FrameType.OLD_STYLE_CENTER_LEFT);
            bool _isCenterStatic = (frameType == csStory.FrameType.OLD_STYLE_CENTER_LEFT);
            this.setTextOldStyle(_name, text, size, _isCenter, _isCenterStatic);
            if (!isEffectWriter)
            {
                this.checkTypeEffect();
            }
        }
        else
        {
            // Stacked path: the old frame is cleared first. Empty name and message make
            // setTextOldStyle hide it.
            this.setTextOldStyle(string.Empty, string.Empty, size, false, false);
            // Unchanged content with an ordinary control type is a redraw of the same line, so
            // nothing is touched. The add and delete types pass through even when the content has
            // not changed.
            if (!isChanged && controllType != csStory.ControllType.ADD_MESSAGE && controllType != csStory.ControllType.ADD_SKIP_MESSAGE_START && controllType != csStory.ControllType.ADD_SKIP_MESSAGE_END && controllType != csStory.ControllType.DELETE_PREV_MESSAGE)
            {
                return;
            }
            // Deleting previous messages restarts the stack, so the new text lands in frame 0 and
            // frames above it are cleared below.
            if (controllType == csStory.ControllType.DELETE_PREV_MESSAGE)
            {
                this.currentMSGFrameIndex = 0;
            }
            bool _hasDraw = false;
            // Frames at or below the index are shown, and frames above it are emptied with size 40
            // and hidden. The frame at the index gets the new text. For example, with the index at
            // 1, frame 0 keeps its old line, frame 1 gets the new text, and frames 2 and up are
            // cleared.
            for (int i = 0; i < this._messageFrame.Length; ++i)
            {
                if (i <= this.currentMSGFrameIndex)
                {
                    csStoryMessageFrame _msgFrame = this._messageFrame[i];
                    _msgFrame.setObjActive(true);
                }
                else
                {
                    csStoryMessageFrame _msgFrame = this._messageFrame[i];
                    _msgFrame.setText(string.Empty, 40, uImgNo, true, 0, this._talkChar, pageType, false);
                    _msgFrame.setObjActive(false);
                }
                if (i == this.currentMSGFrameIndex && !_hasDraw)
                {
                    csStoryMessageFrame _msgFrame = this._messageFrame[(this.currentMSGFrameIndex % this._messageFrame.Length)];
                    _msgFrame.setText(text, size, uImgNo, isChanged, showImgCnt, this._talkChar, pageType, false);
                    _hasDraw = true;
                }
            }
            // After adding a line, the index moves up so that the next line goes into the next
            // frame. For example, two ADD_MESSAGE rows in a row fill frames 0 and 1. The twin
            // frame types read from the current row keep reusing the same frame.
            if (controllType == csStory.ControllType.ADD_MESSAGE || (controllType == csStory.ControllType.ADD_SKIP_MESSAGE_START))
            {
                if (!(StoryRow.FrameType == csStory.FrameType.TWIN01 || StoryRow.FrameType == csStory.FrameType.NOTARGET_TWIN01_ICON))
                {
                    ++this.currentMSGFrameIndex;
                }
            }
            // Skip-message rows and non-typing writes finish the typing at once on every frame.
            if (controllType == csStory.ControllType.ADD_SKIP_MESSAGE_START || controllType == csStory.ControllType.ADD_SKIP_MESSAGE_END || !isEffectWriter)
            {
                this.checkTypeEffect();
            }
            // Resetting after the text is placed means the closing line of a skip run is drawn
            // first and the next line starts again at frame 0.
            if (controllType == csStory.ControllType.ADD_SKIP_MESSAGE_END)
            {
                this.currentMSGFrameIndex = 0;
            }
        }
    }

    /// <summary>
    /// Fills or clears the old-style frame. Empty name and empty message clear both typewriters and
    /// hide the frame and its label. Anything else shows them and sets the size and alignment.
    /// </summary>
    private void setTextOldStyle(string name, string message, int size, bool isCenter, bool isCenterStatic)
    {
        if (this._objOldMessageFrame == null)
        {
            return;
        }
        // Both strings must be empty to clear. A name with an empty message still shows the frame.
        if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(message))
        {
            _typeofOldName.SetText(string.Empty, 0);
            _typeofOldMessage.SetText(string.Empty, 0);
            if (this._objOldMessageFrame.activeSelf)
            {
                this._objOldMessageFrame.SetActive(false);
                this._labelOldMessage.gameObject.SetActive(false);
            }
        }
        else
        {
            //文字盤追加
            if (!this._objOldMessageFrame.activeSelf)
            {
                // The frame and its label are activated together, matching the way they are hidden
                // together.
                this._objOldMessageFrame.SetActive(true);
                this._labelOldMessage.gameObject.SetActive(true);
            }
            // Both labels get the size because which label is enabled depends on isCenterStatic
            // below.
            this._labelOldMessage.fontSize = size;
            this._labelOldMessageCenterLeft.fontSize = size;
            if (isCenter)
            {
                this._labelOldMessage.alignment = NGUIText.Alignment.Center;
            }
            else
            {
                this._labelOldMessage.alignment = NGUIText.Alignment.Left;
            }
            // Static centering switches from the normal label to the horizontally centered label,
            // and the normal label's alignment only matters when it stays enabled.
            this._labelOldMessage.enabled = !isCenterStatic;
            this._labelOldMessageCenterLeft.enabled = isCenterStatic;
            // The name's typing effect is stopped right after it is set, while the message keeps
            // its typing effect.
            _typeofOldName.SetText(name, 0);
            _typeofOldName.Stop();
            // The static-centering flag is set before SetText, so the message is laid out with the
            // mode chosen for this call.
            _typeofOldMessage.isCenteringStaticPosition = isCenterStatic;
            _typeofOldMessage.SetText(message, 0);
        }
    }

    /// <summary>
    /// Disables each sprite component and deactivates its object, so that neither rendering nor
    /// updates continue.
    /// </summary>
    private void hideSsSpriteS(SsSprite[] allSprite)
    {
        foreach (var _sprite in allSprite)
        {
            _sprite.enabled = false;
            _sprite.gameObject.SetActive(false);
        }
    }

    private void hideBGImg(csStoryBGImg bg)
    {
        bg.hideObjs();
    }

    private void hideBGAlphaAnimation(csStoryBGImg bg)
    {
        bg.hideAnimation();
    }

    private void hideBGImgs(csStoryBGImg[] allBG)
    {
        foreach (var _bg in allBG)
        {
            hideBGImg(_bg);
        }
    }

    /// <summary>
    /// Hides the character's parts, then disables the component and deactivates its object.
    /// hideHeroine does the same for the single heroine.
    /// </summary>
    private void hideTalkChar(csTalkChar[] allChar)
    {
        foreach (var _char in allChar)
        {
            _char.hideObjs();
            _char.enabled = false;
            _char.gameObject.SetActive(false);
        }
    }
    private void hideHeroine()
    {
        _heroine.hideObjs();
        _heroine.enabled = false;
        _heroine.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the drawer to a blank state. It clears the row caches and the stack index, empties
    /// the text, hides every frame and resets each layer, so the next draw calls redraw everything.
    /// </summary>
    public void resetDrawObjs()
    {
        this._drawBGPrevIndex = -1;
        this._drawChPrevIndex = -1;
        this._drawHeroPrevIndex = -1;
        this._drawEfPrevIndex = -1;
        this._drawEfCgPrevIndex = -1;
        this._drawEfBgPrevIndex = -1;
        this._drawEfFrontPrevIndex = -1;
        this._drawBtnPrevIndex = -1;
        this._drawParticlesPrevIndex = -1;
        this.currentMSGFrameIndex = 0;
        // An empty NORMAL write with isChanged true clears the old frame and sets frame 0 active
        // with empty text. The loop that follows then hides that frame along with the rest.
        setText(string.Empty, 40, 0, true, 0, csStory.ControllType.NORMAL, csStory.PageType.NONE, false, 0, csStory.FrameType.NORMAL);
        foreach (var _msgFrame in this._messageFrame)
        {
            _msgFrame.setObjActive(false);
        }
        // Front effects and the heroine are reset here as well, even though setViews does not
        // order them.
        this.resetBGImgs(this._spriteBGs);
        this.resetTalkChar(this._talkChar);
        this.resetBGImgs(this._spriteEFCGs);
        this.resetBGImgs(this._spriteEFBGs);
        this.resetBtnImgs(this._spriteBtns);
        this.resetBGImgs(this._spriteFrontEFs);
        this.resetParticles(this._particles);
        this.resetHeroine();
    }

    private void resetBGImgs(csStoryBGImg[] allBG)
    {
        foreach (var _bg in allBG)
        {
            _bg.resetObjs();
        }
    }

    private void resetBtnImgs(csStoryBtnImg[] allBtn)
    {
        foreach (var _Btn in allBtn)
        {
            _Btn.resetObjs();
        }
    }

    private void resetParticles(csStoryParticles[] allParticles)
    {
        foreach (var _particles in allParticles)
        {
            _particles.resetObjs();
        }
    }

    private void resetTalkChar(csTalkChar[] allChar)
    {
        foreach (var _char in allChar)
        {
            _char.resetObjs();
        }
    }
    /// <summary>
    /// Resets the heroine's parts and disables the background sprite behind her, matching the state
    /// drawHeroine leaves when there is no heroine data.
    /// </summary>
    private void resetHeroine()
    {
        _heroine.resetObjs();
        if (this._spriteHeroineBG != null)
        {
            this._spriteHeroineBG.enabled = false;
        }
    }

    /// <summary>
    /// When the speaker is a character slot whose mouth animation is running, this pauses the mouth
    /// and sets it to the image's default mouth frame. An empty slot uses frame 0.
    /// </summary>
    public void stopMouseAnimation()
    {
        if (this.StoryRow.IsUImgNoIsIndex)
        {
            int _uImgNoIndex = this.StoryRow.UImgNoToIndex;
            if (this._talkChar[_uImgNoIndex].AniSpriteM.IsPlaying())
            {
                this._talkChar[_uImgNoIndex].AniSpriteM.Pause();
                SceneData.SpriteData _data = this.StoryRow.Img[_uImgNoIndex];
                float _defaultMouthFrame = 0f;
                if (_data != null)
                {
                    _defaultMouthFrame = this.GM.StrMgr.Imgs.getMouthFrame(_data.imgKey);
                }
                this._talkChar[_uImgNoIndex].AniSpriteM.AnimFrame = _defaultMouthFrame;
            }
        }
    }

    /// <summary>
    /// Called by a message frame when its typing ends. It forwards to the story, then stops the
    /// speaker's mouth unless the row's checkMinStrCnt returns true.
    /// </summary>
    private void evFinishTypeEffect()
    {
        if (this._story != null)
        {
            this._story.finishTypeEffect();
        }

        if (!this.StoryRow.checkMinStrCnt())
        {
            this.stopMouseAnimation();
        }
    }

    /// <summary>
    /// The mouth-frame callback from the frames. 100 selects the heroine, and any other value is a
    /// one-based slot, so uImgNo 3 drives _talkChar[2].
    /// </summary>
    private void evSetAnimationFrame(int uImgNo, float frame)
    {
        if (uImgNo == 100)
        {
            this._heroine.setAnimationFrameM(frame);
        }
        else
        {
            this._talkChar[uImgNo - 1].setAnimationFrameM(frame);
        }
    }

    /// <summary>
    /// Chooses the slot whose eye animation is replayed from the sprite object's name, which must
    /// match exactly. Unknown names are ignored. drawChar calls this once to start the first blink
    /// and registers it so each finished blink schedules the next one.
    /// </summary>
    private void evFinishCharEAnimation(SsSprite sprite)
    {
        switch (sprite.gameObject.name)
        {
            case "Sprite IMG_1_E": this.replayEyeAnimation(0); break;
            case "Sprite IMG_2_E": this.replayEyeAnimation(1); break;
            case "Sprite IMG_3_E": this.replayEyeAnimation(2); break;
            case "Sprite IMG_4_E": this.replayEyeAnimation(3); break;
            case "Sprite IMG_5_E": this.replayEyeAnimation(4); break;
            case "Sprite IMG_6_E": this.replayEyeAnimation(5); break;
            case "Sprite IMG_7_E": this.replayEyeAnimation(6); break;
            case "Sprite IMG_100_E": this.replayEyeAnimation(100); break;
        }
    }

    /// <summary>
    /// Replays a slot's eye animation after a delay and at a speed taken from the character's info.
    /// 100 selects the heroine.
    /// </summary>
    private void replayEyeAnimation(int index)
    {
        int uCharNo;
        if (index == 100)
        {
            uCharNo = this.StoryRow.getImgUCharNoHero();
        }
        else
        {
            uCharNo = this.StoryRow.getImgUCharNo(index);
        }

        Dictionary<string, string> _dic = this.GM.StrMgr.CharInfo.getDic(uCharNo.ToString());
        // The defaults are a random delay between 0.5 and 5 seconds and speed 1. These apply when
        // character info is missing or lacks any one of the three keys.
        float _time = UnityEngine.Random.Range(0.5f, 5f);
        float _speed = 1f;
        if (_dic != null)
        {
            // Only when all three keys are present are base, range and speed read. The delay then
            // comes from genarateRandomValue(base, range).
            if (_dic.ContainsKey("eye_interval") && _dic.ContainsKey("eye_interval_range") && _dic.ContainsKey("eye_speed"))
            {
                float _base = csAssistFunc.ToFloat(_dic["eye_interval"]);
                float _range = csAssistFunc.ToFloat(_dic["eye_interval_range"]);
                _time = csAssistFunc.genarateRandomValue(_base, _range);
                _speed = csAssistFunc.ToFloat(_dic["eye_speed"]);
            }
        }
        if (index == 100)
        {
            this._heroine.playAnimationE(_speed, _time);
        }
        else
        {
            this._talkChar[index].playAnimationE(_speed, _time);
        }
    }

    /// <summary>
    /// A fixed-slot form of evFinishCharEAnimation that replays slot 0 without reading the sprite
    /// name. The following six methods do the same for slots 1 to 6.
    /// </summary>
    private void evFinishCharEAnimation01(SsSprite sprite)
    {
        this.replayEyeAnimation(0);
    }
    private void evFinishCharEAnimation02(SsSprite sprite)
    {
        this.replayEyeAnimation(1);
    }
    private void evFinishCharEAnimation03(SsSprite sprite)
    {
        this.replayEyeAnimation(2);
    }
    private void evFinishCharEAnimation04(SsSprite sprite)
    {
        this.replayEyeAnimation(3);
    }
    private void evFinishCharEAnimation05(SsSprite sprite)
    {
        this.replayEyeAnimation(4);
    }
    private void evFinishCharEAnimation06(SsSprite sprite)
    {
        this.replayEyeAnimation(5);
    }
    private void evFinishCharEAnimation07(SsSprite sprite)
    {
        this.replayEyeAnimation(6);
    }

    /// <summary>
    /// Activates the animation view picked by the row's ViewType, orders the drawables by Priority,
    /// and applies the row's priority overrides. Depths are given out from 40 in steps of 5.
    /// </summary>
    public void setViews()
    {
        GameObject _currentObj = this._objAnimViews[(int)this.StoryRow.ViewType];
        foreach (var _obj in this._objAnimViews)
        {
            _obj.SetActive(_obj == _currentObj);
        }

        // Sorts by descending Priority. For example, priorities 10, 5 and 1 get depths 40, 45 and
        // 50.
        this._viewObjList.Sort(new ComparerViewObjs());
        int _depth = 40;
        for (int i = 0; i < this._viewObjList.Count; ++i)
        {
            this._viewObjList[i].setDepth(_depth);
            _depth += 5;
        }

        // Each override moves the object of FrontColumn to just after the object of TargetColumn.
        // Overrides run in order, so later ones see earlier moves, and depths are given out again
        // afterwards.
        if (this.StoryRow.Priority.Count > 0)
        {
            foreach (csStory.RowData.RowPriority _pr in this.StoryRow.Priority)
            {
                // When no object matches FrontColumn, the index stays 0, so the first object in
                // the list is moved.
                int _indexFront = 0;
                int _indexTarget = 0;
                bool _hasTarget = false;
                csStoryViewObjBase _obj = null;
                for (int i = 0; i < this._viewObjList.Count; ++i)
                {
                    if (this._viewObjList[i].DBColumnName.Equals(_pr.FrontColumn))
                    {
                        _indexFront = i;
                        break;
                    }
                }
                // The object is removed before the target is searched, so the target index refers
                // to the shortened list. For example, [A,B,C,D] with A after C becomes [B,C,A,D],
                // with A at depth 50.
                _obj = this._viewObjList[_indexFront];
                this._viewObjList.RemoveAt(_indexFront);
                for (int i = 0; i < this._viewObjList.Count; ++i)
                {
                    if (this._viewObjList[i].DBColumnName.Equals(_pr.TargetColumn))
                    {
                        _indexTarget = i;
                        _hasTarget = true;
                        break;
                    }
                }
                if (_hasTarget)
                {
                    this._viewObjList.Insert(_indexTarget + 1, _obj);
                }
                else
                {
                    // Without a match for TargetColumn, the moved object goes to the end of the
                    // list and gets the largest depth.
                    this._viewObjList.Insert(this._viewObjList.Count, _obj);
                }
            }
            _depth = 40;
            for (int i = 0; i < this._viewObjList.Count; ++i)
            {
                this._viewObjList[i].setDepth(_depth);
                _depth += 5;
            }
        }
    }

    // BGの描画
    public void drawBG()
    {
        // Skips when this row has already been drawn. Otherwise the row's background entries are
        // drawn into the slot with the same index. Each slot's alpha flag and translate name are
        // looked up by that slot's DB column name.
        if (this._drawBGPrevIndex == this.StoryRow.CurrentIndex)
        {
            return;
        }

        this._drawBGPrevIndex = this.StoryRow.CurrentIndex;

        // The loop runs over the row's Bg length without checking _spriteBGs, so the row must not
        // hold more backgrounds than there are slots.
        for (int i = 0; i < this.StoryRow.Bg.Length; i++)
        {
            string _clName = this._spriteBGs[i].DBColumnName;
            // Uses the short overload: 3D anchors and no fixed Z, so backgrounds keep z 0 inside
            // their anchor.
            this.drawAniAndTexture(this.StoryRow.Bg[i], this._spriteBGs, i,
                this.StoryRow.checkIsAlphaAnimation(_clName),
                this.StoryRow.checkIsTranslateAnimation(_clName),
                this.StoryRow.Shader);
        }
    }

    public void drawBtn()
    {
        // Same row-index cache as the other layers. Buttons are drawn into matching slots and
        // placed under the 2D anchors.
        if (this._drawBtnPrevIndex == this.StoryRow.CurrentIndex)
        {
            return;
        }

        this._drawBtnPrevIndex = this.StoryRow.CurrentIndex;

        for (int i = 0; i < this.StoryRow.Btn.Length; i++)
        {
            this.drawBtnTextureAndSprite(this.StoryRow.Btn[i], this._spriteBtns, i);
        }
    }

    public void drawParticles()
    {
        // Redraws particles once per row index. drawParticle replaces a particle only when its
        // source data changes.
        if (this._drawParticlesPrevIndex == this.StoryRow.CurrentIndex)
        {
            return;
        }

        this._drawParticlesPrevIndex = this.StoryRow.CurrentIndex;

        for (int i = 0; i < this.StoryRow.Particles.Length; i++)
        {
            this.drawParticle(this.StoryRow.Particles[i], this._particles, i);
        }
    }

    public void drawPlayerName()
    {
    }

    public void drawLabel()
    {
        // Re-reads the text speed first, so a setting changed between lines applies to this line.
        this.setMessageSpeed(this.GM.GameInfo.CurrentTextSpeed);
        string valContent = this.StoryRow.Content;
        // The choice and result pages blank the text, so no message is typed for those rows.
        if (this.StoryRow.Page == csStory.PageType.SELECT_DOUBT || this.StoryRow.Page == csStory.PageType.SELECT_ROUTE || this.StoryRow.Page == csStory.PageType.DOUBT_GROUP_RESULT || this.StoryRow.Page == csStory.PageType.SELECT)
        {
            valContent = string.Empty;
        }
        // Removes each span from "@h:@" through "@:h@", markers included, while both markers are
        // present. For example, "A@h:@x@:h@B" gives start 1 and length 6+4-1=9, which leaves "AB".
        while (valContent.IndexOf("@h:@") >= 0 && valContent.IndexOf("@:h@") >= 0)
        {
            valContent = valContent.Remove(valContent.IndexOf("@h:@"), valContent.IndexOf("@:h@") + "@:h@".Length - valContent.IndexOf("@h:@"));
        }

        // isEffectWriter true lets the typing effect run instead of finishing at once.
        this.setText(valContent, this.StoryRow.FontSize, this.StoryRow.UImgNo, this.StoryRow.IsChangedContent, this.StoryRow.CurrentShowImgCount(), this.StoryRow.ControllType, this.StoryRow.Page, true, this.StoryRow.UCharNo, this.StoryRow.FrameType);
    }
    public void drawLabelNoEffectWriter()
    {
        // Same marker stripping as drawLabel, but without blanking choice pages. isEffectWriter is
        // false, so setText ends the typing right away.
        string valContent = this.StoryRow.Content;
        while (valContent.IndexOf("@h:@") >= 0 && valContent.IndexOf("@:h@") >= 0)
        {
            valContent = valContent.Remove(valContent.IndexOf("@h:@"), valContent.IndexOf("@:h@") + "@:h@".Length - valContent.IndexOf("@h:@"));
        }

        this.setText(valContent, this.StoryRow.FontSize, this.StoryRow.UImgNo, this.StoryRow.IsChangedContent, this.StoryRow.CurrentShowImgCount(), this.StoryRow.ControllType, this.StoryRow.Page, false, this.StoryRow.UCharNo, this.StoryRow.FrameType);
    }

    public void hideLabel()
    {
        // Resets the stack and hides all frames, then writes empty text with the row's own flags.
        // setText's rules decide what else is cleared, for example hiding the old-style frame on
        // the stacked path.
        this.currentMSGFrameIndex = 0;
        foreach (var _msgFrame in this._messageFrame)
        {
            _msgFrame.setObjActive(false);
        }
        this.setText(string.Empty, this.StoryRow.FontSize, this.StoryRow.UImgNo, this.StoryRow.IsChangedContent, this.StoryRow.CurrentShowImgCount(), this.StoryRow.ControllType, this.StoryRow.Page, false, this.StoryRow.UCharNo, this.StoryRow.FrameType);
    }

    // 主人公の描画
    public void drawHeroine()
    {
        // Draws the heroine once per row index. mouthFrame is -1 unless the row gives a custom
        // one, and -1 tells drawChar to play the mouth animation for the line.
        csStory.RowData _row = this.StoryRow;
        if (this._drawHeroPrevIndex == _row.CurrentIndex)
        {
            return;
        }

        this._drawHeroPrevIndex = _row.CurrentIndex;

        drawHeroine(_row.Heroine, this._heroine, _row.CntEnableContnetLength, !_row.IsChangedContent, !_row.IsCustomMouseFrame ? -1f : _row.MouthFrame, _row.checkIsAlphaAnimation(this._heroine.DBColumnName), _row.Shader);
    }

    public void drawSituation()
    {
        // Empty Situation leaves the label unchanged, and "NONE" clears it. This method does not
        // cache by row index and does not check the label for null.
        csStory.RowData _row = this.StoryRow;
        if (!string.IsNullOrEmpty(_row.Situation))
        {
            if (_row.Situation.Equals("NONE"))
            {
                this._labelSituation.text = string.Empty;
            }
            else
            {
                this._labelSituation.text = _row.Situation;
            }
        }
    }

    // キャラの描画
    public void drawCh()
    {
        // Draws once per row index. The loop is bounded by both the row's images and the slots, so
        // extra entries on either side are ignored.
        csStory.RowData _row = this.StoryRow;
        if (this._drawChPrevIndex == _row.CurrentIndex)
        {
            return;
        }

        this._drawChPrevIndex = _row.CurrentIndex;

        for (int i = 0; i < _row.Img.Length && i < this._talkChar.Length; i++)
        {
            string _clName = this._talkChar[i].DBColumnName;
            // isSameContent is the inverse of IsChangedContent. A -1 mouth frame means no custom
            // frame, so the mouth animation plays with the line's length.
            drawChar(_row.Img[i], this._talkChar[i], i, _row.CntEnableContnetLength, !_row.IsChangedContent, !_row.IsCustomMouseFrame ? -1f : _row.MouthFrame, _row.checkIsAlphaAnimation(_clName), _row.checkIsTranslateAnimation(_clName), _row.Shader);
        }
    }

    // エフェクトの描画
    public void drawEffect()
    {
        // Draws both effect CGs, with fixed Z, and effect BGs under one cache. It keeps its own
        // cache index, separate from drawEfCg and drawEfBg.
        if (this._drawEfPrevIndex == this.StoryRow.CurrentIndex)
        {
            return;
        }

        this._drawEfPrevIndex = this.StoryRow.CurrentIndex;

        for (int i = 0; i < this.StoryRow.EfCg.Length; i++)
        {
            string _clName = this._spriteEFCGs[i].DBColumnName;
            drawAniAndTexture(this.StoryRow.EfCg[i], this._spriteEFCGs, i,
                this.StoryRow.checkIsAlphaAnimation(_clName),
                this.StoryRow.checkIsTranslateAnimation(_clName),
                this.StoryRow.Shader, true);
        }

        for (int i = 0; i < this.StoryRow.EfBg.Length; i++)
        {
            string _clName = this._spriteEFBGs[i].DBColumnName;
            drawAniAndTexture(this.StoryRow.EfBg[i], this._spriteEFBGs, i,
                this.StoryRow.checkIsAlphaAnimation(_clName),
                this.StoryRow.checkIsTranslateAnimation(_clName),
                this.StoryRow.Shader);
        }
    }

    // EfCgの描画
    public void drawEfCg()
    {
        if (this._drawEfCgPrevIndex == this.StoryRow.CurrentIndex)
        {
            return;
        }

        this._drawEfCgPrevIndex = this.StoryRow.CurrentIndex;

        // Unlike drawEffect, this loop is also bounded by the slot count. The trailing true asks
        // drawAniAndTexture for a Z from SubValues or the position table.
        for (int i = 0; i < this.StoryRow.EfCg.Length && i < this._spriteEFCGs.Length; i++)
        {
            string _clName = this._spriteEFCGs[i].DBColumnName;
            drawAniAndTexture(this.StoryRow.EfCg[i], this._spriteEFCGs, i,
                this.StoryRow.checkIsAlphaAnimation(_clName),
                this.StoryRow.checkIsTranslateAnimation(_clName),
                this.StoryRow.Shader, true);
        }
    }

    // EfBgの描画
    public void drawEfBg()
    {
        if (this._drawEfBgPrevIndex == this.StoryRow.CurrentIndex)
        {
            return;
        }

        this._drawEfBgPrevIndex = this.StoryRow.CurrentIndex;

        // Effect BGs are drawn without a fixed Z, so their z inside the anchor is 0.
        for (int i = 0; i < this.StoryRow.EfBg.Length; i++)
        {
            string _clName = this._spriteEFBGs[i].DBColumnName;
            drawAniAndTexture(this.StoryRow.EfBg[i], this._spriteEFBGs, i,
                this.StoryRow.checkIsAlphaAnimation(_clName),
                this.StoryRow.checkIsTranslateAnimation(_clName),
                this.StoryRow.Shader);
        }
    }

    // エフェクトの描画
    public void drawEffectFront()
    {
        if (this._drawEfFrontPrevIndex == this.StoryRow.CurrentIndex)
        {
            return;
        }

        this._drawEfFrontPrevIndex = this.StoryRow.CurrentIndex;

        // Front effects call the full overload directly with is2D true. They hang under the 2D
        // anchors, scale against the screen size and use a fixed Z.
        for (int i = 0; i < this.StoryRow.EfFront.Length && i < this._spriteFrontEFs.Length; i++)
        {
            string _clName = this._spriteFrontEFs[i].DBColumnName;
            drawAniAndTexture(this.StoryRow.EfFront[i], this._spriteFrontEFs, i,
                true,
                this.StoryRow.checkIsAlphaAnimation(_clName),
                this.StoryRow.checkIsTranslateAnimation(_clName),
                this.StoryRow.Shader, true);
        }
    }

    /// <summary>
    /// ライトの描画
    /// </summary>
    public void drawLight()
    {
    }

    #region 表示用

    // AnimationのSprite再生
    private void playAnimationMouth(int index, csTalkChar talkChar, int contentLength)
    {
        // The speaking slot with non-empty content plays the mouth animation at the character's
        // mouth speed for contentLength. Any other slot is frozen on its image's default mouth
        // frame, which is 0 when the slot has no data. Index 100 reads the heroine's data.
        if (this.StoryRow.IsUImgNoIsIndex && index == StoryRow.UImgNoToIndex && !string.IsNullOrEmpty(StoryRow.Content))
        {
            float _mouthSpeed = this.GM.StrMgr.CharInfo.getMouthSpeed(StoryRow.UCharNo.ToString());
            talkChar.playAnimationM(_mouthSpeed, contentLength);
        }
        else
        {
            SceneData.SpriteData _data = null;
            float _defaultMouthFrame = 0f;
            if (index == 100)
            {
                _data = this.StoryRow.Heroine;
            }
            else
            {
                _data = this.StoryRow.Img[index];
            }
            if (_data != null)
            {
                _defaultMouthFrame = this.GM.StrMgr.Imgs.getMouthFrame(_data.imgKey);
            }
            talkChar.setAnimationFrameM(_defaultMouthFrame);
        }
    }

    private void setAnimationFrameMouse(int index, csTalkChar talkChar, float frame)
    {
        // Same speaker test as playAnimationMouth. The speaker gets the given frame, and any other
        // slot gets its image's default mouth frame.
        if (this.StoryRow.IsUImgNoIsIndex && index == StoryRow.UImgNoToIndex && !string.IsNullOrEmpty(StoryRow.Content))
        {
            talkChar.setAnimationFrameM(frame);
        }
        else
        {
            SceneData.SpriteData _data = null;
            float _defaultMouthFrame = 0f;
            if (index == 100)
            {
                _data = this.StoryRow.Heroine;
            }
            else
            {
                _data = this.StoryRow.Img[index];
            }
            if (_data != null)
            {
                _defaultMouthFrame = this.GM.StrMgr.Imgs.getMouthFrame(_data.imgKey);
            }
            talkChar.setAnimationFrameM(_defaultMouthFrame);
        }
    }

    /// <summary>
    /// Convenience form with no extra offset.
    /// </summary>
    private void setCharPositionProc(SceneData.SpriteData data, GameObject obj, string posKey)
    {
        this.setCharPositionProc(data, obj, posKey, Vector3.zero);
    }

    /// <summary>
    /// Parents obj under the 3D anchor posKey, which must exist in _posDic, and computes the local
    /// position. Eye and image offsets go into x and y, Z comes from the position table, SubValues
    /// override x, y and z, then customOffset is added and a horizontal flip is applied if the
    /// table asks for one.
    /// </summary>
    private void setCharPositionProc(SceneData.SpriteData data, GameObject obj, string posKey, Vector3 customOffset)
    {
        GameObject _obj = this._posDic[posKey];
        obj.transform.parent= _obj.transform;
        float _x = 0;
        float _y = 0;
        float _z = -202f;
        Vector2 _charaOffset = Vector2.zero;

        // The eye offset moves x the opposite way. For example, an eye offset of 12 puts the
        // character 12 units to the left.
        _charaOffset = getCharacterEyeOffset(data);
        _x = _x  - _charaOffset.x;

        // The image offset also subtracts from x but adds to y.
        _charaOffset = this.GM.StrMgr.Imgs.getOffset(data.imgKey);
        _x = _x  - _charaOffset.x;
        _y = _y  + _charaOffset.y;

        // positionファイルのZ取得
        _z = this.GM.StrMgr.ScenePosition.getPosition(data.position).z;

        // A SubValues x or y replaces the offset result with an absolute value. The anchor's own
        // local position is subtracted so the object ends up at that value in the anchor's parent
        // space. For example, an anchor at x=200 with SubValues x=150 gives a local x of -50.
        if (data.SubValues != null && data.SubValues.ContainsKey("x"))
        {
            float fix_x =  -(_obj.transform.localPosition.x) + csAssistFunc.ToFloat(data.SubValues["x"]);
            _x = fix_x;
        }
        if (data.SubValues != null && data.SubValues.ContainsKey("y"))
        {
            float fix_y =  -(_obj.transform.localPosition.y) + csAssistFunc.ToFloat(data.SubValues["y"]);
            _y = fix_y;
        }
        if (data.SubValues != null && data.SubValues.ContainsKey("z"))
        {
            float fix_z = csAssistFunc.ToFloat(data.SubValues["z"]);
            _z = fix_z;
        }

        // overwrite
        _x += customOffset.x;
        // customOffset is added after any SubValues override, so callers can shift a character
        // even when it has been placed absolutely.
        _y += customOffset.y;
        _z += customOffset.z;


        obj.transform.localPosition = new Vector3(_x, _y, _z);

        // A reversed position turns the object 180 degrees about Y, mirroring it horizontally.
        bool _rH = this.GM.StrMgr.ScenePosition.getReverseH(data.position);
        csAssistFunc.RotationformSetY(obj.gameObject.transform, (_rH)? 180f : 0f);
    }

    /// <summary>
    /// Looks up the eye offset for a sprite. Two project settings try the pose-and-cloth key first
    /// and fall back to the pose key. Other projects use only the pose key. The result is zero when
    /// neither key is known.
    /// </summary>
    private Vector2 getCharacterEyeOffset(SceneData.SpriteData data)
    {
        Vector2 _charaOffset = Vector2.zero;

        string _keyCostume = data.imgPoseName;
        if (C.kPROJECT == C.PROJECT.DETECT2)
        {
            string _subKey = data.imgPoseClothName;
            if (this.GM.StrMgr.EyeOffset.isHaveKey(_subKey))
            {
                _charaOffset = this.GM.StrMgr.EyeOffset.getOffset(_subKey);
            }
            else if (this.GM.StrMgr.EyeOffset.isHaveKey(_keyCostume))
            {
                _charaOffset = this.GM.StrMgr.EyeOffset.getOffset(_keyCostume);
            }
        }
        else if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
            string _subKey = data.imgPoseClothName;
            if (this.GM.StrMgr.EyeOffset.isHaveKey(_subKey))
            {
                _charaOffset = this.GM.StrMgr.EyeOffset.getOffset(_subKey);
            }
            else if (this.GM.StrMgr.EyeOffset.isHaveKey(_keyCostume))
            {
                _charaOffset = this.GM.StrMgr.EyeOffset.getOffset(_keyCostume);
            }
        }
        else
        {
            if (this.GM.StrMgr.EyeOffset.isHaveKey(_keyCostume))
            {
                _charaOffset = this.GM.StrMgr.EyeOffset.getOffset(_keyCostume);
            }
        }

        return _charaOffset;
    }

    #endregion

    #region ProcDrawMain

    /// <summary>
    /// Draws the heroine through drawChar with index 100, no translate and isSetPosition false, so
    /// the heroine keeps her placed position. Her background sprite is then enabled only for real,
    /// non-"none" data.
    /// </summary>
    private void drawHeroine(SceneData.SpriteData data, csTalkChar imgChar, int contentLength, bool isSameContent, float mouthFrame, bool isAlphaAniOn, string customShader)
    {
        string translateName = null;
        this.drawChar(data, imgChar, 100, contentLength, isSameContent, mouthFrame, isAlphaAniOn, translateName, customShader, false);

        if (imgChar == null)
        {
            if (this._spriteHeroineBG != null)
            {
                this._spriteHeroineBG.enabled = false;
            }
            return;
        }
        if (data == null)
        {
            if (this._spriteHeroineBG != null)
            {
                this._spriteHeroineBG.enabled = false;
            }
            return;
        }

        if (this._spriteHeroineBG != null)
        {
            if (!data.IsNullOrEmpty() && !data.isNone())
            {
                this._spriteHeroineBG.enabled = true;
            }
            else
            {
                this._spriteHeroineBG.enabled = false;
            }
        }
    }

    /// <summary>
    /// Form used for normal slots, which also sets the position.
    /// </summary>
    private void drawChar(SceneData.SpriteData data, csTalkChar imgChar, int index, int contentLength, bool isSameContent, float mouthFrame, bool isAlphaAniOn, string translateName, string customShader)
    {
        this.drawChar(data, imgChar, index, contentLength, isSameContent, mouthFrame, isAlphaAniOn, translateName, customShader, true);
    }

    /// <summary>
    /// キャラの描画
    /// </summary>
    private void drawChar(SceneData.SpriteData data, csTalkChar imgChar, int index, int contentLength, bool isSameContent, float mouthFrame, bool isAlphaAniOn, string translateName, string customShader, bool isSetPosition)
    {
        // A missing slot or missing data returns before any state or translate is changed. The
        // logs appear only when the debug flag is on.
        if (imgChar == null)
        {
            if (C.IsStoryDrawCharDebugLog)
            {
                MyDebug.Log("DRAWCHAR "+ index + ", imgChar null");
            }
            return;
        }
        if (data == null)
        {
            if (C.IsStoryDrawCharDebugLog)
            {
                MyDebug.Log("DRAWCHAR " + index + ", data null");
            }
            return;
        }

        //doubtFailFaceId はデータに保持しておく
        imgChar.DoubtFailFaceId = data.doubtFailFaceId;

        // These values are copied on every call, even when the sprite data has not changed.
        imgChar.ImgNameData = data.ImgNameData;

        // スタンドインスライド用
        imgChar.setCharNo((byte)(index + 1), csAssistFunc.ToByte(data.uCharNo));

        // 位置
        string posKey = "POS_" + data.position;
        // The position is set only when the anchor exists and positioning is wanted. _posDic must
        // already exist, which means updatePositions has run.
        if (_posDic.ContainsKey(posKey) && isSetPosition != false)
        {
            setCharPositionProc(data, imgChar.gameObject, posKey);
            if (C.IsStoryDrawCharDebugLog)
            {
                MyDebug.Log("DRAWCHAR " + index + ", set position");
            }
        }
        else
        {
            if (C.IsStoryDrawCharDebugLog)
            {
                MyDebug.Log("DRAWCHAR " + index + ", no position");
            }
        }

        // && binds tighter than ||, so this branch runs either for non-empty data that differs
        // from the previous data, or for any call with a custom shader, even when the image is
        // unchanged.
        if (!data.IsNullOrEmpty() && imgChar.isSameToPrevSpriteData(data) != true || !string.IsNullOrEmpty(customShader))
        {
            imgChar.IsAlphaAnimation = isAlphaAniOn;

            // 固定シェーダーがある場合には適応する
            if (!string.IsNullOrEmpty(data.shader))
            {
                // A shader fixed on the data itself wins over the row shader.
                customShader = data.shader;
            }

            if (C.IsStoryDrawCharDebugLog)
            {
                MyDebug.Log("DRAWCHAR " + index + ", draw");
            }

            // An empty shader or "NONE" becomes "Default", so every show call gets a real shader
            // name.
            if (string.IsNullOrEmpty(customShader) || customShader.Equals("NONE"))
            {
                customShader = "Default";
            }

            // Read before PrevOrgData is overwritten. It is true when the slot was empty or "NONE"
            // before, and only then does the fade at the end play.
            bool _isFirst = string.IsNullOrEmpty(imgChar.PrevOrgData) || imgChar.PrevOrgData.Equals("NONE");

            imgChar.PrevOrgData = data.Org;
            imgChar.PrevSpriteData = data;

            // Clears any earlier blink callback, so only the one registered below for a layered
            // image stays active.
            imgChar.resetFinishAnimationEDelegate();
            if (data.isNone())
            {
                // "none" data hides the character. The fade is used only when isCharUseFade allows
                // it and the alpha flag is on.
                imgChar.hideObjs(this.isCharUseFade() ? isAlphaAniOn : false);
                if (C.IsStoryDrawCharDebugLog)
                {
                    MyDebug.Log("DRAWCHAR " + index + ",  none -> hideObjs");
                }
            }
            else
            {
                // ZMG: a still image with no eye or mouth animation. The rear texture comes from
                // filename, and front and center layers are optional.
                if (data.fileType == SceneData.SpriteData.FileType.ZMG)
                {
                    imgChar.hideAnimationMouth();
                    imgChar.hideAnimationEye();
                    Texture _rearTexture = this._storyDataManager.getTexDatas(data.filename);
                    imgChar.showAnimationRearTex(_rearTexture, customShader);
                    // Eye offset transforms are applied only when the rear texture was found.
                    if (_rearTexture != null)
                    {
                        imgChar.showTexture();
                        imgChar.setTransformAnimations(this.getCharacterEyeOffset(data));
                    }
                    if (!string.IsNullOrEmpty(data.frontImgFilename))
                    {
                        _rearTexture = this._storyDataManager.getTexDatas(data.frontImgFilename);
                        imgChar.showAnimationFrontTex(_rearTexture, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationFrontTex();
                    }
                    if (!string.IsNullOrEmpty(data.centerImgFilename))
                    {
                        imgChar.setTransformAnimations(this.getCharacterEyeOffset(data));
                        _rearTexture = this._storyDataManager.getTexDatas(data.centerImgFilename);
                        imgChar.showAnimationCenterTex(_rearTexture, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationCenterTex();
                    }
                }
                else if (data.fileType == SceneData.SpriteData.FileType.ANI)
                {
                    // ANI: the eyes show the full animation from Fullname, the mouth is hidden,
                    // and the rear, front and center textures are optional.
                    imgChar.hideAnimationMouth();

                    if (!string.IsNullOrEmpty(data.rearImgFilename))
                    {
                        Texture _rearTexture = this._storyDataManager.getTexDatas(data.rearImgFilename);
                        imgChar.showAnimationRearTex(_rearTexture, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationRearTex();
                    }

                    SsAnimation _animE = this._storyDataManager.getAnimDatas(data.Fullname);

                    if (_animE != null)
                    {
                        imgChar.showAnimationE(_animE, data.cnt, true, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationEye();
                    }

                    if (!string.IsNullOrEmpty(data.frontImgFilename))
                    {
                        Texture _frontTexture = this._storyDataManager.getTexDatas(data.frontImgFilename);
                        imgChar.showAnimationFrontTex(_frontTexture, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationFrontTex();
                    }
                    if (!string.IsNullOrEmpty(data.centerImgFilename))
                    {
                        imgChar.setTransformAnimations(this.getCharacterEyeOffset(data));
                        Texture _centerTexture = this._storyDataManager.getTexDatas(data.centerImgFilename);
                        imgChar.showAnimationCenterTex(_centerTexture, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationCenterTex();
                    }
                }
                else
                {
                    //Rear//
                    if (!string.IsNullOrEmpty(data.rearImgFilename))
                    {
                        Texture _rearTexture = this._storyDataManager.getTexDatas(data.rearImgFilename);
                        imgChar.showAnimationRearTex(_rearTexture, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationRearTex();
                    }

                    // Layered character: the rear texture, eye animation, mouth animation, front
                    // and center layers are set up in that order, with the eye offset applied to
                    // the animations.
                    imgChar.setTransformAnimations(this.getCharacterEyeOffset(data));

                    SsAnimation _animE = this._storyDataManager.getAnimDatas(data.Fullname);
                    SsAnimation _animM = this._storyDataManager.getAnimDatas(data.FullnameMouse);

                    if (_animE != null)
                    {
                        imgChar.showAnimationE(_animE, data.cnt, false, customShader, false);
                        // Called right away so the first blink is scheduled with a random delay.
                        // The registered delegate then schedules each later blink when one
                        // finishes.
                        evFinishCharEAnimation(imgChar.AniSpriteE);
                        imgChar.setFinishAnimationEDelegate(this.evFinishCharEAnimation);
                    }
                    else
                    {
                        imgChar.hideAnimationEye();
                    }

                    if (_animM != null)
                    {
                        imgChar.showAnimationM(_animM, false, customShader, false);
                        // The mouth is set up only when the content changed. A row mouth frame of
                        // 0 or more freezes the mouth on that frame, and -1 plays the mouth
                        // animation for the line. Either way, the frame used is stored as
                        // DefaultMouthFrame.
                        if (!isSameContent)
                        {
                            if (mouthFrame >= 0f)
                            {
                                this.setAnimationFrameMouse(index, imgChar, mouthFrame);
                                imgChar.DefaultMouthFrame = mouthFrame;
                            }
                            else
                            {
                                this.playAnimationMouth(index, imgChar, contentLength);
                                float _defaultMouthFrame = this.GM.StrMgr.Imgs.getMouthFrame(data.imgKey);
                                imgChar.DefaultMouthFrame = _defaultMouthFrame;
                            }
                        }
                    }
                    else
                    {
                        imgChar.hideAnimationMouth();
                    }

                    if (!string.IsNullOrEmpty(data.frontImgFilename))
                    {
                        Texture _frontTexture = this._storyDataManager.getTexDatas(data.frontImgFilename);
                        imgChar.showAnimationFrontTex(_frontTexture, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationFrontTex();
                    }
                    if (!string.IsNullOrEmpty(data.centerImgFilename))
                    {
                        Texture _centerTexture = this._storyDataManager.getTexDatas(data.centerImgFilename);
                        imgChar.showAnimationCenterTex(_centerTexture, customShader);
                    }
                    else
                    {
                        imgChar.hideAnimationCenterTex();
                    }
                }
                // Fades in only when the slot was empty before, so changing from one image to
                // another does not fade.
                imgChar.playFadeAnimation(_isFirst ? isAlphaAniOn : false);//アニメーションが止まる場合があるのでここで実行してみる
            }
        }
        else if (!data.IsNullOrEmpty() && imgChar.isSameToPrevSpriteData(data) == true)
        {
            // Same image as before: no textures are reloaded and only the mouth is updated.
            // Changed content with no custom frame plays the mouth, and otherwise the given frame
            // is applied.
            if (!string.IsNullOrEmpty(data.shader))
            {
                customShader = data.shader;
            }

            if (string.IsNullOrEmpty(customShader) || customShader.Equals("NONE"))
            {
                customShader = "Default";
            }

            if (!isSameContent && mouthFrame < 0f)
            {
                this.playAnimationMouth(index, imgChar, contentLength);
            }
            else
            {
                this.setAnimationFrameMouse(index, imgChar, mouthFrame);
            }
        }
        else if (!imgChar.IsHide)
        {
            // Reached only for empty data with no custom shader. A character that is still visible
            // just has its texture shader set again.
            if (customShader.Equals("NONE"))
            {
                customShader = "Default";
            }
            imgChar.setTextureShader(customShader);
        }

        // The translate name is applied after any branch that ran. For the heroine it is null.
        imgChar.TranslateName = translateName;
        imgChar.PlayTranslate();
    }

    /// <summary>
    /// 3D form without a fixed Z.
    /// </summary>
    private void drawAniAndTexture(SceneData.SpriteData data, csStoryBGImg[] imgs, int index, bool isAlphaAniOn, string translateName, string customShader)
    {
        drawAniAndTexture(data, imgs, index, false, isAlphaAniOn, translateName, customShader, false);
    }

    /// <summary>
    /// 3D form that lets the caller ask for a fixed Z.
    /// </summary>
    private void drawAniAndTexture(SceneData.SpriteData data, csStoryBGImg[] imgs, int index, bool isAlphaAniOn, string translateName, string customShader, bool isNeedFixZ)
    {
        drawAniAndTexture(data, imgs, index, false, isAlphaAniOn, translateName, customShader, isNeedFixZ);
    }

    /// <summary>
    /// Returns the first image in the current row whose uCharNo equals the key. It returns null for
    /// an empty key or when nothing matches.
    /// </summary>
    private SceneData.SpriteData findDatarAtUCharNo(string uCharNo)
    {
        SceneData.SpriteData _ret = null;
        if (!string.IsNullOrEmpty(uCharNo))
        {
            foreach (var _img in this.StoryRow.Img)
            {
                if (_img != null && _img.uCharNo.Equals(uCharNo))
                {
                    _ret = _img;
                    break;
                }
            }
        }
        return _ret;
    }

    /// <summary>
    /// Draws a background or effect slot: it sizes the widget, shows a texture or animation when
    /// the data changes, and moves the slot to its anchor only when the data changed. Null data
    /// returns before the translate is touched.
    /// </summary>
    private void drawAniAndTexture(SceneData.SpriteData data, csStoryBGImg[] imgs, int index, bool is2D, bool isAlphaAniOn, string translateName, string customShader, bool isNeedFixZ)
    {
        if (data == null)
        {
            return;
        }
        // ZMG and ANI both set the widget to the data size, and ANI also scales the sprite against
        // a reference size.
        if (data.fileType == SceneData.SpriteData.FileType.ZMG)
        {
            imgs[index].Tex.width = (int)data.size.x;
            imgs[index].Tex.height = (int)data.size.y;
        }
        else if (data.fileType == SceneData.SpriteData.FileType.ANI)
        {
            imgs[index].Tex.width = (int)data.size.x;
            imgs[index].Tex.height = (int)data.size.y;
            // Backgrounds scale against the background reference size. For example, an animation
            // twice the reference width gets an x scale of 2.
            if (data.spriteType == SceneData.SpriteData.SpriteType.BG || data.spriteType == SceneData.SpriteData.SpriteType.EFFECT_BG)
            {
                Vector3 _localScale = new Vector3(1f, 1f, 1f);
                _localScale.x = data.size.x / C.BG_WIDTH;
                _localScale.y = data.size.y / C.BG_HEIGHT;
                imgs[index].AniSprite.transform.localScale = _localScale;
            }
            else
            {
                // Other sprites scale against the screen size on 2D anchors and against the
                // effect-CG reference size otherwise.
                Vector3 _localScale = new Vector3(1f, 1f, 1f);
                if (is2D)
                {
                    _localScale.x = data.size.x / (float)C.kSC_WIDTH;
                    _localScale.y = data.size.y / (float)C.kSC_HEIGHT;
                }
                else
                {
                    _localScale.x = data.size.x / C.EF_CG_WIDTH;
                    _localScale.y = data.size.y / C.EF_CG_HEIGHT;
                }
                imgs[index].AniSprite.transform.localScale = _localScale;
            }
        }

        // 位置
        string posKey;
        // Read before PrevSpriteData is updated. It gates the repositioning below, so a redraw
        // caused only by a shader keeps the current position.
        bool isDataChanged = !data.IsNullOrEmpty() && !imgs[index].isSameToPrevSpriteData(data);
        // Same precedence as in drawChar: changed non-empty data, or any custom shader, leads to a
        // full redraw.
        if (!data.IsNullOrEmpty() && imgs[index].isSameToPrevSpriteData(data) != true || !string.IsNullOrEmpty(customShader))
        {
            imgs[index].IsAlphaAnimation = isAlphaAniOn;
            // 固定シェーダーがある場合には適応する
            if (!string.IsNullOrEmpty(data.shader))
            {
                customShader = data.shader;
            }
            if (string.IsNullOrEmpty(customShader) || customShader.Equals("NONE"))
            {
                customShader = "Default";
            }
            // The data is recorded before showing. If the animation is missing, the next row with
            // the same data is treated as unchanged and is not tried again.
            imgs[index].PrevOrgData = data.Org;
            imgs[index].PrevSpriteData = data;

            // "none" hides the animation. Unlike characters, there is no fade check here.
            if (data.isNone())
            {
                imgs[index].hideAnimation();
            }
            else if (data.fileType == SceneData.SpriteData.FileType.ZMG)
            {
                Texture _newTexture = this._storyDataManager.getTexDatas(data.filename);
                imgs[index].setTexture(_newTexture, customShader);
                imgs[index].showTexture();
            }
            else
            {
                SsAnimation _anim = this._storyDataManager.getAnimDatas(data.Fullname);
                if (_anim != null)
                {
                    imgs[index].showAnimation(_anim, data.cnt, customShader);
                    imgs[index].showAniSprite();
                }
                else
                {
                    // A missing animation leaves the slot as it was and only logs when the debug
                    // flag is on.
                    if (C.IsShowStoryDataManagerDebugLog)
                    {
                        MyDebug.Log("No SsAnimation = " + data.Org);
                    }
                }
            }
        }
        else if ((data.IsNullOrEmpty() || !imgs[index].isSameToPrevSpriteData(data)) && !imgs[index].IsHide)
        {
            // Reached only for empty data with no custom shader on a visible slot. The shader is
            // set again on the texture and, when present, on the sprite's renderer, and the
            // renderer's draw call is reset.
            if (customShader.Equals("NONE"))
            {
                customShader = "Default";
            }

            imgs[index].setTextureShader(customShader);
            SsSprite _sprite = imgs[index].AniSprite;
            UIUnityRenderer _renderer = _sprite.GetComponent<UIUnityRenderer>();
            if (_renderer != null)
            {
                _renderer.customShaderName = customShader;
                _renderer.customShader = this.GM.StrMgr.Shaders.getShader(customShader);
                _renderer.resetDrawCall();
            }
        }

        posKey = "POS_" + data.position;
        // Placement runs only when the data changed. It uses the 2D anchor map when is2D is set
        // and the 3D map otherwise.
        if (isDataChanged)
        {
            Dictionary<string, GameObject> _posList = !is2D ? this._posDic : this._posDic2D;
            if (_posList.ContainsKey(posKey))
            {
                GameObject _obj = _posList[posKey];
                imgs[index].gameObject.transform.parent = _obj.transform;
                // x and y default to 0, which puts the slot on the anchor. SubValues give absolute
                // values with the anchor's position subtracted, as in setCharPositionProc.
                float _x = 0;
                float _y = 0;
                float _z = 0;
                //データ調整用にその場で上書き//
                if (data.SubValues != null && data.SubValues.ContainsKey("x"))
                {
                    float fix_x = -(_obj.transform.localPosition.x) + csAssistFunc.ToFloat(data.SubValues["x"]);
                    _x = fix_x;
                }
                if (data.SubValues != null && data.SubValues.ContainsKey("y"))
                {
                    float fix_y = -(_obj.transform.localPosition.y) + csAssistFunc.ToFloat(data.SubValues["y"]);
                    _y = fix_y;
                }
                // Z is set only on request, from SubValues z or else the position table, and
                // otherwise stays 0.
                if (isNeedFixZ)
                {
                    if (data.SubValues != null && data.SubValues.ContainsKey("z"))
                    {
                        float fix_z = csAssistFunc.ToFloat(data.SubValues["z"]);
                        _z = fix_z;
                    }
                    else
                    {
                        // positionファイルのZ取得
                        _z = this.GM.StrMgr.ScenePosition.getPosition(data.position).z;
                    }
                }
                imgs[index].gameObject.transform.localPosition = new Vector3(_x, _y, _z);
                // Reversed positions mirror the slot by a 180 degree turn about Y.
                bool _rH = this.GM.StrMgr.ScenePosition.getReverseH(data.position);
                csAssistFunc.RotationformSetY(imgs[index].gameObject.transform, (_rH) ? 180f : 0f);
            }
            else
            {
                // Without an anchor, the position may name a character slot to follow. The slot
                // must be inside the row's Img array, and an empty slot leaves the effect where it
                // is.
                int _charNo = this.GM.StrMgr.ScenePosition.getTargetFaceImgNum(data.position);
                if (_charNo >= 0)
                {
                    if (this.StoryRow.Img[_charNo] != null)
                    {
                        string posKeyTarget = "POS_" + this.StoryRow.Img[_charNo].position;
                        Vector2 _charaOffset = this.getCharacterEyeOffset(this.StoryRow.Img[_charNo]);
                        Vector3 _vec = this.GM.StrMgr.ScenePosition.getPosition(data.position);
                        // setCharPositionProc subtracts the eye x and this offset adds it back, so
                        // x = vec.x - image offset x and y = image offset y + eye y + vec.y. For
                        // example, eye (10,4), image offset (3,2) and vec (5,6) give (2,12).
                        this.setCharPositionProc(this.StoryRow.Img[_charNo], imgs[index].gameObject, posKeyTarget, new Vector3(_charaOffset.x + _vec.x, _charaOffset.y + _vec.y, 0f + _vec.z));
                    }
                }
                else if (!string.IsNullOrEmpty(data.position) && !string.IsNullOrEmpty(data.uCharNo))
                {
                    // 1D_ptの背景エフェクト　同期位置に合わせて移動させる
                    if (data.spriteType == SceneData.SpriteData.SpriteType.EFFECT_CG || data.spriteType == SceneData.SpriteData.SpriteType.EFFECT_BG)
                    {
                        // Effect CGs and BGs tied to a uCharNo follow the anchor of the row image
                        // with that uCharNo. Any other sprite type stays where it is.
                        SceneData.SpriteData _basePlace = this.findDatarAtUCharNo(data.uCharNo);
                        if (_basePlace != null)
                        {
                            string posKeyTarget = "POS_" + _basePlace.position;
                            // The z offset is the depth times -0.000001, so slots with different
                            // depths get slightly different z. For example, depth 60 gives
                            // -0.00006.
                            this.setCharPositionProc(_basePlace, imgs[index].gameObject, posKeyTarget, new Vector3(0, 0, imgs[index].getDepth() * -0.000001f));
                        }
                    }
                }
            }
        }
        // The translate runs on every non-null call, whether or not the data changed.
        imgs[index].TranslateName = translateName;
        imgs[index].PlayTranslate();
    }

    /// <summary>
    /// Places a particle slot under its 3D anchor on every call, then replaces its effect only when
    /// the original data differs from the last one.
    /// </summary>
    private void drawParticle(SceneData.SpriteData data, csStoryParticles[] particles, int index)
    {
        if (data == null)
        {
            return;
        }

        // 位置
        string posKey = "POS_" + data.position;
        // Both flags are fixed, so particles always use the 3D anchors and never use alpha
        // animation.
        bool isExtend2D = false;
        bool isAlphaAniOn = false;
        {
            Dictionary<string, GameObject> _posList = !isExtend2D ? this._posDic : this._posDic2D;
            if (_posList.ContainsKey(posKey))
            {
                GameObject _obj = _posList[posKey];
                float _x = 0;
                float _y = 0;
                float _z = 0;
                // SubValues x and y are absolute values with the anchor's position subtracted. z
                // is taken from SubValues directly, with no position-table fallback.
                if (data.SubValues != null && data.SubValues.ContainsKey("x"))
                {
                    float fix_x = -(_obj.transform.localPosition.x) + csAssistFunc.ToFloat(data.SubValues["x"]);
                    _x = fix_x;
                }
                if (data.SubValues != null && data.SubValues.ContainsKey("y"))
                {
                    float fix_y = -(_obj.transform.localPosition.y) + csAssistFunc.ToFloat(data.SubValues["y"]);
                    _y = fix_y;
                }
                if (data.SubValues != null && data.SubValues.ContainsKey("z"))
                {
                    float fix_z = csAssistFunc.ToFloat(data.SubValues["z"]);
                    _z = fix_z;
                }
                particles[index].gameObject.transform.parent = _obj.transform;
                particles[index].gameObject.transform.localPosition = new Vector3(_x, _y, _z);
            }
        }

        particles[index].IsAlphaAnimation = isAlphaAniOn;
        // PrevOrgData is compared with Equals, so it must be non-null before the first draw.
        if (!data.IsNullOrEmpty() &&  !particles[index].PrevOrgData.Equals(data.Org))
        {
            particles[index].PrevOrgData = data.Org;

            // "none" removes the current effect. Other file types besides PARTICLE only record the
            // data and show nothing.
            if (data.isNone())
            {
                particles[index].Remove();
            } else if (data.fileType == SceneData.SpriteData.FileType.PARTICLE)
            {
                // The old effect is removed before the prefab is loaded from Resources, under the
                // story particles path plus filename, and added as a child.
                particles[index].Remove();
                string loadPath =C.STR_PATH_PREFABS_STORY_PARTICLES + "/" +  data.filename;
                GameObject _obj = NGUITools.AddChild(particles[index].gameObject, Resources.Load(loadPath) as GameObject);
                csAssistFunc.LocalTransformSetXAndY(_obj.transform, 0, 0);
                // The new instance is moved to local x and y 0 and given the slot's Priority as
                // its depth.
                particles[index].setDepth(particles[index].Priority);
            }
        }
    }

    /// <summary>
    /// Places a button under its 2D anchor on every call, at z 0. Its image, title, color, size and
    /// event are reloaded only when the original data changes.
    /// </summary>
    private void drawBtnTextureAndSprite(SceneData.SpriteData data, csStoryBtnImg[] btns, int index)
    {
        if (data == null)
        {
            return;
        }

        // 位置
        string posKey = "POS_" + data.position;
        // Buttons always use the 2D anchors and never use alpha animation.
        bool isExtend2D = true;
        bool isAlphaAniOn = false;
        {
            Dictionary<string, GameObject> _posList = !isExtend2D ? this._posDic : this._posDic2D;
            if (_posList.ContainsKey(posKey))
            {
                GameObject _obj = _posList[posKey];
                float _x = 0;
                float _y = 0;
                //データ調整用にその場で上書き//
                if (data.SubValues != null && data.SubValues.ContainsKey("x"))
                {
                    float fix_x = -(_obj.transform.localPosition.x) + csAssistFunc.ToFloat(data.SubValues["x"]);
                    _x = fix_x;
                }
                if (data.SubValues != null && data.SubValues.ContainsKey("y"))
                {
                    float fix_y = -(_obj.transform.localPosition.y) + csAssistFunc.ToFloat(data.SubValues["y"]);
                    _y = fix_y;
                }
                btns[index].gameObject.transform.parent = _obj.transform;
                btns[index].gameObject.transform.localPosition = new Vector3(_x, _y, 0f);
            }
        }

        btns[index].IsAlphaAnimation = isAlphaAniOn;
        // As for particles, PrevOrgData must be non-null for this comparison.
        if (!data.IsNullOrEmpty() && !btns[index].PrevOrgData.Equals(data.Org))
        {
            btns[index].PrevOrgData = data.Org;

            // "none" hides the button. Data types other than ZMG and ATLAS only record the data.
            if (data.isNone())
            {
                btns[index].hideAnimation();
            }
            else if (data.fileType == SceneData.SpriteData.FileType.ZMG)
            {
                // ZMG buttons use a texture, and the title, its RGB color, the size and the event
                // all come from the data.
                btns[index].setTexture(this._storyDataManager.getTexDatas(data.filename), data.btnTitle, data.btnTitleR, data.btnTitleG, data.btnTitleB);
                btns[index].setTextureSize((int)data.size.x, (int)data.size.y);
                btns[index].BtnEvent = data.btnEvent;
                btns[index].showTexture();
            }
            else if (data.fileType == SceneData.SpriteData.FileType.ATLAS)
            {
                // ATLAS buttons use a sprite named by spriteName from the atlas that the data
                // manager returns.
                btns[index].setSprite(this._storyDataManager.getAtlasDatas(data.filename), data.spriteName, data.btnTitle, data.btnTitleR, data.btnTitleG, data.btnTitleB);
                btns[index].setSpriteSize((int)data.size.x, (int)data.size.y);
                btns[index].BtnEvent = data.btnEvent;
                btns[index].showSprite();
            }

        }
    }

    #endregion

    #region IComparer

    /// <summary>
    /// Orders view objects by descending Priority for setViews.
    /// </summary>
    private class ComparerViewObjs : IComparer<csStoryViewObjBase>
    {
        /// <summary>
        /// Compares y with x to get descending order. For example, x=10 and y=5 gives
        /// 5.CompareTo(10) = -1, so the object with Priority 10 comes first.
        /// </summary>
        public int Compare(csStoryViewObjBase x, csStoryViewObjBase y)
        {
            return (y.Priority.CompareTo(x.Priority));
        }

    }

    #endregion
}
