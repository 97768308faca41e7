/*
 * Shows a randomly chosen story loading thumbnail when the component wakes; UpdateImage can be
 * called again to pick another.
 */
using UnityEngine;
using System.Collections.Generic;

public class csStoryLoading : csStoryLoadingBase
{
    [SerializeField]
    private UITexture fileImageTexture;

    public csStoryLoading() { }

    private void Awake()
    {
        UpdateImage();
    }

    public void UpdateImage()
    {
        List<string> imgList = C.GM().StrMgr.StoryLoadingImgParser.getVisibleLoadingImageList();
        // A null or empty list leaves the current texture unchanged.
        if (imgList != null && imgList.Count > 0)
        {
            // With integer arguments Random.Range excludes the upper bound, so Count 3 yields
            // index 0, 1 or 2.
            string imgName = imgList[Random.Range(0, imgList.Count)];
            Texture2D imgTex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + imgName);

            fileImageTexture.mainTexture = imgTex;
            fileImageTexture.MakePixelPerfect();
        }

    }
}
