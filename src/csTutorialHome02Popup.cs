/*
 * A tutorial popup that waits for one tap. Show loads the prefab named by content under the main
 * root, starts it at 1% scale with a scale-in animation, and puts its panel one above the
 * foreground. A tap disables the button and hides the hint sprites. _objGet appears 0.5 s later,
 * and after one more second OnClose then OnBack run.
 */
using UnityEngine;
using System.Collections;

public class csTutorialHome02Popup : csTutorialPopup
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
		// Pre-increment: a foreground depth of 10 gives the panel depth 11.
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
			// Runs OnClose before OnBack, so the caller's finish handler runs before the popup's
			// back handling.
			OnClose();
		}
		
		OnBack();
	}


	public void OnButtonClose()
	{
		// The disabled button acts as the guard, so repeated taps start only one DelayClose.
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
