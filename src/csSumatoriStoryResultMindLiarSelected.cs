using UnityEngine;

/// <summary>
/// The slot showing the chosen mind or body on the mind-liar result: the chosen suspect's card, or
/// empty when nothing is chosen.
/// </summary>
public class csSumatoriStoryResultMindLiarSelected : MonoBehaviour
{
	[SerializeField] private UITexture _texCard;
	[SerializeField] private GameObject _objEmpty;

	public void SetLiar(csSumatoriLiarInfo.Liar liar)
	{
		bool isSet = (liar != null && !string.IsNullOrEmpty(liar.cardChar));
		if (isSet)
		{
			_texCard.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liar.cardChar);
		}
		else
		{
			_texCard.mainTexture = null;
		}
		_texCard.enabled = isSet;
		_objEmpty.SetActive(!isSet);
	}
}
