/*
 * Displays one memo row in the memo list: its stage ID as the title, its info text, and a
 * thumbnail. The row is created from the project prefab under the main root, and UpdateView
 * refills it each time the pooled row is reused.
 */
using UnityEngine;

public class csInformationMemoMemoItem : csThiefListItemBase
{
	#region field
	
	[SerializeField]
	UILabel 		_labelTitle		= null;

	[SerializeField]
	UILabel			_labelInfo		= null;

	[SerializeField]
	UITexture		_textureThumbnail	= null;



	#endregion

	public static csInformationMemoMemoItem createInstanceFromPrefab()
	{
		csInformationMemoMemoItem obj = csAssistFunc.LoadTargetProjectPrefab<csInformationMemoMemoItem>(
					C.MAINROOT()
					, "Information"
					, "InformationMemoMemoItem");
		return obj;
	}

	void Init( csMemoInfo memoInfo )
	{
		UpdateView(memoInfo);
	}

	public void UpdateView( csMemoInfo memoInfo)
	{
		_labelTitle.text = memoInfo.SceStageId;
		_labelInfo.text  = memoInfo.InfoText;
		// The thumbnail is loaded from the local "THUMB/" folder by the memo's Thumbnail name and
		// resized to its pixel size.
		_textureThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/"+memoInfo.Thumbnail );
		_textureThumbnail.MakePixelPerfect ();
	}
}
