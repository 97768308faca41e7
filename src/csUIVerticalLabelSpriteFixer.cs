/*
 * Lays out a speech bubble for one story row: it picks a frame image, sizes and places the
 * vertical or horizontal text label, loads an optional character icon, and fades the bubble in. A
 * caller first passes raw text to setText, which fills two measuring labels; setSpriteImg then
 * reads the row's FrameType, measures the text with those labels to choose a small or large frame,
 * and writes label sizes, positions and the bubble image into the shared fields.
 * setSpeechBubbleData tints the bubble texture and gives the icon a shader and float properties
 * parsed from the row. The bubble exists as both a UISprite and a UITexture that share one origin;
 * only narration frames show the sprite, and every other type shows the texture.
 * updatePositionAndAlpha is a coroutine that slides the bubble from its offset start to its origin
 * while raising alpha, and Update keeps twin frames facing their follow target.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds a csUIVerticalLabel to this GameObject when this component is added and will not
/// remove it while this component is attached.
/// </summary>
[RequireComponent(typeof(csUIVerticalLabel))]
public class csUIVerticalLabelSpriteFixer : MonoBehaviour
{
    private const string _strSmall = "_s";

    /// <summary>
    /// Each frame name below is used twice: setSpriteImg and Update assign it as the UISprite's
    /// spriteName and also load "Common/MSGFrame/" plus the same name into the UITexture, so one
    /// name has to match both the atlas sprite and the resource texture.
    /// </summary>
    private const string _kSpriteNameNormal = "frame_msg_normal";
    /// <summary>
    /// Names ending in _s are the small variants, chosen when the measured text is at or below
    /// kLimitHeightNormal (vertical frames) or the horizontal width limit.
    /// </summary>
    private const string _kSpriteNameNormalS = "frame_msg_normal_s";
    private const string _kSpriteNameOpaNormal = "frame_msg_opa_normal";
    private const string _kSpriteNameOpaNormalS = "frame_msg_opa_normal_s";

    private const string _kSpriteNameHorNormal = "frame_msg_h_normal";
    private const string _kSpriteNameHorNormalS = "frame_msg_h_normal_s";
    
    private const string kSpriteNameOpaImitative = "frame_msg_opa_imitative";
    private const string kSpriteNameOpaImitativeS = "frame_msg_opa_imitative_s";
    
    private const string _kSpriteNameOpaBig = "frame_msg_opa_big";
    /// <summary>
    /// Update swaps between the _l and _r twin names according to which side the follow target
    /// reports.
    /// </summary>
    private const string _kSpriteNameTwinL = "frame_msg_twin_l";
    private const string _kSpriteNameTwinR = "frame_msg_twin_r";
    private const string _kSpriteNameOpaTwinL = "frame_msg_opa_twin_l";
    private const string _kSpriteNameOpaTwinR = "frame_msg_opa_twin_r";
    private const string _kSpriteNameNotargetTwin = "frame_msg_notarget_twin";
    private const string _kSpriteNameOpaNotargetTwin = "frame_msg_opa_notarget_twin";
    private const string _kSpriteNameNotarget = "frame_msg_notarget";
    private const string _kSpriteNameNotargetS = "frame_msg_notarget_s";
    private const string _kSpriteNameOpaNotarget = "frame_msg_opa_notarget";
    private const string _kSpriteNameOpaNotargetS = "frame_msg_opa_notarget_s";
    private const string _kSpriteNameMind01 = "frame_msg_mind01";
    private const string _kSpriteNameMind02 = "frame_msg_mind02";
    private const string _kSpriteNameMind03 = "frame_msg_mind03";
    private const string _kSpriteNameMind04 = "frame_msg_mind04";
    private const string _kSpriteNameMind05 = "frame_msg_mind05";
    private const string _kSpriteNameMind06 = "frame_msg_mind06";
    private const string _kSpriteNamePhone = "frame_msg_notarget_phone";
    private const string _kSpriteNamePhoneS = "frame_msg_notarget_phone_s";
    private const string _kSpriteNameOpaMind01 = "frame_msg_opa_mind01";
    private const string _kSpriteNameOpaMind05 = "frame_msg_opa_mind05";
    private const string _kSpriteNameOpaMind06 = "frame_msg_opa_mind06";
    private const string _kSpriteNameSurprise = "frame_msg_surprise";
    private const string _kSpriteNameOpaSurprise = "frame_msg_opa_surprise";
    private const string _kSpriteNameNarration = "frame_msg_narration";
    private const string _kSpriteNameOpaBigNotarget = "frame_msg_opa_big_notarget";
    private const string _kSpriteNameOpaPhone = "frame_msg_opa_notarget_phone";
    private const string _kSpriteNameOpaPhoneS = "frame_msg_opa_notarget_phone_s";

    private const string _kSpriteNameOpaLong = "frame_msg_opa_long";
    private const string _kSpriteNameOpaDetectTutorial = "frame_msg_opa_detect_tutorial";

    /// <summary>
    /// Threshold for vertical frames that measure their text: a measured height at or below 140
    /// picks the small frame (label width 110), anything above picks the large one (width 145).
    /// Example: text measuring 120 gives the _s image, text measuring 160 gives the full image. It
    /// is also written as _labelNormal._minHeight for those types.
    /// </summary>
    private const int kLimitHeightNormal = 140;
    
    //횡방향
    private const int kHorizonLimitWidthNormal = 140;
    /// <summary>
    /// Used only by H_NORMAL_LEFT, both as the short/tall threshold on measured text width and as
    /// that label's minimum.
    /// </summary>
    private const int kHorizonLimitWidthNormalWideside = 160;

    /// <summary>
    /// Update reads IsLeftNow from this each frame to pick the left or right twin frame.
    /// </summary>
    [SerializeField]
    private csBoubleFollowTarget _followTarget;

    /// <summary>
    /// Sprite version of the bubble; enabled only for NARRATION frames.
    /// </summary>
    [SerializeField]
    private UISprite _spriteBouble;

    /// <summary>
    /// Texture version of the bubble, used for every frame type except NARRATION; its image is
    /// loaded from Common/MSGFrame/ under the frame name.
    /// </summary>
    [SerializeField]
    private UITexture _texBouble;

    /// <summary>
    /// Character icon; loaded and enabled for the *_ICON frame types, cleared and disabled for most
    /// others.
    /// </summary>
    [SerializeField]
    private UITexture _texIcon;

    /// <summary>
    /// Measuring label for vertical text: setText gives it the font size and filtered text,
    /// setSpriteImg gives it each frame's height cap, measures it to choose a variant, and leaves
    /// it at the chosen frame's final width and height.
    /// </summary>
    [SerializeField]
    private csUIVerticalLabel _labelForCheck;
    
    /// <summary>
    /// Horizontal counterpart of _labelForCheck, measured with getTextWidth by the horizontal frame
    /// types and left at widthOriHorizon by heightOriHorizon.
    /// </summary>
    [SerializeField]
    private csUIHorizonLabel _labelForCheckHorizon;

	/// <summary>
	/// Fetched in Awake from the sprite bubble; updatePosition sets its alpha on every call.
	/// </summary>
	private csColorUpdater _colorUpdater;
	
	/// <summary>
	/// Fetched in Awake from the texture bubble; driven with the same alpha as the sprite's
	/// updater.
	/// </summary>
	private csColorUpdater _colorUpdaterTex;

    /// <summary>
    /// Resting local position of the bubble, read from the sprite in Awake and used for both sprite
    /// and texture, so the texture is always placed relative to where the sprite started.
    /// </summary>
    private Vector3 _originPosition = Vector3.zero;

    /// <summary>
    /// Start displacement for the slide-in: at val 1 the bubble sits at origin + (5,5), at val 0
    /// exactly at origin.
    /// </summary>
    private Vector2 _offset = new Vector2(5,5);

    /// <summary>
    /// Visible label for all vertical frames except the twin types.
    /// </summary>
    [SerializeField]
    private csUIVerticalLabel _labelNormal;

    /// <summary>
    /// Visible label for TWIN01 and NOTARGET_TWIN01_ICON frames, with their opacity versions.
    /// </summary>
    [SerializeField]
    private csUIVerticalLabel _labelTwin01;

    /// <summary>
    /// Visible label for TWIN02 and NOTARGET_TWIN02_ICON frames, with their opacity versions.
    /// </summary>
    [SerializeField]
    private csUIVerticalLabel _labelTwin02;
    
    /// <summary>
    /// Visible label for the horizontal (H_*) frame types and TUTO_DETECT.
    /// </summary>
    [SerializeField]
    private csUIHorizonLabel _labelHorizonNormal;

    /// <summary>
    /// Assigned at the start of setSpriteImg; Update reads it to pick twin images and
    /// updatePosition reads it to decide which bubble to enable.
    /// </summary>
    private csStory.FrameType _frameType;

    /// <summary>
    /// Stays null until setSpriteImg first runs, which keeps Update doing nothing before then.
    /// </summary>
    private csStory.RowData _currentRow = null;

    //============================================================
    // Runtime
    //------------------------------------------------------------
    void Awake()
    {
       // Must be read here, before any updatePosition call moves the sprite, otherwise the origin
       // would already include the offset.
       _originPosition = _spriteBouble.transform.localPosition;
       // Both updaters are looked up once here; updatePosition uses them on every call, so each
       // bubble object is expected to carry a csColorUpdater.
       _colorUpdater = _spriteBouble.GetComponent<csColorUpdater>();
       _colorUpdaterTex = _texBouble.GetComponent<csColorUpdater>();
    }

    /// <summary>
    /// Polls every frame so a twin bubble can flip between its left and right images while the
    /// follow target moves, after setSpriteImg has stored the row.
    /// </summary>
    void Update()
    {
        // Nothing to update until setSpriteImg has been called.
        if (_currentRow == null)
        {
            return;
        }

        // Twin images are re-chosen only when the row has no fixed frame position or asks for a
        // relative one; a row with a fixed absolute position keeps the image setSpriteImg gave it.
        if ((_currentRow != null && !_currentRow.IsHaveFramePosition) || _currentRow.IsRelativePosition)
        {
            if (_frameType == csStory.FrameType.TWIN01 || _frameType == csStory.FrameType.TWIN02 || _frameType == csStory.FrameType.OPACITY_TWIN01 || _frameType == csStory.FrameType.OPACITY_TWIN02)
            {
                // Opacity twin types use the opa_ versions of the twin images.
                bool isOpacity = _frameType == csStory.FrameType.OPACITY_TWIN01 || _frameType == csStory.FrameType.OPACITY_TWIN02;

                string str = string.Empty;
                // Example: OPACITY_TWIN02 with IsLeftNow true gives frame_msg_opa_twin_l; TWIN01
                // with IsLeftNow false gives frame_msg_twin_r.
                if (_followTarget.IsLeftNow)
                {
                    str = isOpacity ? _kSpriteNameOpaTwinL : _kSpriteNameTwinL;
                }
                else
                {
                    str = isOpacity ? _kSpriteNameOpaTwinR : _kSpriteNameTwinR;
                }

                // Comparing the name first means the sprite is reassigned and resized only when
                // the side changes, not on every frame.
                if (!_spriteBouble.spriteName.Equals(str))
                {
                    _spriteBouble.spriteName = str;
                    _spriteBouble.MakePixelPerfect();
                }

                // The texture is reloaded only when its asset name differs from the wanted one,
                // avoiding a resource load each frame; MakePixelPerfect then sizes it to the new
                // image.
                if (!_texBouble.mainTexture.name.Equals(str))
                {
                    csAssistFunc.LoadResTexture(_texBouble, "Common/MSGFrame/" + str);
                    _texBouble.MakePixelPerfect();
                }
            }
        }
    }
    //------------------------------------------------------------
    // Runtime [end]
    //============================================================

	public static string strSubColorCode(string text) {
		// Null or empty input returns null, not the input.
		if (string.IsNullOrEmpty(text)) {
			return null;
		}
		// The pattern matches a bracketed run of digits and uppercase A–F such as [FF8800];
		// lowercase hex like [ff8800] does not match it.
		text = csAssistFunc.strSubRegex(text, @"\[[0-9A-F]+\]");
		// This pattern matches only the literal [-] tag.
		text = csAssistFunc.strSubRegex(text, @"\[-\]");
		return text;
	}
    
    /// <summary>
    /// Like strSubColorCode, null or empty input returns null; otherwise the text is passed through
    /// strSubRegex with the speed-code pattern.
    /// </summary>
    public static string strSubSpeedCode(string text) {
        if (string.IsNullOrEmpty(text)) {
            return null;
        }
        
        // The pattern is "@", one character that is either f or a colon, one or more digits, then
        // "@": it matches @f12@ or @:3@, but not @f@ with no digits.
        return csAssistFunc.strSubRegex(text, "@[f:][0-9]+@");
    }

    /// <summary>
    /// Prepares both measuring labels with the row's text and font size; setSpriteImg must come
    /// after this, because it measures these labels to pick a frame.
    /// </summary>
    public void setText(string text, int size)
    {
        // The font size is set on both check labels so later measurements use the size the text
        // will be shown at.
        _labelForCheck.fontSize = size;
        _labelForCheckHorizon.fontSize = size;
		// Speed codes go through first, then colour tags; after that Replace with string.Empty
		// deletes every occurrence of the literal markers @d:@, @b:@ and @/b:@.
		text = strSubSpeedCode (text);
        text = strSubColorCode(text);
        text = text.Replace("@d:@", string.Empty);
		text = text.Replace("@b:@", string.Empty);
		text = text.Replace("@/b:@", string.Empty);
        _labelForCheck.text = text;
        _labelForCheckHorizon.text = text;
    }

    /// <summary>
    /// Configures the bubble and label for one row. Each FrameType case sets the cap, width and
    /// position of one visible label, mirrors the cap on the matching check label, decides the
    /// icon, and picks a frame name in str; the shared code after the switch applies the image,
    /// resizes, sets draw offsets, flips and places the bubble at its start position.
    /// </summary>
    public void setSpriteImg(csStory.RowData row)
    {
        // Row and type are stored before anything else because updatePosition(1) just below and
        // Update both read _frameType.
        _currentRow = row;
        _frameType = row.FrameType;
        // Cleared only for NARRATION, whose bubble gets an explicit size that MakePixelPerfect
        // would otherwise replace with the image's native size.
        bool isSpriteBoubleSetting = true;

        // Defaults for the final size of the vertical check label; cases that never assign them
        // leave these values, so every horizontal case leaves that label at 210 wide and 500 high.
        int width = 210;
        int heightOri = 500;
        
        // Defaults for the horizontal check label's final size (100 high, 500 wide); vertical
        // cases leave them unchanged.
        int heightOriHorizon = 100;
        int widthOriHorizon = 500;
        
        // The TWIN02 family skips this reset; every other type is put at origin + offset with
        // alpha 0, which also disables the bubble in use, before its new image is set, ready for
        // updatePositionAndAlpha.
        if (_frameType != csStory.FrameType.TWIN02 && 
            _frameType != csStory.FrameType.NOTARGET_TWIN02_ICON && 
            _frameType != csStory.FrameType.OPACITY_TWIN02 && 
            _frameType != csStory.FrameType.OPACITY_NOTARGET_TWIN02_ICON)
        {
            updatePosition(1);
        }

        // Vertical scale for both bubbles: 1 keeps the image as drawn, -1 flips it upside down.
        // Cases that never assign it stay at 1.
        float valY = 1;
        // After the switch, an empty str changes no image, the literal "empty" clears both images,
        // and any other value is loaded as a frame name.
        string str = string.Empty;
        switch (_frameType)
        {         
		// Caps the label at 250, gives the check label that height, measures the row text and
		// picks the small or large frame. Example: a measured height of 130 gives
		// frame_msg_normal_s, width 110, label at (55, 70); 200 gives frame_msg_normal, width 145,
		// label at (72, 125).
		case csStory.FrameType.NORMAL:
		case csStory.FrameType.OPACITY_NORMAL:
            _labelNormal._minHeight = kLimitHeightNormal;
            _labelNormal._maxHeight = heightOri = 250;
            _labelForCheck._maxHeight = _labelNormal._maxHeight;
            _labelForCheck.height = (int)_labelNormal._maxHeight;

            _texIcon.mainTexture = null;
            _texIcon.enabled = false;

            // The check label was just given this frame's 250 cap, so the height measured here is
            // taken under the same limit the visible label will use.
            if (_labelForCheck.getTextHeight(row.ContentSubCodes) <= kLimitHeightNormal)
            {
                if (_frameType == csStory.FrameType.NORMAL)
                {
                    str = _kSpriteNameNormalS;
                } else
				if (_frameType == csStory.FrameType.OPACITY_NORMAL)
				{
					str = _kSpriteNameOpaNormalS;
				}
                _labelNormal.width = width = 110;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 55f, 70f);
            }
            else
            {
                if (_frameType == csStory.FrameType.NORMAL)
                {
                    str = _kSpriteNameNormal;
                }
                else if (_frameType == csStory.FrameType.OPACITY_NORMAL)
                {
                    str = _kSpriteNameOpaNormal;
                }
                _labelNormal.width = width = 145;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72f, 125f);
            }
            // Rows with UImgNo 100 get the bubble flipped vertically (scale y -1); any other value
            // keeps 1.
            valY = row.UImgNo != 100 ? 1 : -1;
            break;
            
		// Same measuring rule as NORMAL with the imitative images, but the label sits further
		// right: x 69 for the small frame, 89 for the large one.
		case csStory.FrameType.OPACITY_IMITATIVE:

			_labelNormal._minHeight = kLimitHeightNormal;
			_labelNormal._maxHeight = heightOri = 250;
			_labelForCheck._maxHeight = _labelNormal._maxHeight;
			_labelForCheck.height = (int)_labelNormal._maxHeight;
			
			_texIcon.mainTexture = null;
			_texIcon.enabled = false;
			
			if (_labelForCheck.getTextHeight(row.ContentSubCodes) <= kLimitHeightNormal)
			{
					str = kSpriteNameOpaImitativeS;
				_labelNormal.width = width = 110;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 69f, 70f);
			}
			else
			{
					str = kSpriteNameOpaImitative;
				
				_labelNormal.width = width = 145;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 89f, 125f);
			}
			valY = row.UImgNo != 100 ? 1 : -1;
			break;

            //횡방향 노말 타입
            case  csStory.FrameType.H_NORMAL:
                // Horizontal text: _maxHeight is copied into the check label's width and into
                // widthOriHorizon, so for the horizontal labels it acts as a width cap (230 here)
                // and _minHeight as a minimum width.
                _labelHorizonNormal.spacingY = 0;
                _labelForCheckHorizon.spacingY = 0;
                _labelHorizonNormal.IsAutoFixWidth = true;
                _labelForCheckHorizon.IsAutoFixWidth = true;
                //가로는 정렬 및 피벗 바꾸기
                _labelHorizonNormal.alignment = csNGUIHorizonText.Alignment.Left;
                _labelForCheckHorizon.alignment = csNGUIHorizonText.Alignment.Left;
                _labelHorizonNormal.pivot = UIWidget.Pivot.TopLeft;
                _labelHorizonNormal._minHeight = kHorizonLimitWidthNormal;
                //세로는 일관성있게 전체 가로해상도로 출력
                _labelHorizonNormal._maxHeight = widthOriHorizon = 230;
                _labelForCheckHorizon._maxHeight = _labelHorizonNormal._maxHeight;
                _labelForCheckHorizon.width = (int)_labelHorizonNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                // Example: a measured width of 120 gives frame_msg_h_normal_s with the label 100
                // high at (-72.5, 50); 180 gives frame_msg_h_normal, 130 high at (-113, 65).
                if (_labelForCheckHorizon.getTextWidth(row.ContentSubCodes) <= kHorizonLimitWidthNormal)
                {
                    if (_frameType == csStory.FrameType.H_NORMAL)
                    {
                        str = _kSpriteNameHorNormalS;
                    }
                    _labelHorizonNormal.height = heightOriHorizon = 100;
                    csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, -72.5f, 50f);
                }
                else
                {
                    if (_frameType == csStory.FrameType.H_NORMAL)
                    {
                        str = _kSpriteNameHorNormal;
                    }
                    _labelHorizonNormal.height = heightOriHorizon = 130;
                    csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, -113, 65f);
                }
                valY = row.UImgNo != 100 ? 1 : -1;
                break;

            //횡(letterbox)방향 프레임이 화면의 특정 너비를 넘게되는 경우의 말풍선 노말
            case csStory.FrameType.H_NORMAL_LEFT:
                // Same images as H_NORMAL, but with pivot Left, a 195 width cap and the 160
                // threshold. Example: a measured width of 150 gives the short frame with the label
                // at (-72.5, 6.3); 170 gives the tall frame at (-91, 9.57).
                int maxHorizontalFrameWidth = kHorizonLimitWidthNormalWideside;
                _labelHorizonNormal.spacingY = 0;
                _labelForCheckHorizon.spacingY = 0;
                _labelHorizonNormal.IsAutoFixWidth = true;
                _labelForCheckHorizon.IsAutoFixWidth = true;
                //왼쪽정렬시 끝에 붙이기
                _labelHorizonNormal.alignment = csNGUIHorizonText.Alignment.Left;
                _labelForCheckHorizon.alignment = csNGUIHorizonText.Alignment.Left;
                _labelHorizonNormal.pivot = UIWidget.Pivot.Left;
                _labelHorizonNormal._minHeight = maxHorizontalFrameWidth;
                //세로는 일관성있게 전체 가로해상도로 출력
                _labelHorizonNormal._maxHeight = widthOriHorizon = 195;
                _labelForCheckHorizon._maxHeight = _labelHorizonNormal._maxHeight;
                _labelForCheckHorizon.width = (int)_labelHorizonNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;
                //가로등 특정 기준글 글자수미만인경우의 출력
                if (_labelForCheckHorizon.getTextWidth(row.ContentSubCodes) <= maxHorizontalFrameWidth)
                {
                    if (_frameType == csStory.FrameType.H_NORMAL_LEFT)
                    {
                        str = _kSpriteNameHorNormalS;
                    }
                    _labelHorizonNormal.height = heightOriHorizon = 100;
                    //기준보다 작은경우는 왼쪽정렬 기준위치보정
                    csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, -72.5f, 6.3f);
                }
                else
                {
                    if (_frameType == csStory.FrameType.H_NORMAL_LEFT)
                    {
                        str = _kSpriteNameHorNormal;
                    }
                    _labelHorizonNormal.height = heightOriHorizon = 130;
                    //기준보다 큰경우는 왼쪽정렬 기준위치보정
                    csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, -91, 9.57f);
                }
                valY = row.UImgNo != 100 ? 1 : -1;
                break;

            // Fixed big frame with no measuring: width 145, cap 280, no icon.
            case csStory.FrameType.OPACITY_BIG:
                _labelNormal.width = width = 145;
                _labelNormal._maxHeight = heightOri = 280;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                str = _kSpriteNameOpaBig;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 70f, 135f);

                valY = row.UImgNo != 100 ? 1 : -1;
                break;

            // Twin 01 frames use _labelTwin01 at a fixed 75 wide and 175 high (min equals max, so
            // the height does not follow the text), show frame_msg_notarget_twin or its opa_
            // version, and hide the icon.
            case csStory.FrameType.TWIN01:
            case csStory.FrameType.OPACITY_TWIN01:
                str = _kSpriteNameTwinR;
                _labelTwin01._minHeight = 175;
                _labelTwin01._maxHeight = heightOri = 175;
                _labelTwin01.width = width = 75;
                _labelForCheck._maxHeight = _labelTwin01._maxHeight;
                _labelForCheck.height = (int)_labelTwin01._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelTwin01.transform, 112f, 183f);

                if (_frameType == csStory.FrameType.TWIN01)
                {
                    str = _kSpriteNameNotargetTwin;
                }
                else if (_frameType == csStory.FrameType.OPACITY_TWIN01)
                {
                    str = _kSpriteNameOpaNotargetTwin;
                }

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                break;
            // The TWIN02 family sets only its label here; str stays empty, so the bubble image is
            // not changed, and for TWIN02 and OPACITY_TWIN02 Update chooses the left or right twin
            // image while the row is not fixed in position.
            case csStory.FrameType.TWIN02:
            case csStory.FrameType.OPACITY_TWIN02:
                _labelTwin02._minHeight = 240;
                _labelTwin02._maxHeight = heightOri = 240;
                _labelTwin02.width = width = 110;
                _labelForCheck._maxHeight = _labelTwin02._maxHeight;
                _labelForCheck.height = (int)_labelTwin02._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelTwin02.transform, 30f, 50f);

                break;
            // Same small/large rule as NORMAL with the notarget images; the hidden icon is still
            // moved with the label, to (55, 110) for the small frame or (60, 170) for the large
            // one.
            case csStory.FrameType.NOTARGET:
            case csStory.FrameType.OPACITY_NOTARGET:
                _labelNormal._minHeight = kLimitHeightNormal;
                _labelNormal._maxHeight = heightOri = 250;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                if (_labelForCheck.getTextHeight(row.ContentSubCodes) <= kLimitHeightNormal)
                {
                    if (_frameType == csStory.FrameType.NOTARGET)
                    {
                        str = _kSpriteNameNotargetS;
                    }
                    else if (_frameType == csStory.FrameType.OPACITY_NOTARGET)
                    {
                        str = _kSpriteNameOpaNotargetS;
                    }
                    _labelNormal.width = width = 110;
                    csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 55f, 70f);
                    csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 55f, 110f);
                }
                else
                {
                    if (_frameType == csStory.FrameType.NOTARGET)
                    {
                        str = _kSpriteNameNotarget;
                    }
                    else if (_frameType == csStory.FrameType.OPACITY_NOTARGET)
                    {
                        str = _kSpriteNameOpaNotarget;
                    }
                    _labelNormal.width = width = 145;
                    csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72.5f, 125f);
                    csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 60f, 170f);
                }
                break;
            // The cap is raised to 285, but the 140 threshold still decides. Example: a measured
            // height of 100 gives the _phone_s image at width 110 with the label at (54, 65).
            case csStory.FrameType.OPACITY_PHONE:
            case csStory.FrameType.PHONE:
                _labelNormal._minHeight = kLimitHeightNormal;
                _labelNormal._maxHeight = heightOri = 285;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                if (_labelForCheck.getTextHeight(row.ContentSubCodes) <= kLimitHeightNormal)
                {
                    if (_frameType == csStory.FrameType.OPACITY_PHONE)
                    {
                        str = _kSpriteNameOpaPhoneS;
                    }
                    else if (_frameType == csStory.FrameType.PHONE)
                    {
                        str = _kSpriteNamePhoneS;
                    }
                    _labelNormal.width = width = 110;
                    csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 54f, 65f);
                    csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 62f, 115f);
                }
                else
                {
                    if (_frameType == csStory.FrameType.OPACITY_PHONE)
                    {
                        str = _kSpriteNameOpaPhone;
                    }
                    else if (_frameType == csStory.FrameType.PHONE)
                    {
                        str = _kSpriteNamePhone;
                    }
                    _labelNormal.width = width = 145;
                    csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72.5f, 136f);
                    csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 89f, 167f);
                }
                break;
            // Same layout and images as PHONE, plus a character icon that is enabled in both
            // branches.
            case csStory.FrameType.OPACITY_PHONE_ICON:
            case csStory.FrameType.PHONE_ICON:
                _labelNormal._minHeight = kLimitHeightNormal;
                _labelNormal._maxHeight = heightOri = 285;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;
                // The file name is frame_icon_ plus UCharNo formatted "00": UCharNo 7 gives
                // CharIcon/frame_icon_07.zmg, and 123 stays 123 because "00" pads but never
                // truncates. The path is resolved through pathForDocumentsFile.
                string icon = "frame_icon_";
                icon += row.UCharNo.ToString("00");                                
                string path = ResourcesLoadFromLocal.pathForDocumentsFile ("CharIcon/" + icon + ".zmg");

                // The icon is loaded as ARGB32 and enabled before the size check, so it shows
                // whichever frame size the text picks.
                _texIcon.mainTexture = ResourcesLoadFromLocal.loadTextureFromZmgFile (path, TextureFormat.ARGB32);
                _texIcon.enabled = true;

                if (_labelForCheck.getTextHeight(row.ContentSubCodes) <= kLimitHeightNormal)
                {
                    if (_frameType == csStory.FrameType.OPACITY_PHONE_ICON)
                    {
                        str = _kSpriteNameOpaPhoneS;
                    }
                    else if (_frameType == csStory.FrameType.PHONE_ICON)
                    {
                        str = _kSpriteNamePhoneS;
                    }
                    _labelNormal.width = width = 110;
                    csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 54f, 65f);
                    csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 62f, 115f);
                }
                else
                {
                    if (_frameType == csStory.FrameType.OPACITY_PHONE_ICON)
                    {
                        str = _kSpriteNameOpaPhone;
                    }
                    else if (_frameType == csStory.FrameType.PHONE_ICON)
                    {
                        str = _kSpriteNamePhone;
                    }
                    _labelNormal.width = width = 145;
                    csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72.5f, 136f);
                    csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 89f, 167f);
                }
                break;
            // Fixed big notarget frame: width 145, cap 280, no measuring; the hidden icon is
            // placed at (60, 170).
            case csStory.FrameType.OPACITY_BIG_NOTARGET:                
                _labelNormal._maxHeight = heightOri = 280;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                str = _kSpriteNameOpaBigNotarget;
                _labelNormal.width = width = 145;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72.5f, 135f);
                csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 60f, 170f);
                break;

            // Twin 01 layout with the notarget twin image, plus the character icon loaded the same
            // way as in PHONE_ICON and placed at (125, 235).
            case csStory.FrameType.NOTARGET_TWIN01_ICON:
            case csStory.FrameType.OPACITY_NOTARGET_TWIN01_ICON:
                _labelTwin01._minHeight = 175;
                _labelTwin01._maxHeight = heightOri = 175;
                _labelTwin01.width = width = 75;
                _labelForCheck._maxHeight = _labelTwin01._maxHeight;
                _labelForCheck.height = (int)_labelTwin01._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelTwin01.transform, 112f, 183f);

                if (_frameType == csStory.FrameType.NOTARGET_TWIN01_ICON)
                {
                    str = _kSpriteNameNotargetTwin;
                }
                else if (_frameType == csStory.FrameType.OPACITY_NOTARGET_TWIN01_ICON)
                {
                    str = _kSpriteNameOpaNotargetTwin;
                }

                string texTwin01 = "frame_icon_";
                texTwin01 += row.UCharNo.ToString("00");

                string pathTwin01 = ResourcesLoadFromLocal.pathForDocumentsFile("CharIcon/" + texTwin01 + ".zmg");

                _texIcon.mainTexture = ResourcesLoadFromLocal.loadTextureFromZmgFile(pathTwin01, TextureFormat.ARGB32);
                csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 125f, 235f);
                _texIcon.enabled = true;

                break;

            // Same as the TWIN02 case: only the label is set, and neither the bubble image nor the
            // icon is loaded here.
            case csStory.FrameType.NOTARGET_TWIN02_ICON:
            case csStory.FrameType.OPACITY_NOTARGET_TWIN02_ICON:
                _labelTwin02._minHeight = 240;
                _labelTwin02._maxHeight = heightOri = 240;
                _labelTwin02.width = width = 110;
                _labelForCheck._maxHeight = _labelTwin02._maxHeight;
                _labelForCheck.height = (int)_labelTwin02._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelTwin02.transform, 30f, 50f);
                
                break; 
            // Mind frames have a fixed size: min and max are both 250, so the label height does
            // not depend on the text, and the width is 145.
            case csStory.FrameType.MIND1:
                str = _kSpriteNameMind01;
                _labelNormal._minHeight = 250;
                _labelNormal._maxHeight = heightOri = 250;
                _labelNormal.width = width = 145;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72f, 130f);

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;
                break;
            case csStory.FrameType.MIND2:
                str = _kSpriteNameMind02;
                _labelNormal._minHeight = 250;
                _labelNormal._maxHeight = heightOri = 250;
                _labelNormal.width = width = 145;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72f, 130f);

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;
                break;
            // Taller than the other mind frames: 285 high, with the label at x 90 instead of 72.
            case csStory.FrameType.MIND3:
                str = _kSpriteNameMind03;
                _labelNormal._minHeight = 285;
                _labelNormal._maxHeight = heightOri = 285;
                _labelNormal.width = width = 145;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 90f, 130f);

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;
                break;
            case csStory.FrameType.MIND4:
                str = _kSpriteNameMind04;
                _labelNormal._minHeight = 250;
                _labelNormal._maxHeight = heightOri = 250;
                _labelNormal.width = width = 145;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72f, 130f);

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                break;
            // Four types share one layout; the inner switch only picks the image.
            case csStory.FrameType.MIND5:
            case csStory.FrameType.OPACITY_MIND5:
            case csStory.FrameType.MIND6:
            case csStory.FrameType.OPACITY_MIND6:
                switch (_frameType)
                {
                    case csStory.FrameType.MIND5:
                        str = _kSpriteNameMind05;
                        break;
                    case csStory.FrameType.MIND6:
                        str = _kSpriteNameMind06;
                        break;
                    case csStory.FrameType.OPACITY_MIND5:
                        str = _kSpriteNameOpaMind05;
                        break;
                    case csStory.FrameType.OPACITY_MIND6:
                        str = _kSpriteNameOpaMind06;
                        break;
                }
                _labelNormal._minHeight = 250;
                _labelNormal._maxHeight = heightOri = 250;
                _labelNormal.width = width = 145;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72f, 130f);

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                break;
            // Both opacity mind 1 and 2 use the opa_mind01 image with the taller 285 layout of
            // MIND3.
            case csStory.FrameType.OPACITY_MIND1:
            case csStory.FrameType.OPACITY_MIND2:
                str = _kSpriteNameOpaMind01;
                _labelNormal._minHeight = 285;
                _labelNormal._maxHeight = heightOri = 285;
                _labelNormal.width = width = 145;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 90f, 130f);

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                break;
            // Fixed 145 by 250 layout with the label at (70, 135); only the image differs between
            // the two types.
            case csStory.FrameType.SURPRISE:
            case csStory.FrameType.OPACITY_SURPRISE:
                if (_frameType == csStory.FrameType.SURPRISE)
                {
                    str = _kSpriteNameSurprise;
                }
                else if (_frameType == csStory.FrameType.OPACITY_SURPRISE)
                {
                    str = _kSpriteNameOpaSurprise;
                }
                _labelNormal._minHeight = 250;
                _labelNormal._maxHeight = heightOri = 250;
                _labelNormal.width = width = 145;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 70f, 135f);

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                break;
            // The only frame shown through the UISprite. Its size is forced to 181 by 295 on both
            // bubbles, and isSpriteBoubleSetting is false so MakePixelPerfect does not replace
            // that size with the image's native size.
            case csStory.FrameType.NARRATION:
                isSpriteBoubleSetting = false;
                str = _kSpriteNameNarration;
                _labelNormal._minHeight = 250;
                _labelNormal._maxHeight = heightOri = 250;
                _labelNormal.width = width = 145;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;

                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72.5f, 120f);

                // imgElementLen is reused: first as the width of both bubbles, then as their
                // height.
                int imgElementLen = 181;
                _spriteBouble.width = _texBouble.width = imgElementLen;
                imgElementLen = 295;
                _spriteBouble.height = _texBouble.height = imgElementLen;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;
                
                break;

            // NOTARGET layout and images plus the character icon, which is loaded before measuring
            // and placed at (55, 110) for the small frame or (60, 170) for the large one.
            case csStory.FrameType.NOTARGET_ICON:
            case csStory.FrameType.OPACITY_NOTARGET_ICON:
                _labelNormal._minHeight = kLimitHeightNormal;
                _labelNormal._maxHeight = heightOri = 250;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;
                string icon1 = "frame_icon_";
                icon1 += row.UCharNo.ToString("00");                                
                string path1 = ResourcesLoadFromLocal.pathForDocumentsFile ("CharIcon/" + icon1 + ".zmg");

                _texIcon.mainTexture = ResourcesLoadFromLocal.loadTextureFromZmgFile (path1, TextureFormat.ARGB32);
                _texIcon.enabled = true;

                if (_labelForCheck.getTextHeight(row.ContentSubCodes) <= kLimitHeightNormal)
                {
                    if (_frameType == csStory.FrameType.NOTARGET_ICON)
                    {
                        str = _kSpriteNameNotargetS;
                    }
                    else if (_frameType == csStory.FrameType.OPACITY_NOTARGET_ICON)
                    {
                        str = _kSpriteNameOpaNotargetS;
                    }
                    _labelNormal.width = width = 110;

                    csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 55f, 70f);
                    csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 55f, 110f);
                }
                else
                {
                    if (_frameType == csStory.FrameType.NOTARGET_ICON)
                    {
                        str = _kSpriteNameNotarget;
                    }
                    else if (_frameType == csStory.FrameType.OPACITY_NOTARGET_ICON)
                    {
                        str = _kSpriteNameOpaNotarget;
                    }
                    _labelNormal.width = width = 145;

                    csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72.5f, 125f);
                    csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 60f, 170f);
                }
                break;
            // Big notarget frame plus the character icon, placed at (60, 180), 10 higher than in
            // OPACITY_BIG_NOTARGET.
            case csStory.FrameType.OPACITY_BIG_NOTARGET_ICON:
                _labelNormal._maxHeight = heightOri = 280;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;
                string icon2 = "frame_icon_" + row.UCharNo.ToString("00");
                string path2 = ResourcesLoadFromLocal.pathForDocumentsFile ("CharIcon/" + icon2 + ".zmg");

                _texIcon.mainTexture = ResourcesLoadFromLocal.loadTextureFromZmgFile (path2, TextureFormat.ARGB32);
                _texIcon.enabled = true;

                str = _kSpriteNameOpaBigNotarget;
                _labelNormal.width = width = 145;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 72.5f, 135f);
                csAssistFunc.LocalTransformSetXAndY(_texIcon.transform, 60f, 180f);
                break;
            
            // Long frame, width 150, cap 285. ARROW_UP never assigns valY and so stays at 1
            // whatever UImgNo is.
            case csStory.FrameType.OPACITY_LONG_ARROW_UP:
                _labelNormal._maxHeight = heightOri = 285;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;
                _labelNormal.width = width = 150;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 75f, 140f);
                str = _kSpriteNameOpaLong;
                _texIcon.mainTexture = null;
                _texIcon.enabled = false;
                break;
            // Same layout and image as ARROW_UP, with valY forced to -1 so the same image is drawn
            // flipped vertically.
            case csStory.FrameType.OPACITY_LONG_ARROW_DOWN:
                _labelNormal._maxHeight = heightOri = 285;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;
                _labelNormal.width = width = 150;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 75f, 140f);
                str = _kSpriteNameOpaLong;
                _texIcon.mainTexture = null;
                _texIcon.enabled = false;
                valY = -1;
                break;
            // Text with no bubble: "empty" clears both images, and the label gets a 1000-wide,
            // 600-high area with its centre placed at x 500.
            case csStory.FrameType.ONLYLABEL:
                _labelNormal._maxHeight = heightOri = 600;
                _labelForCheck._maxHeight = _labelNormal._maxHeight;
                _labelForCheck.height = (int)_labelNormal._maxHeight;
                _labelNormal.width = width = 1000;
                csAssistFunc.LocalTransformSetXAndY(_labelNormal.transform, 500f, 0);
                str = "empty";
                _texIcon.mainTexture = null;
                _texIcon.enabled = false;
                valY = -1;
                break;
			// Horizontal text with no bubble, left-aligned with auto width, in a 1000 by 600 area
			// at (-500, 0).
			case csStory.FrameType.H_ONLYLABEL:

                _labelHorizonNormal.spacingY = 0;
                _labelForCheckHorizon.spacingY = 0;
                _labelHorizonNormal.IsAutoFixWidth = true;
                _labelForCheckHorizon.IsAutoFixWidth = true;
				//가로는 정렬 및 피벗 바꾸기
				_labelHorizonNormal.alignment = csNGUIHorizonText.Alignment.Left;
				_labelForCheckHorizon.alignment = csNGUIHorizonText.Alignment.Left;
				_labelHorizonNormal.pivot = UIWidget.Pivot.TopLeft;
				_labelHorizonNormal._minHeight = kHorizonLimitWidthNormal;
				//세로는 일관성있게 전체 가로해상도로 출력
				_labelHorizonNormal._maxHeight = widthOriHorizon = 1000;
				_labelForCheckHorizon._maxHeight = _labelHorizonNormal._maxHeight;
				_labelForCheckHorizon.width = (int)_labelHorizonNormal._maxHeight;
				
				_texIcon.mainTexture = null;
				_texIcon.enabled = false;
				
				str = "empty";
				_labelHorizonNormal.height = heightOriHorizon = 600;                
				csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, -500f, 0);
                break;

            // Auto width is off and the visible label's width is fixed at 1000, so centred text is
            // centred across that whole width.
            case csStory.FrameType.H_ONLYLABEL_CENTER:
                _labelHorizonNormal.spacingY = 0;
                _labelForCheckHorizon.spacingY = 0;
                _labelHorizonNormal.IsAutoFixWidth = false;
                _labelForCheckHorizon.IsAutoFixWidth = false;
                //가로는 정렬 및 피벗 바꾸기
                _labelHorizonNormal.alignment = csNGUIHorizonText.Alignment.Center;
                _labelForCheckHorizon.alignment = csNGUIHorizonText.Alignment.Center;
                _labelHorizonNormal.pivot = UIWidget.Pivot.TopLeft;
                _labelHorizonNormal._minHeight = kHorizonLimitWidthNormal;
                //세로는 일관성있게 전체 가로해상도로 출력
                _labelHorizonNormal._maxHeight = widthOriHorizon = 1000;
                _labelForCheckHorizon._maxHeight = _labelHorizonNormal._maxHeight;
                _labelForCheckHorizon.width = (int)_labelHorizonNormal._maxHeight;
                _labelHorizonNormal.width = (int)_labelHorizonNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                str = "empty";
                _labelHorizonNormal.height = heightOriHorizon = 600;
                csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, -500f, 0);
                break;

            // Same as H_ONLYLABEL_CENTER except for spacingY 20 on both labels.
            case csStory.FrameType.H_ONLYLABEL_CENTER_LEFT:
                _labelHorizonNormal.spacingY = 20;
                _labelForCheckHorizon.spacingY = 20;
                _labelHorizonNormal.IsAutoFixWidth = false;
                _labelForCheckHorizon.IsAutoFixWidth = false;
                _labelHorizonNormal.alignment = csNGUIHorizonText.Alignment.Center;
                _labelForCheckHorizon.alignment = csNGUIHorizonText.Alignment.Center;
                _labelHorizonNormal.pivot = UIWidget.Pivot.TopLeft;
                _labelHorizonNormal._minHeight = kHorizonLimitWidthNormal;
                _labelHorizonNormal._maxHeight = widthOriHorizon = 1000;
                _labelForCheckHorizon._maxHeight = _labelHorizonNormal._maxHeight;
                _labelForCheckHorizon.width = (int)_labelHorizonNormal._maxHeight;
                _labelHorizonNormal.width = (int)_labelHorizonNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                str = "empty";
                _labelHorizonNormal.height = heightOriHorizon = 600;
                csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, -500f, 0);
                break;
                
            // Same as H_ONLYLABEL_CENTER_LEFT, but with pivot Center and position (0, 0) instead
            // of TopLeft at (-500, 0).
            case csStory.FrameType.H_ONLYLABEL_CENTER_CENTER_LEFT:
                _labelHorizonNormal.spacingY = 20;
                _labelForCheckHorizon.spacingY = 20;
                _labelHorizonNormal.IsAutoFixWidth = false;
                _labelForCheckHorizon.IsAutoFixWidth = false;
                _labelHorizonNormal.alignment = csNGUIHorizonText.Alignment.Center;
                _labelForCheckHorizon.alignment = csNGUIHorizonText.Alignment.Center;
                _labelHorizonNormal.pivot = UIWidget.Pivot.Center;
                _labelHorizonNormal._minHeight = kHorizonLimitWidthNormal;
                _labelHorizonNormal._maxHeight = widthOriHorizon = 1000;
                _labelForCheckHorizon._maxHeight = _labelHorizonNormal._maxHeight;
                _labelForCheckHorizon.width = (int)_labelHorizonNormal._maxHeight;
                _labelHorizonNormal.width = (int)_labelHorizonNormal._maxHeight;
                
                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                str = "empty";
                _labelHorizonNormal.height = heightOriHorizon = 600;
                csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, 0, 0);
                break;
            // Tutorial frame: horizontal, left-aligned label with a 265 width cap and a fixed
            // height of 150, with no measuring.
            case csStory.FrameType.TUTO_DETECT:
                _labelHorizonNormal.spacingY = 0;
                _labelForCheckHorizon.spacingY = 0;
                _labelHorizonNormal.IsAutoFixWidth = true;
                _labelForCheckHorizon.IsAutoFixWidth = true;
                //가로는 정렬 및 피벗 바꾸기
                _labelHorizonNormal.alignment = csNGUIHorizonText.Alignment.Left;
                _labelForCheckHorizon.alignment = csNGUIHorizonText.Alignment.Left;
                _labelHorizonNormal.pivot = UIWidget.Pivot.TopLeft;
                _labelHorizonNormal._minHeight = kHorizonLimitWidthNormal;
                //세로는 일관성있게 전체 가로해상도로 출력
                _labelHorizonNormal._maxHeight = widthOriHorizon = 265;
                _labelForCheckHorizon._maxHeight = _labelHorizonNormal._maxHeight;
                _labelForCheckHorizon.width = (int)_labelHorizonNormal._maxHeight;

                _texIcon.mainTexture = null;
                _texIcon.enabled = false;

                str = _kSpriteNameOpaDetectTutorial;
                _labelHorizonNormal.height = heightOriHorizon = 150;
                csAssistFunc.LocalTransformSetXAndY(_labelHorizonNormal.transform, -132f, 64.5f);
                valY = row.UImgNo != 100 ? 1 : -1;
                break;
        }

        // "empty" clears both bubble images, for the label-only types.
        if (str.Equals("empty"))
        {
            _spriteBouble.spriteName = null;
            _texBouble.mainTexture = null;
        }
        else if (!string.IsNullOrEmpty(str))
        {
            _spriteBouble.spriteName = str;
            csAssistFunc.LoadResTexture(_texBouble, "Common/MSGFrame/" + str);
        }

        // Sizes both bubbles to their new image; skipped only for NARRATION.
        if (isSpriteBoubleSetting)
        {
            _spriteBouble.MakePixelPerfect();
            _texBouble.MakePixelPerfect();
        }

        // Only one of the two bubbles is enabled: the sprite for NARRATION, the texture for every
        // other type.
        bool isSpriteBouble = _frameType == csStory.FrameType.NARRATION;
        _spriteBouble.enabled = isSpriteBouble;
        _texBouble.enabled = !isSpriteBouble;

        // MSG와 HelpMSG에 있는 csHelpMsgCtrl.cs를 살펴보면 이 오브젝트의 HEIGHT를 설정해줘야하므로 아래의 값을 참조하도록 한다. 
        _labelForCheck.width = width;
        // The check labels end at the chosen frame size; for example a small NORMAL frame leaves
        // the vertical check label 110 wide and 250 high.
        _labelForCheck.height = heightOri;
        _labelForCheckHorizon.height = heightOriHorizon;
        _labelForCheckHorizon.width = widthOriHorizon;

        // Read after the check label is resized, so printedSize reflects the final layout.
        Vector2 printedSize = _labelForCheck.printedSize;
        // Each label's horizontal draw offset is minus half of (frame width + printed width),
        // since Lerp(a, 0, 0.5) is a/2. Example: width 110 and a printed width of 60 give -85. The
        // twin types offset their own labels; the default case covers every other type, horizontal
        // ones included, and offsets _labelNormal.
        switch (_frameType)
        {
            case csStory.FrameType.NOTARGET_TWIN01_ICON:        
            case csStory.FrameType.OPACITY_NOTARGET_TWIN01_ICON:
                _labelTwin01._offsetDrawPosX = -Mathf.Lerp(width + printedSize.x, 0, 0.5f);

                break;
            case csStory.FrameType.NOTARGET_TWIN02_ICON:
            case csStory.FrameType.OPACITY_NOTARGET_TWIN02_ICON:
                _labelTwin02._offsetDrawPosX = -Mathf.Lerp(width + printedSize.x, 0, 0.5f);

                break;
            case csStory.FrameType.TWIN01:
            case csStory.FrameType.OPACITY_TWIN01:
                _labelTwin01._offsetDrawPosX = -Mathf.Lerp(width + printedSize.x, 0, 0.5f);

                break;
            case csStory.FrameType.TWIN02:
            case csStory.FrameType.OPACITY_TWIN02:
                _labelTwin02._offsetDrawPosX = -Mathf.Lerp(width + printedSize.x, 0, 0.5f);

                break;
            default:
                _labelNormal._offsetDrawPosX = -Mathf.Lerp(width + printedSize.x, 0, 0.5f);
                
                break;
        }


        // Applies the flip chosen above to both bubbles, whichever one is visible.
        csAssistFunc.ScaleformSetY(_spriteBouble.transform, valY);
        csAssistFunc.ScaleformSetY(_texBouble.transform, valY);

        // Every type except the TWIN02 family ends at origin + (5, 5), the same start point
        // updatePosition(1) uses, so updatePositionAndAlpha slides it in from there.
        if (_frameType != csStory.FrameType.TWIN02 && _frameType != csStory.FrameType.NOTARGET_TWIN02_ICON && 
            _frameType != csStory.FrameType.OPACITY_TWIN02 && _frameType != csStory.FrameType.OPACITY_NOTARGET_TWIN02_ICON)
        {
            csAssistFunc.LocalTransformSetXAndY(_spriteBouble.transform, _originPosition.x + _offset.x, _originPosition.y + _offset.y);
            csAssistFunc.LocalTransformSetXAndY(_texBouble.transform, _originPosition.x + _offset.x, _originPosition.y + _offset.y);
        }
    }

    /// <summary>
    /// 말풍선 Hex 컬러, 아이콘 쉐이더, 아이콘 쉐이더 프로퍼티별 값을 파싱합니다.
    /// ex) 
    /// default;FADE;3:9.6;20:1
    /// : Hex 컬러는 default. 기능 작동 안함.
    /// : 아이콘 쉐이더는 FADE
    /// : FADE 쉐이더 속성의 3 프로퍼티를 9.6으로, 20 프로퍼티를 1로 설정 할 수 있음.
    /// </summary>
    public void setSpeechBubbleData(csStory.RowData row) {
        // Reset on each call so the tint, material and shader of a previous row do not carry over
        // when FrameColor is empty.
        _texBouble.color = Color.white; // 말풍선이니까 초기화
        _texIcon.material = null;
        // The icon shader is reset to the one registered under "Default".
        _texIcon.shader = C.GM().StrMgr.Shaders.getShader("Default");
        
        if (!string.IsNullOrEmpty(row.FrameColor))
        {
            Material mat = null;
            Dictionary<string, float> matFloatList = new Dictionary<string, float>();
            // Split always returns at least one element, so strs[0] exists even when FrameColor
            // has no ';'.
            string[] strs = row.FrameColor.Split(';');
            if (strs.Length > 0) {
                // Convert.ToUInt32 in base 16 accepts the 0x prefix, and NGUI reads the value as
                // RRGGBBAA, so FF0000FF is opaque red.
                string hex = "0x" + strs[0];
                uint intHex = 0;
                Color color = Color.white;
                try {
                    intHex = Convert.ToUInt32(hex, 16);
                    color = NGUIMath.HexToColor(intHex);
                } catch (Exception) {
                    MyDebug.Log("csUIVerticalLabelSpriteFixer setSpeechBubbleData : Could not parse hex color data " + strs[0]);
                } finally {
                    _texBouble.color = color;
                }
            }
            if (strs.Length > 1) {
                // The second field names a shader; a name that finds none leaves the icon with no
                // material.
                Shader sd = C.GM().StrMgr.Shaders.getShader(strs[1]);
                if (sd != null) {
                    mat = new Material(sd);
                    _texIcon.material = mat;
                }
            }
            if (strs.Length > 2) {
                string propertyName = null;
                float propertyVal = 0f;
                // Fields from the third on are name:value pairs parsed with the invariant culture,
                // so "3:9.6" always reads as property "3" with value 9.6 and a decimal point; a
                // repeated name keeps its last value.
                for (int i = 2; i < strs.Length; i++) {
                    string[] prop = strs[i].Split(':');
                    propertyName = prop[0];
                    propertyVal = float.Parse(prop[1], System.Globalization.CultureInfo.InvariantCulture);
                    matFloatList[propertyName] = propertyVal;
                }
                // The collected values are written to the icon's material, the one created above
                // from the second field.
                foreach (KeyValuePair<string, float> kvp in matFloatList) {
                    _texIcon.material.SetFloat(kvp.Key, kvp.Value);
                }
            }
        }
    }

    /// <summary>
    /// Coroutine for the slide-in: val counts down from 1 by 4 × deltaTime per frame, so the move
    /// and fade take about a quarter of a second, roughly 15 frames at 60 fps.
    /// </summary>
    public IEnumerator updatePositionAndAlpha()
    {
        float val = 1;
        do
        {
            val -= 4 * Time.deltaTime;
            updatePosition(val);
            yield return null;
        } while (val > 0);

        // The loop can end with val slightly below zero; this final call pins it to 0 so the
        // bubble rests exactly at origin with alpha 1.
        val = 0f;

        updatePosition(val);
    }

    /// <summary>
    /// val runs backwards: 1 is the start (origin + offset, alpha 0) and 0 is rest (origin, alpha
    /// 1). Example: val 0.5 gives origin + (2.5, 2.5) and alpha 0.5. z is always the origin's z.
    /// </summary>
    private void updatePosition(float val)
    {
        Vector3 pos = new Vector3(_originPosition.x + _offset.x * val, 
                                  _originPosition.y + _offset.y * val,
                                  _originPosition.z);
       
        _spriteBouble.transform.localPosition = pos;
        _texBouble.transform.localPosition = pos;

        // Alpha is the complement of val, and both colour updaters get the same value.
        float alpha = 1f - val;
		
		_colorUpdater.updateAlpha(alpha);
		
		_colorUpdaterTex.updateAlpha(alpha);

        // Only the bubble used by the current type is switched on or off; it is disabled while
        // alpha is 0 or below, as right after updatePosition(1), and enabled as soon as alpha
        // rises above 0.
        bool isSpriteBouble = _frameType == csStory.FrameType.NARRATION;
        if (isSpriteBouble)
        {
            _spriteBouble.enabled = alpha > 0;
        }
        else
        {
            _texBouble.enabled = alpha > 0;
        }
    }
}
