/*
 * Highlights the footer button for the current scene part of the story. Each frame it reads the
 * detection data from the csStory found in Awake and maps the scene part type to a sprite index.
 * Only when that index changes does it paint the matching sprite with the ON name and all others
 * with OFF. The AnotherStory type hides the whole footer instead.
 */
using UnityEngine;

public class csSumatoriFooterSceneType : MonoBehaviour
{
    private const string kON = "bg_btn_blue_small";
    private const string kOFF = "bg_btn_pink_small";

    [SerializeField]
    private UISprite[] sprites;

    private csStory _story;
    /// <summary>
    /// Starts at -1 so the first Update always repaints.
    /// </summary>
    private int _currentIndex = -1;

    private void Awake()
    {
        _story = FindObjectOfType<csStory>();
    }

    private void Update()
    {
        if (_story != null && sprites != null)
        {
            var data = _story.GetStoryDatas<csStoryDatasDetect>();
            // The enum value minus one gives the sprite slot: a value of 3 lights sprites[2].
            var index = (int)data.DetectScenePartType - 1;
            if (_currentIndex != index)
            {
                _currentIndex = index;

                if (data.DetectScenePartType == DetectScenarioType.AnotherStory)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                    for (var i = 0; i < sprites.Length; ++i)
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
