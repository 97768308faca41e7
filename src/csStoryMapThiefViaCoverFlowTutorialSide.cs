/*
 * Tutorial step for the side stories of the cover flow, with its own save key, text key and a
 * dummy button widget. Start records the live instance in a static field, and KillTutorial writes
 * 1 to PlayerPrefs under the key KeySave returns.
 */
using UnityEngine;

public class csStoryMapThiefViaCoverFlowTutorialSide : csStoryMapThiefViaCoverFlowTutorialBase
{
	public override string KeySave { get { return "ThiefViaCoverFlowTutorialSide"; } }
	public override string KeyString {get { return "TU000000"; } }

	static csStoryMapThiefViaCoverFlowTutorialSide _instance;
	public static csStoryMapThiefViaCoverFlowTutorialSide instance { get { return _instance; } }

	public UIWidget _widgetDummyButton;
	
	void Start()
	{
		_instance = this;
	}
	
	public static void KillTutorial()
	{
		PlayerPrefs.SetInt ("ThiefViaCoverFlowTutorialSide", 1);
	}

	public override void OnNext ()
	{
		base.OnNext ();
		
		// After the base step advances, the dummy button is hidden once IsEnd is true.
		if (IsEnd)
		{
			_widgetDummyButton.gameObject.SetActive(false);
		}
	}
}
