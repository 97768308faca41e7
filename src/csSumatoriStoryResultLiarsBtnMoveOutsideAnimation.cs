/*
 * Animates a confirmed pick over a 0.6 s easeOutCubic iTween value tween. The selected character
 * is raised in depth and slides to x 0, while the others slide down and fade out. The callback
 * fires 0.5 s after the tween completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csSumatoriStoryResultLiarsBtnMoveOutsideAnimation : MonoBehaviour {
	
	public System.Action 	evFinishedFadeInAnimation;
	private GameObject[] 	_objCharacters;
	protected csColorUpdater[] _updateColors;
	
	protected csColorUpdater[] _colorBtns;
	
	private int 		_selectedIndex;
	
	private float _originY;
	private float _originX;
	
	public void StartMoveOutsideAnimation(GameObject[] objCharacters, csColorUpdater[] colorBtns, int selectedIndex, System.Action ev) {
		_objCharacters = objCharacters;
		_colorBtns = colorBtns;
		evFinishedFadeInAnimation = ev;
		_selectedIndex = selectedIndex;
		
		// Every character object needs a csColorUpdater, because evUpdate sets each line alpha
		// through these.
		_updateColors = new csColorUpdater[ _objCharacters.Length ];
		for(int i=0; i<_objCharacters.Length; i++)
		{
			_updateColors[i] = _objCharacters[i].GetComponent<csColorUpdater>();
		}
		
		// 最前面にもってくる
		UITexture[] texs = _objCharacters[ _selectedIndex ].transform.GetComponentsInChildren<UITexture>();
		UISprite[] spri = _objCharacters[ _selectedIndex ].transform.GetComponentsInChildren<UISprite>();
		
		if(texs != null)
		{
			foreach(UITexture tex in texs){
				// Raising depths by 5 draws the selected character over the others while they move
				// past it.
				tex.depth += 5;
			}
		}
		
		if(spri != null)
		{
			foreach(UISprite spr in spri){
				spr.depth += 5;
			}
		}
		
		_originX = _objCharacters[_selectedIndex].transform.localPosition.x;
		_originY = _objCharacters[ _selectedIndex ].transform.localPosition.y;
		
		Hashtable hash = new Hashtable();
		hash.Add("from", 0);
		hash.Add("to", 1.0f);
		hash.Add("time", 0.6f);
		// iTween calls evUpdate and evFinish by name on this object, so renaming those methods
		// breaks the animation.
		hash.Add("onupdate", "evUpdate");
		hash.Add("looptype", iTween.LoopType.none);
		hash.Add("easetype", iTween.EaseType.easeOutCubic);
		hash.Add("oncomplete", "evFinish");
		hash.Add("oncompletetarget", this.gameObject);
		
		iTween.ValueTo(this.gameObject, hash);
	}
	
	void evUpdate(float val) {
		float ratioY = val ;
		float ratioX = val ;
		
		for(int i=0;i<_objCharacters.Length;i++)
		{
			GameObject obj = _objCharacters[i];
			
			if(_selectedIndex != i)
			{
				// Every unselected object moves from the selected object's original y down to
				// -909.99994.
				csAssistFunc.LocalTransformSetY(obj.transform, Mathf.Lerp(_originY, -909.99994f, ratioY) );
				
				// Button alpha reaches 0 at half the tween and line alpha at two-thirds. For
				// example, a value of 0.4 gives a button alpha of 0.2 and a line alpha of 0.4.
				float alphaBtn 	= 1 - ratioY * 2;
				float alphaLine = 1 - ratioY * 1.5f;
				
				alphaBtn 	= ( alphaBtn > 0 ) ? alphaBtn : 0;
				alphaLine 	= ( alphaLine > 0 ) ? alphaLine : 0;

				_updateColors[i].a = alphaLine;
				_colorBtns[i].a = alphaBtn;
			}
			else
			{
				// The selected character slides from its original x to the center.
				csAssistFunc.LocalTransformSetX(obj.transform, Mathf.Lerp(_originX, 0.0f, ratioX) );
			}
		}
	}
	
	void evFinish()
	{
		StartCoroutine (delay ());
	}

	private IEnumerator delay()
	{
		yield return new WaitForSeconds (0.5f);

		if(evFinishedFadeInAnimation != null)
		{
			evFinishedFadeInAnimation();
		}
	}
}
