/*
 * Base class for gacha tabs. Init stores the owning main page and sets the tab panel depth, and
 * subclasses can override Open, which does nothing here.
 */
using UnityEngine;

public class csGachaThiefTabBase : MonoBehaviour {

	[SerializeField] private UIPanel _panel;
	private csGachaThiefMainPage _gachaThiefMainPage;
	
	public UIPanel Panel { get { return _panel; } }
	protected csGachaThiefMainPage GachaThiefMainPage { get { return _gachaThiefMainPage; } }

	public void Init(csGachaThiefMainPage gachaThiefMainPage, int depth)
	{
		_gachaThiefMainPage = gachaThiefMainPage;
		Panel.depth = depth;
	}

	public virtual void Open() { }
}
