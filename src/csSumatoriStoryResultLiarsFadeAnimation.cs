/*
 * Fades the overlays of the unselected buttons from 0 to 1 over 0.3 s, and back to 0 over 0.15 s
 * on cancel. Both use iTween value tweens that call evUpdateFadeBtnAlpha by name.
 */
using UnityEngine;
using System.Collections;

public class csSumatoriStoryResultLiarsFadeAnimation : MonoBehaviour {
	
	public System.Action evFinishedFadeInAnimation;
	
	private csColorUpdater[] _colorBtnFadeout;
	
	private int _selectedIndex;
	
	public void setColorUpdaters(csColorUpdater[] colorBtnFadeout)
	{
		this._colorBtnFadeout = colorBtnFadeout;
	}
	
	public void fadeOut(int selectedIndex) {
		
		for(int i=0;i<_colorBtnFadeout.Length;i++)
		{
			// Every overlay is reset to 0 first, and the update skips the selected index, so its
			// overlay stays at 0.
			_colorBtnFadeout[i].a = 0;
		}
		_selectedIndex = selectedIndex;
		
		// Stopping any running tween first stops a fade and a cancel from both writing alpha at
		// once.
		iTween.Stop(this.gameObject);
		
		Hashtable hash = new Hashtable();
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("time", 0.3f);
		hash.Add("onupdate", "evUpdateFadeBtnAlpha");
		hash.Add("looptype", iTween.LoopType.none);
		hash.Add("oncomplete", "evFinishedUpdateFadeBtnAlpha");
		hash.Add("oncompletetarget", this.gameObject);
		
		iTween.ValueTo(this.gameObject, hash);
	}
	
	public void cancelFadeOut() {
		
		iTween.Stop(this.gameObject);
		
		Hashtable hash = new Hashtable();
		hash.Add("from", 1);
		hash.Add("to", 0);
		hash.Add("time", 0.15f);
		// Cancel has no oncomplete, so evFinishedFadeInAnimation fires only after fadeOut
		// finishes.
		hash.Add("onupdate", "evUpdateFadeBtnAlpha");
		hash.Add("looptype", iTween.LoopType.none);
		
		iTween.ValueTo(this.gameObject, hash);
	}
	
	void evUpdateFadeBtnAlpha(float val) {
		
		for(int i=0;i<_colorBtnFadeout.Length;i++)
		{
			if(_selectedIndex != i)
			{
				_colorBtnFadeout[i].a = val;
			}
		}
	}
	
	void evFinishedUpdateFadeBtnAlpha() {
		
		if(evFinishedFadeInAnimation != null)
		{
			evFinishedFadeInAnimation();
		}
	}
}
