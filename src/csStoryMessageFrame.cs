/*
 * Drives one story speech bubble: setText takes a page's message, turns inline markers into NGUI
 * color and bold tags, picks a screen offset from the project constant, the row's FrameType and
 * the number of shown portraits, then places the bubble through _follow (beside the heroine,
 * beside a talking character, or at a fixed frame position) and hands the text to exactly one of
 * four TypeEffect typers. The main, twin-01 and twin-02 vertical labels and the horizontal label
 * each have a typer, and the public setters for events, speed and font size send the same value to
 * all four. Frame type is always read from _storyDraw.StoryRow, so that row must be current before
 * setText, checkTypeEffect or the private checks run. checkTypeEffect and isTypeEffectDone let a
 * caller cut typing short before moving on.
 */
using UnityEngine;

public class csStoryMessageFrame : MonoBehaviour
{
    /// <summary>
    /// Source of StoryRow, whose FrameType, UImgNo, FramePosition and Img drive every layout and
    /// label choice below.
    /// </summary>
    [SerializeField] private csStoryDraw _storyDraw;
    /// <summary>
    /// The bubble object; its activeSelf is also the shown or hidden state that checkTypeEffect
    /// tests.
    /// </summary>
    [SerializeField] private csBoubleFollowTarget _follow;
    [SerializeField] private csUIVerticalLabelSpriteFixer _spriteFixer;
    [SerializeField] private UISprite _spriteLabelFrame;
    [SerializeField] private csUIVerticalLabel _labelMessage;
    [SerializeField] private csUIVerticalLabel _labelMessage01;
    [SerializeField] private csUIVerticalLabel _labelMessage02;
    [SerializeField] private csUIHorizonLabel _labelHorizonMessage;
    /// <summary>
    /// Each typer is driven together with the label of the same suffix in the set...Text methods
    /// below; the horizon typer goes with _labelHorizonMessage.
    /// </summary>
    [SerializeField] private TypeEffect _typeEffect = null;
    [SerializeField] private TypeEffect _typeEffect01 = null;
    [SerializeField] private TypeEffect _typeEffect02 = null;
    [SerializeField] private TypeEffect _typeEffectHorizon = null;


    /// <summary>
    /// Subscribes the same two handlers to all four typers, so whichever label is in use raises
    /// them. unsetEvent removes them only when given the same delegate instances, and calling this
    /// twice subscribes twice.
    /// </summary>
    public void setEvent(TypeEffect.FinishTypeEffect evEf, TypeEffect.SetAnimationFrame evAniFrame)
    {
        _typeEffect.evFinishTypeEffect += evEf;
        _typeEffect01.evFinishTypeEffect += evEf;
        _typeEffect02.evFinishTypeEffect += evEf;
        _typeEffect.evSetAnimationFrame += evAniFrame;
        _typeEffect01.evSetAnimationFrame += evAniFrame;
        _typeEffect02.evSetAnimationFrame += evAniFrame;
        _typeEffectHorizon.evFinishTypeEffect += evEf;
        _typeEffectHorizon.evSetAnimationFrame += evAniFrame;
    }

    public void unsetEvent(TypeEffect.FinishTypeEffect evEf, TypeEffect.SetAnimationFrame evAniFrame)
    {
        _typeEffect.evFinishTypeEffect -= evEf;
        _typeEffect01.evFinishTypeEffect -= evEf;
        _typeEffect02.evFinishTypeEffect -= evEf;
        _typeEffect.evSetAnimationFrame -= evAniFrame;
        _typeEffect01.evSetAnimationFrame -= evAniFrame;
        _typeEffect02.evSetAnimationFrame -= evAniFrame;
        _typeEffectHorizon.evFinishTypeEffect -= evEf;
        _typeEffectHorizon.evSetAnimationFrame -= evAniFrame;
    }


    /// <summary>
    /// The value goes unchanged into charsPerSecond of all four typers, so changing frame type
    /// between pages keeps the same pace.
    /// </summary>
    public void setMessageSpeed(int speed)
    {
        _typeEffect.charsPerSecond = speed;
        _typeEffect01.charsPerSecond = speed;
        _typeEffect02.charsPerSecond = speed;
        _typeEffectHorizon.charsPerSecond = speed;
    }


    /// <summary>
    /// True only when every one of the four typers has boolDon set, not just the typer for the
    /// current frame type.
    /// </summary>
    public bool isTypeEffectDone()
    {
        return _typeEffect.boolDon && _typeEffect01.boolDon && _typeEffect02.boolDon && _typeEffectHorizon.boolDon;
    }

    /// <summary>
    /// Looks only at the typer that belongs to the current FrameType. If the bubble is shown and
    /// that typer has text but is not done, it is stopped and false is returned so the caller can
    /// treat the call as having cut the typing short; true means nothing was running.
    /// </summary>
    public bool checkTypeEffect()
    {
        // Twin-01 variants check only _typeEffect01, twin-02 variants only _typeEffect02.
        if (_storyDraw.StoryRow.FrameType == csStory.FrameType.TWIN01 ||
            _storyDraw.StoryRow.FrameType == csStory.FrameType.NOTARGET_TWIN01_ICON ||
            _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_TWIN01 ||
            _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_NOTARGET_TWIN01_ICON)
        {
            if (_follow.gameObject.activeSelf && !_typeEffect01.boolDon && _typeEffect01.mText != null)
            {
                _typeEffect01.Stop();
                return false;
            }
        }
        else if (_storyDraw.StoryRow.FrameType == csStory.FrameType.TWIN02 ||
            _storyDraw.StoryRow.FrameType == csStory.FrameType.NOTARGET_TWIN02_ICON ||
            _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_TWIN02 ||
            _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_NOTARGET_TWIN02_ICON)
        {
            if (_follow.gameObject.activeSelf && !_typeEffect02.boolDon && _typeEffect02.mText != null)
            {
                _typeEffect02.Stop();
                return false;
            }
        }
        else
        {
            // Other frame types check the main vertical typer first and then the horizontal one;
            // at most one is stopped per call, so a second call is needed if both were running.
            if (_follow.gameObject.activeSelf && !_typeEffect.boolDon && _typeEffect.mText != null)
            {
                _typeEffect.Stop();
                return false;
            }

            if (_follow.gameObject.activeSelf && !_typeEffectHorizon.boolDon && _typeEffectHorizon.mText != null)
            {
                _typeEffectHorizon.Stop();
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// One size for all four labels; setText calls this only when the page has changed.
    /// </summary>
    public void setFontSize(int size)
    {
        _labelMessage.fontSize = size;
        _labelMessage01.fontSize = size;
        _labelMessage02.fontSize = size;
        _labelHorizonMessage.fontSize = size;
    }


    // 出たり引っ込んだり
    public void setObjActive(bool isActive)
    {
        // Shows or hides the bubble and the label sprite fixer together.
        _follow.gameObject.SetActive(isActive);
        _spriteFixer.gameObject.SetActive(isActive);
    }


    // フレームの裏表
    private bool checkIsFrameBgFlipOn(csStory.FrameType type)
    {
        // ターゲットなし系はFLIPなし
        return _storyDraw.StoryRow.FrameType != csStory.FrameType.NOTARGET_TWIN01_ICON &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.NOTARGET_TWIN02_ICON &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.NOTARGET &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.NOTARGET_ICON &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.OPACITY_NOTARGET_TWIN01_ICON &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.OPACITY_NOTARGET_TWIN02_ICON &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.OPACITY_NOTARGET &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.OPACITY_NOTARGET_ICON &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.NARRATION &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.OPACITY_TWIN01 &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.OPACITY_TWIN02 &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.TWIN01 &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.TWIN02 &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.OPACITY_PHONE &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.OPACITY_PHONE_ICON &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.PHONE &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.PHONE_ICON &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.ONLYLABEL &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.H_ONLYLABEL &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.H_ONLYLABEL_CENTER &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.H_ONLYLABEL_CENTER_LEFT &&
               _storyDraw.StoryRow.FrameType != csStory.FrameType.H_ONLYLABEL_CENTER_CENTER_LEFT;
    }


    /// <summary>
    /// True for frame types not anchored to a character: no-target, narration, phone and label-only
    /// variants, plain and OPACITY. TWIN01 and TWIN02 without NOTARGET are not listed, so they
    /// still follow a target even though they are drawn without flip; setText uses this to skip
    /// both character-following branches.
    /// </summary>
    private bool checkIsNoTarget()
    {
        // ターゲットなし
        return _storyDraw.StoryRow.FrameType == csStory.FrameType.NOTARGET ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.NOTARGET_ICON ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.NOTARGET_TWIN01_ICON ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.NOTARGET_TWIN02_ICON ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_NOTARGET ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_NOTARGET_ICON ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_NOTARGET_TWIN01_ICON ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_NOTARGET_TWIN02_ICON ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.NARRATION ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_PHONE ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_PHONE_ICON ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.PHONE ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.PHONE_ICON ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.ONLYLABEL ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER_LEFT ||
               _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER_CENTER_LEFT;
    }






    /// <summary>
    /// テキスト入力用
    /// ---------------------------------------------------------
    /// string text = メッセージの内容
    /// int size = フォントサイズ
    /// int uImgNo = 誰のターゲットに向かうか
    /// bool isChanged = ページが変わっているか、変化していないなら毎回処理をしない
    /// int showImgCnt = 中央立ち絵がいくつ出ているか
    /// csTalkChar[] talkChar = 上記引数で、どのキャラの前（どのターゲット）に移動するか決めるのにつかう
    /// csStory.PageType pageType = どんな検知か
    /// bool isDoubtGlass = 検知中に背景が戻っていないかのフラグ
    /// ---------------------------------------------------------
    /// </summary>
    /// <param name="text"></param>
    /// <param name="size"></param>
    /// <param name="uImgNo"></param>
    /// <param name="isChanged"></param>
    /// <param name="showImgCnt"></param>
    /// <param name="talkChar"></param>
    public void setText(string text, int size, int uImgNo, bool isChanged, int showImgCnt, csTalkChar[] talkChar, csStory.PageType pageType, bool isDoubtGlass)
    {
        // Non-empty text gets a leading NGUI color tag so every message starts black. Null or
        // empty text becomes empty and hides the bubble at once, even when isChanged is false.
        if (!string.IsNullOrEmpty(text))
        {
            text = "[000000]" + text;
        }
        else
        {
            text = string.Empty;
            // 出たり引っ込んだり
            _follow.gameObject.SetActive(false);
        }

        // テキスト色設定 //疑惑カードの単語
        if (isDoubtGlass)
        {
            // With the doubt glass active, marked words turn red on DOUBT pages and blue on any
            // other page type; without it they stay black, so the @d:@ marker never reaches a
            // label.
            if (pageType == csStory.PageType.DOUBT)
            {
                text = text.Replace("@d:@", "[FF0000]");
            }
            else
            {
                text = text.Replace("@d:@", "[0000FF]");
            }
        }
        else
        {
            text = text.Replace("@d:@", "[000000]");
        }

        // The bold markers become NGUI open and close bold tags.
        text = text.Replace("@b:@", "[b]");
        text = text.Replace("@/b:@", "[/b]");


        // ページが切り替わったタイミングでしか内部処理しない
        if (!isChanged)
        {
            // Font size, offsets, placement, typer routing and shake all run only on a page
            // change; the tag-replaced text is dropped when returning here.
            return;
        }

        // フォントサイズ設定
        setFontSize(size);

        // メッセージの位置設定
        Vector2 offset = new Vector2(200.0f, 150.5f);
        // offset ends up in _follow.Offset, while frameOffset is only passed to setForHeroine.
        // Both start at (200,150.5) and are overridden per project; of the projects here only
        // SUMATORI changes frameOffset.
        Vector2 frameOffset = new Vector2(200.0f, 150.5f);
        if (C.kPROJECT == C.PROJECT.DETECT)
        {
            offset = new Vector2(150.0f, -30.0f);
        }
        else if (C.kPROJECT == C.PROJECT.DETECT2)
        {
            offset = new Vector2(150.0f, 5.0f);
        }
        else if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
            offset = new Vector2(150.0f, 5.0f);
            frameOffset = new Vector2(145.0f, 230.5f);
        }

        // OPACITY_NORMAL keeps the project default from above; every other type reselects by
        // showImgCnt. Only projects other than DETECT, DETECT2 and SUMATORI see a difference: 0 to
        // 2 portraits give (200,150.5), 3 or more give (100,0). For example showImgCnt 4 in such a
        // project yields (100,0), which the frame-type switch below may overwrite again.
        switch (_storyDraw.StoryRow.FrameType)
        {
            case csStory.FrameType.OPACITY_NORMAL:
                break;
            default:
                {
                    switch (showImgCnt)
                    {
                        case 0:
                        case 1:
                            if (C.kPROJECT == C.PROJECT.DETECT)
                            {
                                offset = new Vector2(150.0f, -30.0f);
                            }
                            else if (C.kPROJECT == C.PROJECT.DETECT2)
                            {
                                offset = new Vector2(150.0f, 5.0f);
                            }
                            else if (C.kPROJECT == C.PROJECT.SUMATORI)
                            {
                                offset = new Vector2(150.0f, 5.0f);
                            }
                            else
                            {
                                offset = new Vector2(200.0f, 150.5f);
                            }
                            break;
                        case 2:
                            if (C.kPROJECT == C.PROJECT.DETECT)
                            {
                                offset = new Vector2(150.0f, -30.0f);
                            }
                            else if (C.kPROJECT == C.PROJECT.DETECT2)
                            {
                                offset = new Vector2(150.0f, 5.0f);
                            }
                            else if (C.kPROJECT == C.PROJECT.SUMATORI)
                            {
                                offset = new Vector2(150.0f, 5.0f);
                            }
                            else
                            {
                                offset = new Vector2(200.0f, 150.5f);
                            }
                            break;
                        default:
                            if (C.kPROJECT == C.PROJECT.DETECT)
                            {
                                offset = new Vector2(150.0f, -30.0f);
                            }
                            else if (C.kPROJECT == C.PROJECT.DETECT2)
                            {
                                offset = new Vector2(150.0f, 5.0f);
                            }
                            else if (C.kPROJECT == C.PROJECT.SUMATORI)
                            {
                                offset = new Vector2(150.0f, 5.0f);
                            }
                            else
                            {
                                offset = new Vector2(100.0f, 0.0f);
                            }
                            break;
                    }
                }
                break;
        }





        // 1.ヒロインの横について移動
        // ２.誰かの隣について移動
        // ３.ターゲットなし
        GameObject ancLeftBottom = GameObject.FindGameObjectWithTag("AncLeftBottom");
        // Heroine anchor: the object tagged AncLeftBottom if one exists, otherwise C.PLAYER_POS;
        // it is shifted below per frame type and used only by setForHeroine.
        Vector3 targetPos = (ancLeftBottom != null) ? ancLeftBottom.transform.position : C.PLAYER_POS;

        // フレームの裏表の設定
        switch (_storyDraw.StoryRow.FrameType)
        {
            // Second pass by frame type nudges the anchor in world units and for several types
            // sets frameOffset. Types not listed keep the offsets from above and the unshifted
            // anchor.
            case csStory.FrameType.NORMAL:
            case csStory.FrameType.OPACITY_NORMAL:
            case csStory.FrameType.OPACITY_IMITATIVE:
                // NORMAL family shifts the anchor by (+0.2,+0.05); THIEF also moves the heroine
                // frame to (100,190).
                targetPos = new Vector3(targetPos.x + 0.2f, targetPos.y + 0.05f);
                if (C.kPROJECT == C.PROJECT.THIEF)
                {
                    frameOffset = new Vector2(100.0f, 190.0f);
                }
                break;
            case csStory.FrameType.OPACITY_BIG:
                targetPos = new Vector3(targetPos.x + 0.3f, targetPos.y + 0.1f);
                break;

            case csStory.FrameType.TWIN01:
            case csStory.FrameType.TWIN02:
            case csStory.FrameType.OPACITY_TWIN01:
            case csStory.FrameType.OPACITY_TWIN02:
                // Twin frames reuse the portrait-count rule, but 0 to 2 portraits give (200,105)
                // for other projects. frameOffset then copies offset, so a twin bubble beside the
                // heroine uses one offset for both.
                switch (showImgCnt)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (C.kPROJECT == C.PROJECT.DETECT)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            offset = new Vector2(150.0f, 5.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.SUMATORI)
                        {
                            offset = new Vector2(150.0f, 5.0f);
                        }
                        else
                        {
                            offset = new Vector2(200.0f, 105.0f);
                        }
                        break;
                    default:
                        if (C.kPROJECT == C.PROJECT.DETECT)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            offset = new Vector2(150.0f, 5.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.SUMATORI)
                        {
                            offset = new Vector2(150.0f, 5.0f);
                        }
                        else
                        {
                            offset = new Vector2(100.0f, 0.0f);
                        }
                        break;
                }

                frameOffset = offset;
                break;
            case csStory.FrameType.MIND1:
            case csStory.FrameType.MIND2:
                // DETECT, DETECT2 and SUMATORI get (150,-30) for 0 to 2 portraits, but with 3 or
                // more SUMATORI has no branch and falls to (95,0) like other projects. For example
                // SUMATORI with showImgCnt 3 gives offset and frameOffset (95,0).
                switch (showImgCnt)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (C.kPROJECT == C.PROJECT.DETECT)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.SUMATORI)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else
                        {
                            offset = new Vector2(190.0f, 220.0f);
                        }
                        break;
                    default:
                        if (C.kPROJECT == C.PROJECT.DETECT)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else
                        {
                            offset = new Vector2(95.0f, 0.0f);
                        }
                        break;
                }
                frameOffset = offset;
                // The MIND1/MIND2 anchor moves by (+0.15,+0.25); THIEF then replaces only
                // frameOffset, leaving offset as chosen by the switch.
                targetPos = new Vector3(targetPos.x + 0.15f, targetPos.y + 0.25f);
                if (C.kPROJECT == C.PROJECT.THIEF)
                {
                    frameOffset = new Vector2(100.0f, 190.0f);
                }
                break;
            case csStory.FrameType.OPACITY_MIND1:
            case csStory.FrameType.OPACITY_MIND2:
                switch (showImgCnt)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (C.kPROJECT == C.PROJECT.DETECT)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.SUMATORI)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else
                        {
                            offset = new Vector2(190.0f, 220.0f);
                        }
                        break;
                    default:
                        if (C.kPROJECT == C.PROJECT.DETECT)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else
                        {
                            offset = new Vector2(95.0f, 0.0f);
                        }
                        break;
                }
                frameOffset = offset;
                // OPACITY_MIND variants use the same offsets as MIND1/MIND2 but shift the anchor
                // by (+0.25,-0.15).
                targetPos = new Vector3(targetPos.x + 0.25f, targetPos.y - 0.15f);
                if (C.kPROJECT == C.PROJECT.THIEF)
                {
                    frameOffset = new Vector2(100.0f, 190.0f);
                }
                break;
            case csStory.FrameType.MIND6:
            case csStory.FrameType.OPACITY_MIND6:
                // MIND6 uses fixed values whatever the project and portrait count; text and frame
                // offsets differ by 20 on x.
                offset = new Vector2(150, 404.0f);
                frameOffset = new Vector2(130.0f, 404.0f);
                break;
            case csStory.FrameType.OPACITY_LONG_ARROW_UP:
                // Long-arrow frames use purely vertical offsets, -320 for up and 300 for down,
                // copied to frameOffset.
                offset = new Vector2(0, -320.0f);
                frameOffset = offset;
                break;
            case csStory.FrameType.OPACITY_LONG_ARROW_DOWN:
                offset = new Vector2(0, 300.0f);
                frameOffset = offset;
                break;

            case csStory.FrameType.H_NORMAL:
            case csStory.FrameType.H_NORMAL_LEFT:
            case csStory.FrameType.TUTO_DETECT:
                // Horizontal and tutorial-detect frames: SUMATORI (180,660), every other project
                // (85,350), with the same anchor shift as NORMAL.
                if (C.kPROJECT == C.PROJECT.SUMATORI)
                {
                    offset = new Vector2(180, 660);
                }
                else
                {
                    offset = new Vector2(85.0f, 350.0f);
                }
                targetPos = new Vector3(targetPos.x + 0.2f, targetPos.y + 0.05f);
                break;
            case csStory.FrameType.MIND3:
                // MIND3 repeats the OPACITY_MIND rule, offsets and anchor shift included.
                switch (showImgCnt)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (C.kPROJECT == C.PROJECT.DETECT)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.SUMATORI)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else
                        {
                            offset = new Vector2(190.0f, 220.0f);
                        }
                        break;
                    default:
                        if (C.kPROJECT == C.PROJECT.DETECT)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else if (C.kPROJECT == C.PROJECT.DETECT2)
                        {
                            offset = new Vector2(150.0f, -30.0f);
                        }
                        else
                        {
                            offset = new Vector2(95.0f, 0.0f);
                        }
                        break;
                }
                frameOffset = offset;
                targetPos = new Vector3(targetPos.x + 0.25f, targetPos.y - 0.15f);
                if (C.kPROJECT == C.PROJECT.THIEF)
                {
                    frameOffset = new Vector2(100.0f, 190.0f);
                }
                break;
        }


        // チュートリアルの場合の設定
        if (csTutorialManager.IsTutorial())
        {
            // In a tutorial offset is replaced outright by (67.5,119.7), discarding everything
            // above; H_NORMAL, H_NORMAL_LEFT and TUTO_DETECT then get (50,250) in DETECT, DETECT2
            // and SUMATORI or (115,150) in MONEY. frameOffset stays as computed.
            offset = new Vector2(67.5f,119.7f);
            if (_storyDraw.StoryRow.FrameType == csStory.FrameType.H_NORMAL ||
                _storyDraw.StoryRow.FrameType == csStory.FrameType.H_NORMAL_LEFT ||
                _storyDraw.StoryRow.FrameType == csStory.FrameType.TUTO_DETECT)
            {
                if (C.kPROJECT == C.PROJECT.DETECT)
                {
                    offset = new Vector2(50f, 250f);
                }
                else if (C.kPROJECT == C.PROJECT.DETECT2)
                {
                    offset = new Vector2(50f, 250f);
                }
                else if (C.kPROJECT == C.PROJECT.SUMATORI)
                {
                    offset = new Vector2(50f, 250f);
                }
                else if (C.kPROJECT == C.PROJECT.MONEY)
                {
                    offset = new Vector2(115f, 150f);
                }
            }
        }


        // Set before the placement calls below so _follow positions the bubble with this offset.
        _follow.Offset = offset;

        // Text->Widthの計算->位置計算
        if (!string.IsNullOrEmpty(text))
        {
            // The fixer measures and lays out only real text; sprite image and bubble color are
            // refreshed on every changed page.
            _spriteFixer.setText(text, size);
        }
        // 画像の移動
        _spriteFixer.setSpriteImg(_storyDraw.StoryRow);
        // フレームの色
        _spriteFixer.setSpeechBubbleData(_storyDraw.StoryRow);

        // アクティブな時に計算を行う
        if (_spriteFixer.gameObject.activeSelf)
        {
            // The layout coroutine is started only while the fixer object is active; after
            // setObjActive(false) no recalculation starts here.
            StartCoroutine(_spriteFixer.updatePositionAndAlpha());
        }


        // Passed to every placement call below; false for no-target, twin, phone, narration and
        // label-only frames.
        bool isFlipOn = checkIsFrameBgFlipOn(_storyDraw.StoryRow.FrameType);

        // 出たり引っ込んだり
        if (!string.IsNullOrEmpty(text))
        {
            // フレームの出現
            _follow.gameObject.SetActive(true);

            // 1.ヒロインの横について移動
            if (_storyDraw.StoryRow.UImgNo == 100 && !checkIsNoTarget())
            {
                // The row's UImgNo, not the uImgNo argument, marks the heroine with 100; the frame
                // attaches beside the anchor using frameOffset.
                _follow.setForHeroine(frameOffset, targetPos, isFlipOn);
            }
            // ２.誰かの隣について移動
            else if (_storyDraw.StoryRow.IsUImgNoIsIndex && !checkIsNoTarget())
            {
                // 指定の座標へ移動
                if (_storyDraw.StoryRow.IsHaveFramePosition)
                {
                    // 絶対座標
                    if (!_storyDraw.StoryRow.IsRelativePosition)
                    {
                        // FramePosition is taken as an absolute position together with the
                        // character chosen by UImgNoToIndex.
                        _follow.setForOnTargetAndPosition(talkChar[_storyDraw.StoryRow.UImgNoToIndex].gameObject, new Vector2(_storyDraw.StoryRow.FramePosition.x, _storyDraw.StoryRow.FramePosition.y), isFlipOn);
                    }
                    // emo相対座標
                    else
                    {
                        float eyeOffsetY = 0.0f;
                        if (_storyDraw.StoryRow.Img[_storyDraw.StoryRow.UImgNoToIndex] != null)
                        {
                            // Relative placement adds the vertical eye offset looked up from that
                            // character's pose name; with no image at that index the offset stays
                            // 0.
                            string emoStr = _storyDraw.StoryRow.Img[_storyDraw.StoryRow.UImgNoToIndex].imgPoseName;
                            Vector2 pos = C.GM().StrMgr.EyeOffset.getOffset(emoStr);
                            eyeOffsetY = pos.y;
                        }

                        _follow.setForOnTargetAndRelativePosition(talkChar[_storyDraw.StoryRow.UImgNoToIndex].gameObject, new Vector2(_storyDraw.StoryRow.FramePosition.x, _storyDraw.StoryRow.FramePosition.y), eyeOffsetY, isFlipOn);
                    }
                }
                else
                {
                    // データがあるかをチェック
                    if (_storyDraw.StoryRow.UImgNoToIndex < talkChar.Length)
                    {
                        // 指定なしならキャラクターに移動
                        _follow.setForOnTarget(talkChar[_storyDraw.StoryRow.UImgNoToIndex].gameObject, isFlipOn);
                    }
                    else
                    {
                        // エラー出す
                        C.GM().MoveTitleFromDataError(csGameManager.GetLocalString("ER000023"), 7506);
                    }
                }
            }
            // ３.位置指定移動
            else
            {
                // Fixed-position branch for no-target frames and rows whose UImgNo is neither 100
                // nor an index; label-only types pass isLabelOut as true.
                bool isLabelOut = false;

                // 表示フレーム
                if (_storyDraw.StoryRow.FrameType == csStory.FrameType.ONLYLABEL ||
                    _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL ||
                    _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER ||
                    _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER_LEFT ||
                    _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER_CENTER_LEFT
                    )
                {
                    isLabelOut = true;
                }

                _follow.setForFramePosition(new Vector2(_storyDraw.StoryRow.FramePosition.x, _storyDraw.StoryRow.FramePosition.y), isFlipOn, isLabelOut);
            }
        }


        // テキスト入力
        if (!string.IsNullOrEmpty(text))
        {
            // ツインフレーム01
            if (_storyDraw.StoryRow.FrameType == csStory.FrameType.TWIN01 ||
                _storyDraw.StoryRow.FrameType == csStory.FrameType.NOTARGET_TWIN01_ICON ||
                _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_TWIN01 ||
                _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_NOTARGET_TWIN01_ICON)
            {
                // Exactly one routing method runs; each disables the labels it does not use.
                setTwin01Text(text, uImgNo);
            }
            // ツインフレーム02
            else if (_storyDraw.StoryRow.FrameType == csStory.FrameType.TWIN02 ||
                     _storyDraw.StoryRow.FrameType == csStory.FrameType.NOTARGET_TWIN02_ICON ||
                     _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_TWIN02 ||
                     _storyDraw.StoryRow.FrameType == csStory.FrameType.OPACITY_NOTARGET_TWIN02_ICON)
            {
                // TWIN02 keeps label 01 enabled with its text, so a preceding TWIN01 line stays
                // visible beside the new one.
                setTwin02Text(text, uImgNo);
            }
            else if (_storyDraw.StoryRow.FrameType == csStory.FrameType.H_NORMAL ||
                     _storyDraw.StoryRow.FrameType == csStory.FrameType.TUTO_DETECT ||
                     _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL ||
                     _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER)
            {
                // These four types type into the horizontal label with static centering off; the
                // CENTER_LEFT variants and H_NORMAL_LEFT below turn it on.
                setNormalHorizonText(text, uImgNo);
            }
            else if (_storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER_LEFT ||
                     _storyDraw.StoryRow.FrameType == csStory.FrameType.H_ONLYLABEL_CENTER_CENTER_LEFT ||
                     _storyDraw.StoryRow.FrameType == csStory.FrameType.H_NORMAL_LEFT)
            {
                setNormalHorizonStaticCenteringText(text, uImgNo);
            }
            // 通常フレーム
            else
            {
                // Every other type, including NORMAL, MIND and NOTARGET variants, uses the main
                // vertical label.
                setNormalText(text, uImgNo);
            }
        }
        // 次ページ送りの演出指定

        string animationType = _storyDraw.StoryRow.checkIsTranslateAnimation("content");

        // The row's content animation is read on each changed page; anything other than Shake
        // calls shakeRest.
        if (string.Equals(animationType, "Shake"))
        {
            _follow.shakeMessage();
        }
        else
        {
            _follow.shakeRest();
        }
    }


    private void setTwin01Text(string text, int uImgNo)
    {
        // Clears every other label and typer, then enables only label 01.
        _labelMessage.text = string.Empty;
        _labelMessage01.text = string.Empty;
        _labelMessage02.text = string.Empty;
        _labelHorizonMessage.text = string.Empty;
        _typeEffect.SetText(string.Empty, uImgNo);
        _typeEffect02.SetText(string.Empty, uImgNo);
        _typeEffectHorizon.isCenteringStaticPosition = false;
        _typeEffectHorizon.SetText(string.Empty, uImgNo);
        _labelMessage.enabled = false;
        _labelMessage01.enabled = true;
        _labelMessage02.enabled = false;
        _labelHorizonMessage.enabled = false;
        _typeEffect01.SetText(text, uImgNo);
    }

    private void setTwin02Text(string text, int uImgNo)
    {
        // Unlike setTwin01Text, labels 01 and 02 keep their text and _typeEffect01 is not reset;
        // both twin labels stay enabled.
        _labelMessage.text = string.Empty;
        _labelHorizonMessage.text = string.Empty;
        _typeEffect.SetText(string.Empty, uImgNo);
        _typeEffectHorizon.isCenteringStaticPosition = false;
        _typeEffectHorizon.SetText(string.Empty, uImgNo);
        _labelMessage.enabled = false;
        _labelMessage01.enabled = true;
        _labelMessage02.enabled = true;
        _labelHorizonMessage.enabled = false;

        _typeEffect02.SetText(text, uImgNo);
    }

    private void setNormalText(string text, int uImgNo)
    {
        // Labels 01 and 02 are only disabled, keeping their text; the horizontal typer is emptied
        // with centering off.
        _labelMessage.text = string.Empty;
        _labelHorizonMessage.text = string.Empty;
        _typeEffectHorizon.isCenteringStaticPosition = false;
        _typeEffectHorizon.SetText(string.Empty, uImgNo);
        _labelMessage.enabled = true;
        _labelMessage01.enabled = false;
        _labelMessage02.enabled = false;
        _labelHorizonMessage.enabled = false;

        _typeEffect.SetText(text, uImgNo);
    }

    private void setNormalHorizonText(string text, int uImgNo)
    {
        // The twin typers are left as they are; their labels are only disabled.
        _labelMessage.text = string.Empty;
        _labelHorizonMessage.text = string.Empty;
        _typeEffect.SetText(string.Empty, uImgNo);
        _labelMessage.enabled = false;
        _labelMessage01.enabled = false;
        _labelMessage02.enabled = false;
        _labelHorizonMessage.enabled = true;

        // The centering flag is set before SetText so the new text is handled with it; the
        // static-centering variant differs only in setting it true.
        _typeEffectHorizon.isCenteringStaticPosition = false;
        _typeEffectHorizon.SetText(text, uImgNo);
    }

    private void setNormalHorizonStaticCenteringText(string text, int uImgNo)
    {
        _labelMessage.text = string.Empty;
        _labelHorizonMessage.text = string.Empty;
        _typeEffect.SetText(string.Empty, uImgNo);
        _labelMessage.enabled = false;
        _labelMessage01.enabled = false;
        _labelMessage02.enabled = false;
        _labelHorizonMessage.enabled = true;

        _typeEffectHorizon.isCenteringStaticPosition = true;
        _typeEffectHorizon.SetText(text, uImgNo);
    }
}
