/*
 * Builds one story introduction line from a csStoryIntroductionInfo. createInstanceFromPrefab
 * picks a left or right prefab depending on which of UCharNo and UCharNo2 is nonzero, then calls
 * Init. Init sets the text with the user's names substituted, measures its printed size, and grows
 * the background and widget to fit while keeping the space above the background unchanged. The
 * label width is then set to the measured width, and the background follows with its original
 * margin. Right-side entries shift the label so its right edge stays where it was.
 */
using System;
using UnityEngine;

public class csStoryIntroductionItem : MonoBehaviour
{
    [SerializeField]
    UISprite _spriteContentBG;
    [SerializeField]
    UILabel _labelContent;
    [SerializeField]
    UILabel _labelName;
    [SerializeField]
    GameObject _objContent;
    [SerializeField]
    UITexture _texIcon;

    csStoryIntroductionInfo _introductionInfo;

    public static csStoryIntroductionItem createInstanceFromPrefab(csStoryIntroductionInfo info)
    {
        csStoryIntroductionItem prefab = null;
        // Exactly one of the two character numbers must be nonzero. If both are nonzero, or
        // neither is, no prefab is loaded and null is returned.
        if (info.UCharNo != 0 &&
            info.UCharNo2 == 0)
        {
            prefab = csAssistFunc.LoadTargetProjectPrefab<csStoryIntroductionItem>(C.MAINROOT(), "Common", "StoryIntroductionItemLeft");
            prefab.Init(info);
        }
        else if (info.UCharNo == 0 &&
            info.UCharNo2 != 0)
        {
            prefab = csAssistFunc.LoadTargetProjectPrefab<csStoryIntroductionItem>(C.MAINROOT(), "Common", "StoryIntroductionItemRight");
            prefab.Init(info);
        }

        return prefab;
    }
    void Start ()
    {
    
    }

    public void Init(csStoryIntroductionInfo info)
    {
        // Sizes from the prefab are captured before the text changes, because the later height and
        // width adjustments are computed as differences from them.
        int beforeContentLabelWidth = _labelContent.width;
        int beforeContentLabelHeight = _labelContent.height;

        _introductionInfo = info;
        string content = _introductionInfo.Content;
        // The NGUI colour tag makes the text render black.
        content = "[000000]" + content;
        content = content.Replace("USERNAME1", C.GM().GameInfo.UserInfo.LastName);
        content = content.Replace("USERNAME2", C.GM().GameInfo.UserInfo.FirstName);
        _labelContent.text = content;
        _labelContent.MakePixelPerfect();
        // UpdateNGUIText loads this label's settings into NGUIText, so CalculatePrintedSize
        // measures with the label's font and width.
        _labelContent.UpdateNGUIText();
        Vector2 contentLabelSize = NGUIText.CalculatePrintedSize(content);

        // Only growth is handled. Text shorter than the prefab's height leaves all heights as they
        // were.
        int diffContentLabelHeight = (int)contentLabelSize.y - beforeContentLabelHeight;
        if (diffContentLabelHeight > 0)
        {
            UIWidget widget = base.gameObject.GetComponent<UIWidget>();
            int widgetBeforeHeight = widget.height;
            int contentBGHeight = _spriteContentBG.height;
            // This is the space in the widget above the background; for example, a widget of 200
            // with a background of 120 gives 80.
            int beforeFixedTop = widgetBeforeHeight - contentBGHeight;
            _spriteContentBG.height += diffContentLabelHeight;

            // Continuing the example, growing the background by 30 to 150 leaves 50. The widget
            // therefore grows by the 30 difference to 230, and the space above stays 80.
            int afterFixedTop = widgetBeforeHeight - _spriteContentBG.height;
            int diffHeight = 0;
            if (afterFixedTop < beforeFixedTop)
            {

                diffHeight = beforeFixedTop - afterFixedTop;
                widget.height = widgetBeforeHeight + diffHeight;
            }

            if (diffHeight > 0)
            {
                // Moves the content down by half the growth; for example, a growth of 30 moves it
                // down 15.
                csAssistFunc.LocalTransformSetY(_objContent.transform, _objContent.transform.localPosition.y - (float)(diffHeight) * 0.5f);
            }
        }

        // The background's margin around the label, taken before the label width changes so the
        // background can keep it.
        int diffBGWidth = _spriteContentBG.width - beforeContentLabelWidth;
        _labelContent.width = (int)contentLabelSize.x + 3;    // 3pxが足りないのでパディング
        _spriteContentBG.width = _labelContent.width + diffBGWidth;

        int charNo = 0;
        if (info.UCharNo != 0 &&
            info.UCharNo2 == 0)
        {
            charNo = info.UCharNo;
        }
        else if (info.UCharNo == 0 &&
            info.UCharNo2 != 0)
        {
            charNo = info.UCharNo2;
            // For right-side entries, a narrower label moves right by the width it lost. For
            // example, going from 300 to 203 moves it 97, which keeps its right edge in place.
            int diffWidth = beforeContentLabelWidth - _labelContent.width;
            csAssistFunc.LocalTransformSetX(_labelContent.transform, _labelContent.transform.localPosition.x + (float)(diffWidth));   // 右寄せ
        }

        // charNo stays 0 when both or neither character number is set, and it is still used for
        // the icon and name lookups.
        string charFileName = C.GM().StrMgr.CharInfo.getFileName(charNo.ToString());
        _texIcon.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("CharIcon/img_line_icon_" + charFileName);

        string charNoStr = charNo.ToString();
        if (String.IsNullOrEmpty(charNoStr) || charNo <= 0)
        {
            if (charNo == 100)
            {
                charNoStr = "100";
            }
        }
        string charName = C.GM().StrMgr.CharInfo.getName(charNoStr);
        _labelName.text = charName;
    }
}
