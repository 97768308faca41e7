/*
 * Base for get-item popups. When the show animation finishes, the optional close callback runs and
 * then the popup closes.
 */
using UnityEngine;

public class csStoryThiefGetPopupBase : csPopupComponentBase {
	public delegate void ClosePopup();
	protected csStoryThiefGetPopupBase.ClosePopup _evClosePopup;
	public void evAniFinished() {
		if ( this._evClosePopup != null ) {
			this._evClosePopup();
		}
		this.close();
	}
}
