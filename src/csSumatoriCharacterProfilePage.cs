using UnityEngine;

/// <summary>
/// Profile page of a Sumatori file's character: its title, outline and picture. Without a file it
/// introduces the edition's characters (t_char_profile): name, code name and profile, one a line.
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

		_labelTitle.text = string.Empty;
		_labelContents.text = string.Empty;
		foreach (csCharProfileInfo profile in gm.StrMgr.CharProfile.ProfileList)
		{
			_labelContents.text += profile.NameFirst + " " + profile.NameLast + " (" + profile.Codename + "): " + profile.Profile + "\n";
		}
		_texCharacter.enabled = false;
	}

	public void OnClose()
	{
		OnBack();
	}
}
