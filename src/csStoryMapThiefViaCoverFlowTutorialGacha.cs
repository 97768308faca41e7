/*
 * Tutorial step for the gacha part of the cover flow, giving its save key and text key. Start
 * records the live instance in a static field, and KillTutorial writes 1 to PlayerPrefs under the
 * same key that KeySave returns.
 */
using UnityEngine;


public class csStoryMapThiefViaCoverFlowTutorialGacha : csStoryMapThiefViaCoverFlowTutorialBase
{
	public override string   KeySave { get { return "ThiefViaCoverFlowTutorialGacha"; } }
	public override string KeyString {get { return "TU000010"; } }

	static csStoryMapThiefViaCoverFlowTutorialGacha _instance;
	public static csStoryMapThiefViaCoverFlowTutorialGacha instance { get { return _instance; } }

	void Start()
	{
		_instance = this;
	}

	public static void KillTutorial()
	{
		PlayerPrefs.SetInt ("ThiefViaCoverFlowTutorialGacha", 1);
	}
}
