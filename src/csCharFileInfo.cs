using UnityEngine;

/// <summary>
/// One character file of the detective profile: icon, file image and text, unlocked by a stage
/// cleared with a good result.
/// </summary>
public class csCharFileInfo
{
	public string CharKey;
	public int CharNo;
	public string UnlockStageId;
	public string InfoIcon;
	public string InfoFile;
	public string InfoText;
	public int Sort;
	public bool LockState;
	public string CharFileName;

	public csCharFileInfo(string charKey, int charNo, string unlockStageId, string infoIcon, string infoFile, string infoText, int sort, bool lockState, string charFileName)
	{
		CharKey = charKey;
		CharNo = charNo;
		UnlockStageId = unlockStageId;
		InfoIcon = infoIcon;
		InfoFile = infoFile;
		InfoText = infoText;
		Sort = sort;
		LockState = lockState;
		CharFileName = charFileName;
	}
}
