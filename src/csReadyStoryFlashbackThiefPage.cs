/*
 * Shows the title and subtitle of a thief flashback story from the data passed to init.
 */
using UnityEngine;

/// <summary>
/// ギャラリー上で怪盗の回想ストーリーを押した際のページ.
/// </summary>
public class csReadyStoryFlashbackThiefPage : csFullSCComponentBase
{
	[SerializeField]
	private UILabel _labelStageTitle = null;
	[SerializeField]
	private UILabel _labelStageSubTitle = null;

	/// <summary>
	/// 遷移データ.
	/// </summary>
	private csReadyStorySwapData.Thief _data;

	/// <summary>
	/// 開始.
	/// </summary>
	protected override void Start()
    {
        base.Start();
        _labelStageTitle.text       = _data.StageTitle;
        _labelStageSubTitle.text    = _data.StageSubTitle;
    }

    /// <summary>
    /// Must be called before Unity runs Start, which reads this data into the labels.
    /// </summary>
    public void init(csReadyStorySwapData.Thief data)
    {
        _data = data;
	}
}
