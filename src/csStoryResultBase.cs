/*
 * Base for the story-result screens. Awake finds the scene object named StoryResult and caches its
 * csStoryResult component. The protected helpers forward view loading and destruction to that
 * component, so they need it to have been found. Subclasses receive their swap data through the
 * virtual Init.
 */
using UnityEngine;

/// <summary>
/// ストーリー結果画面基底
/// </summary>
public class csStoryResultBase : csFullSCComponentBase
{
    private csStoryResult _storyResult = null;
    protected csStoryResult StoryResult
    {
        get
        {
            return _storyResult;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // The lookup is by object name. If nothing matches, StoryResult stays null and the helpers
        // below cannot be used.
        GameObject storyResultObject = GameObject.Find("StoryResult");
        if (storyResultObject != null)
        {
            _storyResult = storyResultObject.GetComponent<csStoryResult>();
        }
    }

    /// <summary>
    /// An empty default, overridden by screens that need the swap data.
    /// </summary>
    public virtual void Init(csStoryResultSwapData data)
    {

    }

    protected GameObject LoadViewWithType(csStoryResult.StoryResultType resultType)
    {
        return StoryResult.LoadViewWithType(resultType);
    }
    protected GameObject LoadViewNoStack(csStoryResult.StoryResultType resultType)
    {
        return StoryResult.LoadViewNoStack(resultType);
    }


    protected void DestroyView()
    {
        StoryResult.DestroyView(this);
    }
}
