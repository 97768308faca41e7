using UnityEngine;

/// <summary>
/// Plays the sound Path + Filename through the game's sound manager when this object is clicked.
/// Subclasses set both (csButtonSound picks them from the project and SE type).
/// </summary>
public class csPlaySound : MonoBehaviour
{
	public string Path = string.Empty;
	public string Filename = string.Empty;

	void OnClick()
	{
		if (string.IsNullOrEmpty(Filename))
		{
			return;
		}
		csGameManager gm = C.GM();
		if (gm != null && gm.SoundMgr != null)
		{
			gm.SoundMgr.play(Path + Filename);
		}
	}
}
