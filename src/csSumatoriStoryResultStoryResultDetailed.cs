/*
 * Popup showing a story's subtitle, thumbnail text and title in three labels. Show loads the
 * prefab and stores the data, which Start needs to fill the labels. The cancel button runs the
 * optional OnComplete callback and then closes the popup.
 */
using UnityEngine;
using System;

public class csSumatoriStoryResultStoryResultDetailed : csPopupComponentBase
{

    [SerializeField]
    private UILabel detailedLabel;
    [SerializeField]
    private UILabel thumbnailLabel;
    [SerializeField]
    private UILabel genreLabel;

    /// <summary>
    /// Optional; when null, cancelling only calls OnBack.
    /// </summary>
    public Action OnComplete;

    private SumatoriFileData data;

    void Start()
    {
        // Subtitle goes to detailedLabel, Thumbnail text to thumbnailLabel and the title to
        // genreLabel.
        detailedLabel.text = this.data.StageSubTitle;
        thumbnailLabel.text = this.data.Thumbnail;
        genreLabel.text = this.data.StageTitle;
    }

    /// <summary>
    /// キャンセルボタンを押したときの処理
    /// </summary>
    public void OnPressedCancelButton()
    {
        if(this.OnComplete != null)
        {
            this.OnComplete();
        }

        this.OnBack();
    }

    public static csSumatoriStoryResultStoryResultDetailed Show(SumatoriFileData data)
    {
        csSumatoriStoryResultStoryResultDetailed detailedPopup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultStoryResultDetailed>(C.MAINROOT(), "StoryResult", "StoryResultSumatoriStoryResultDetail");
        // Set here before Start, which reads it to fill the labels.
        detailedPopup.data = data;

        return detailedPopup;
    }
}
