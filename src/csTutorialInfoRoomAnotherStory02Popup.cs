/*
 * Same tap-to-close tutorial popup as the home one. Show loads the prefab named by content, scales
 * it in from 1%, and sets its panel one above the foreground depth. OnButtonClose disables the
 * button and hides the finger and tap sprites, then DelayClose reveals _objGet after 0.5 s. One
 * second later it calls OnClose, if set, and then OnBack.
 */
using UnityEngine;
using System.Collections;

public class csTutorialInfoRoomAnotherStory02Popup : csTutorialPopup
{
	[SerializeField]
	private UIButton _button;
	
	[SerializeField]
	private UISprite _spriteYubi;
	[SerializeField]
	private UISprite _spriteTap;
	
	[SerializeField]
	private GameObject _objGet;
	
	public static new csTutorialPopup Show(string content)
	{
		csTutorialPopup res = csAssistFunc.LoadTargetProjectPrefab<csTutorialPopup>(C.MAINROOT(), "Tutorial", content);
		
		res.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		csAssistFunc.ScaleAnimationShow(res.gameObject);
		
		int depth = csAssistFunc.getForegroundDepth();
		// A foreground depth of 10 gives this panel 11, drawn above it.
		res.GetComponent<UIPanel>().depth = ++ depth;
		
		return res;
	}
	
	private IEnumerator DelayClose()
	{
		yield return new WaitForSeconds(0.5f);
		_objGet.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.0f);

		// 閉じる
		if(OnClose != null)
		{
			OnClose();
		}
		
		OnBack();
	}
	
	
	public void OnButtonClose()
	{
		// Once the button is disabled, later taps return here, so the close sequence runs only
		// once.
		if(!_button.isEnabled)
		{
			return;
		}

		_button.isEnabled = false;

		_spriteYubi.gameObject.SetActive( false );
		_spriteTap.gameObject.SetActive( false );
		
		StartCoroutine(DelayClose());
	}
	
}
