using UnityEngine;

/// <summary>
/// Profile page of a Sumatori file's character: its title, outline and picture. Without a file it
/// shows the player's own record (the name and how many files were played).
/// </summary>
public class csSumatoriCharacterProfilePage : csFullSCComponentBase
{
	[SerializeField] private UILabel _labelTitle;
	[SerializeField] private UILabel _labelContents;
	[SerializeField] private UITexture _texCharacter;

	public static csSumatoriCharacterProfilePage show(SumatoriFileData data)
	{
		csSumatoriCharacterProfilePage page = csAssistFunc.LoadTargetProjectPrefab<csSumatoriCharacterProfilePage>(C.MAINROOT(), "InfoRoom", "SumatoriCharacterProfilePage");
		UIPanel panel = page.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		page.setData(data);
		return page;
	}

	private void setData(SumatoriFileData data)
	{
		csGameManager gm = C.GM();
		if (data != null)
		{
			_labelTitle.text = data.StageTitle;
			_labelContents.text = data.Contents;
			if (!string.IsNullOrEmpty(data.Thumbnail))
			{
				_texCharacter.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + csAssistFunc.ConvertUrlImageToOnlyFilename(data.Thumbnail));
			}
			return;
		}

		_labelTitle.text = gm.GameInfo.UserInfo.NickName;
		int played = 0;
		StoryInfoSumatori story = gm.GameInfo.getCurrentStoryInfo<StoryInfoSumatori>();
		if (story != null)
		{
			foreach (SumatoriFileData file in story.FileDataList)
			{
				if (file.PlayCount > 0) played++;
			}
		}
		_labelContents.text = played.ToString();
		_texCharacter.enabled = false;
	}

	public void OnClose()
	{
		OnBack();
	}
}
