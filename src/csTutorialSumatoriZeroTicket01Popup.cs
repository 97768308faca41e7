/*
 * A tutorial popup whose close button plays a short ending: it disables itself, hides the hint
 * sprites, shows _objGet after 0.5 s, then closes 1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csTutorialSumatoriZeroTicket01Popup : csTutorialPopup
{
	[SerializeField] UIButton	_button;
	[SerializeField] UISprite	_spriteYubi;
	[SerializeField] UISprite	_spriteTap;
	[SerializeField] GameObject	_objGet;
	
	/// <summary>
	/// Hides the base Show with the same steps and returns the base popup type.
	/// </summary>
	new public static csTutorialPopup Show(string content)
	{
		csTutorialPopup prefab = csAssistFunc.LoadTargetProjectPrefab<csTutorialPopup>(C.MAINROOT(), "Tutorial", content);
		prefab.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		csAssistFunc.ScaleAnimationShow(prefab.gameObject);
		// UIパネルのdepth変更
		int depth = csAssistFunc.getForegroundDepth();
		prefab.GetComponent<UIPanel>().depth = ++depth;
		return prefab;
	}
	
	/// <summary>
	/// Waits about 1.5 s in total before OnClose and OnBack run.
	/// </summary>
	private IEnumerator DelayClose()
	{
		yield return new WaitForSeconds(0.5f);
		_objGet.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		
		if( OnClose != null ) OnClose();
		OnBack();
	}
	
	public void OnButtonClose()
	{
		// Disabling the button makes any later tap return here, so the closing coroutine runs only
		// once.
		if( _button.isEnabled == false ) return;
		
		_button.isEnabled = false;
		_spriteYubi.gameObject.SetActive(false);
		_spriteTap.gameObject.SetActive(false);
		
		StartCoroutine( DelayClose() );
	}
}
