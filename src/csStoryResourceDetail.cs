/*
 * Shows a debug view listing every scene that uses one resource key, with a preview drawn from the
 * first scene. CreateItems must receive the owning csStoryResourceList, because all textures and
 * animations are looked up through it. A tapped row also asks that list to jump to the scene
 * index. IMG sprites are previewed on the character renderer, and every other sprite type on the
 * background renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class csStoryResourceDetail : csFullSCComponentBase
{
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private csTalkChar _talkChar;
    [SerializeField]
    private csStoryBGImg _storyBgImg;

    private List<SceneData> _sceneList;
    private csStoryResourceList _parent;

    /// <summary>
    /// sceneList must not be null. An empty list builds no rows and draws no preview.
    /// </summary>
    public void CreateItems(string key, List<SceneData> sceneList, csStoryResourceList parent)
    {
        _sceneList = sceneList;
        _parent = parent;

        foreach (SceneData data in sceneList)
        {
            AddItem(key, data);
        }
        if (0 < sceneList.Count)
        {
            SceneData d = sceneList[0];
            // The preview reflects only the first scene in the list, read through the same key
            // used for the rows.
            SceneData.SpriteData sd = d.GetSpriteData(key);
            if (sd.spriteType == SceneData.SpriteData.SpriteType.IMG)
            {
                drawChar(sd, _talkChar);
            }
            else
            {
                drawAniAndTexture(sd, _storyBgImg);
            }
        }
    }

    private void AddItem(string key, SceneData data)
    {
        string key_ = "Prefabs/Story/StoryResourceDetailItem";
        GameObject obj = csAssistFunc.LoadResObj(base.gameObject, key_);

        _grid.AddChild(obj.transform, false);

        csStoryResourceDetailItem item = obj.GetComponent<csStoryResourceDetailItem>();
        item.evTouchItem += evTouchResourceDetailItem;
        item.Init(key, data);
    }

    private void evTouchResourceDetailItem(SceneData data)
    {
        // Confirming closes this view first and then asks the parent to jump, and the parent
        // closes itself as well.
        csPopup.showPopupYESNO(string.Empty, "DEBUG", "Idx " + data.idx + " に移動しますか?",
            delegate { OnClose(); _parent.JumpToIdx(data.idx); },
            null,
            null, null);
    }

    public void OnClose()
    {
        OnBack();
    }

    /// <summary>
    /// Draws a character in one of three ways, depending on file type. ZMG shows a static texture
    /// in the rear layer, and ANI plays an animation between optional rear and front textures. Any
    /// other type assembles eye and mouth animations with a pose-based offset, hiding the layers
    /// that are absent. Returns without drawing when the target or the data is null.
    /// </summary>
    private void drawChar(SceneData.SpriteData data, csTalkChar imgChar)
    {
        if (imgChar == null)
        {
            return;
        }

        if (data == null)
        {
            return;
        }
        if (data.fileType == SceneData.SpriteData.FileType.ZMG)
        {
            // Hides the other layers, so that only the rear texture remains visible for a static
            // image.
            imgChar.hideObjs();
            Texture tex = _parent.getTexDatas(data.filename);
            imgChar.showAnimationRearTex(tex, data.shader);
            imgChar.showTexture();
        }
        else if (data.fileType == SceneData.SpriteData.FileType.ANI)
        {
            if (!string.IsNullOrEmpty(data.rearImgFilename))
            {
                Texture rearTex = _parent.getTexDatas(data.rearImgFilename);
                imgChar.showAnimationRearTex(rearTex, data.shader);
            }

            SsAnimation ani = _parent.getAnimDatas(data.Fullname);
            imgChar.showAnimationE(ani, data.cnt, true, data.shader);

            if (!string.IsNullOrEmpty(data.frontImgFilename))
            {
                Texture frontTex = _parent.getTexDatas(data.frontImgFilename);
                imgChar.showAnimationFrontTex(frontTex, data.shader);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(data.rearImgFilename))
            {
                Texture rearTex = _parent.getTexDatas(data.rearImgFilename);
                imgChar.showAnimationRearTex(rearTex, data.shader);
            }
            else
            {
                imgChar.hideAnimationRearTex();
            }

            // Eye offsets are looked up by pose name before the eye and mouth animations are
            // attached.
            imgChar.setTransformAnimations(GM.StrMgr.EyeOffset.getOffset(data.imgPoseName));
            SsAnimation anieye = _parent.getAnimDatas(data.Fullname);
            SsAnimation animouth = _parent.getAnimDatas(data.FullnameMouse);


            if (anieye != null)
            {
                imgChar.showAnimationE(anieye, 0, false, data.shader, false);
                imgChar.AniSpriteE.Play();
            }
            else
            {
                imgChar.hideAnimationEye();
            }
            if (animouth != null)
            {
                imgChar.showAnimationM(animouth, false, data.shader, false);

                // Stores mouth frame 0 as the default and applies it before playback starts.
                float mouthFrame = 0;
                imgChar.DefaultMouthFrame = mouthFrame;
                imgChar.setAnimationFrameM(mouthFrame);
                imgChar.AniSpriteM.Play();
            }
            else
            {
                imgChar.hideAnimationMouth();
            }

            if (!string.IsNullOrEmpty(data.frontImgFilename))
            {
                Texture frontTex = _parent.getTexDatas(data.frontImgFilename);
                imgChar.showAnimationFrontTex(frontTex, data.shader);
            }
            else
            {
                imgChar.hideAnimationFrontTex();
            }
        }
        // Every branch, including the static one, ends with the same fade call.
        imgChar.playFadeAnimation(false);
    }

    /// <summary>
    /// Draws a background or other non-character sprite, either as a static texture sized to
    /// data.size or as an SsSprite animation. When the target is hidden and the sprite is a BG, the
    /// animated show variant is used instead of the plain one.
    /// </summary>
    private void drawAniAndTexture(SceneData.SpriteData data, csStoryBGImg img)
    {
        if (data == null)
        {
            return;
        }

        if (data.fileType == SceneData.SpriteData.FileType.ZMG)
        {
            // The cast truncates; for example, a size of 1280.6 by 720.4 gives 1280 by 720.
            img.Tex.width = (int)data.size.x;
            img.Tex.height = (int)data.size.y;

        }

        if (data.fileType == SceneData.SpriteData.FileType.ZMG)
        {
            img.setTexture(_parent.getTexDatas(data.filename), data.shader);
            if (img.IsHide && data.spriteType == SceneData.SpriteData.SpriteType.BG)
            {
                img.showAnimationTexture();
            }
            else
            {
                img.showTexture();
            }
        }
        else
        {
            SsSprite ani = img.AniSprite;
            SsAnimation ssAni = _parent.getAnimDatas(data.Fullname);

            if (ssAni != null)
            {
                UIUnityRenderer ud = ani.GetComponent<UIUnityRenderer>();

                // Assigns the animation and enables the sprite object before any show call, so the
                // renderer has content when it appears.
                ani.Animation = ssAni;
                ani.PlayCount = 0;

                ani.enabled = true;
                ani.gameObject.SetActive(true);

                if (ud != null)
                {
                    ud.resetDrawCall();
                }

                if (img.IsHide && data.spriteType == SceneData.SpriteData.SpriteType.BG)
                {
                    img.showAnimationAniSprite();
                }
                else
                {
                    img.showAniSprite();
                }

            }
            else
            {
                // A missing animation leaves the current display unchanged, and is logged only
                // when story debug logging is on.
                if (C.IsShowStoryDataManagerDebugLog)
                {
                    MyDebug.Log("No SsAnimation = " + data.Org);
                }
            }
        }
    }
}
