// ------------------------------------------------------
// @file    Assets/Scripts/_01_Platform/csStory/csStoryDetect2FooterSceneType.cs
// @brief   csStoryDetect2FooterSceneType
// ------------------------------------------------------
using UnityEngine;

/// <exclude />
public class csStoryDetect2FooterSceneType : MonoBehaviour
{
    /// <summary>
    /// Sprite names for the highlighted button and for every other button.
    /// </summary>
    private const string kON = "bg_btn_blue_small";
    private const string kOFF = "bg_btn_pink_small";

    private csStory _story;

    [SerializeField]
    private UISprite[] sprites;

    /// <summary>
    /// Starts at -1 so the first Update always applies the view.
    /// </summary>
    private int _currentIndex = -1;

    private void Awake()
    {
        _story = FindObjectOfType<csStory>();
    }

    private void Update()
    {
        // Polls every frame but redraws only when the part index changes.
        if (_story != null && sprites != null)
        {
            var datas = _story.GetStoryDatas<csStoryDatasDetect>();
            // A part type with value 1 maps to sprite 0.
            int index = (int)datas.DetectScenePartType - 1;

            if (_currentIndex != index)
            {
                _currentIndex = index;

                if (datas.DetectScenePartType == DetectScenarioType.AnotherStory)
                {
                    // Once inactive, Update no longer runs here, so the footer stays hidden until
                    // something else activates it.
                    this.gameObject.SetActive(false);
                }
                else
                {
                    this.gameObject.SetActive(true);

                    // Exactly one sprite gets kON when the index is in range; an out-of-range
                    // index leaves all of them off.
                    for (int i = 0; i < sprites.Length; ++i)
                    {
                        var sprite = sprites[i];
                        if (i == _currentIndex)
                        {
                            sprite.spriteName = kON;
                        }
                        else
                        {
                            sprite.spriteName = kOFF;
                        }
                    }
                }
            }
        }
    }
}
