/*
 * Shows one chapter entry in a scrolling list: Initialize keeps the given stage data, exposed
 * read-only through MainStoryData, and writes its season number onto the label.
 */
using UnityEngine;

//--------------------------------------------------------------------------------
/// <summary>
/// スクロールの際の表示用アイテム
/// </summary>
//--------------------------------------------------------------------------------
public class csAnotherStoryChapterItem : MonoBehaviour
{
	#region Fields
	[Header("Sprites")]
	public UISprite	ScrollIndicatorAsNewChapter;
	public UISprite	ScrollIndicatorAsOldChapter;

	[SerializeField]
	private UILabel label;

	private ThiefStageData mainStoryData;
	#endregion


	#region Properties
	//=========================================================================
	public	ThiefStageData	MainStoryData
	{
		get { return mainStoryData; }
	}
	#endregion


	#region Methods
	//=========================================================================
	public void	Initialize(ThiefStageData mainStoryData)
	{
		this.mainStoryData = mainStoryData;

		// The label gets SeasonIdNoStr after a round trip through csAssistFunc.ToInt and
		// int.ToString, so it shows the integer form rather than the raw string text.
		label.text = csAssistFunc.ToInt(mainStoryData.SeasonIdNoStr).ToString();
	}
	#endregion
}
