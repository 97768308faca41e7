/*
 * Spawns a popup under the MainRoot-tagged object that reports three acquired counts: character
 * info, testimony and memory. Each count is formatted from the same localized template. showPopup
 * instantiates the prefab, then setData stores the counts and the close callback. Unity runs Start
 * after that, and Start is where the labels are written.
 */
using UnityEngine;

public class csStoryThiefCharaInfoGetPopup : csStoryThiefGetPopupBase {
	[SerializeField]
	private UILabel _labelCharaInfo = null;
	[SerializeField]
	private UILabel _labelTestimony = null;
	[SerializeField]
	private UILabel _labelMemory = null;

	private int _infoCharaCnt = 0;
	private int _infoTestimonyCnt = 0;
	private int _infoMemoryCnt = 0;

	/// <summary>
	/// Returns null when the prefab instance or its component cannot be found. In that case the
	/// caller's callback is never stored.
	/// </summary>
	public static csStoryThiefCharaInfoGetPopup showPopup(int infoCharaCnt, int infoTestimonyCnt, int infoMemoryCnt, csStoryThiefGetPopupBase.ClosePopup ev) {
		GameObject obj = csStoryThiefCharaInfoGetPopup.getPopup();
		csStoryThiefCharaInfoGetPopup objPopup = null;
		if ( obj != null ) {
			objPopup = obj.GetComponent<csStoryThiefCharaInfoGetPopup>();
			if ( objPopup != null ) {
				objPopup.setData(infoCharaCnt, infoTestimonyCnt, infoMemoryCnt, ev);
			}
		}
		return objPopup;
	}

	

	private static GameObject getPopup() {
		GameObject MainRoot = GameObject.FindWithTag("MainRoot");
		string strPath = C.STR_PATH_PREFABS_PROJECT +  "/Story/GetCharaInfoPopup";
		return csPopupComponentBase.createInstance(MainRoot, strPath, 0.0f, false);
	}

	protected override void Awake() {
		this._isMustOnlyOne = false;
		base.Awake();
	}
	protected override void Start () {
		base.Start();
		string label = csGameManager.GetString("ST000031");
		// Every "@d" token in the template is replaced by the matching count; with a
		// character-info count of 3, each @d becomes 3.
		this._labelCharaInfo.text = label.Replace("@d", this._infoCharaCnt.ToString());
		this._labelTestimony.text = label.Replace("@d", this._infoTestimonyCnt.ToString());
		this._labelMemory.text = label.Replace("@d", this._infoMemoryCnt.ToString());
	}

	private void setData(int infoCharaCnt, int infoTestimonyCnt, int infoMemoryCnt, csStoryThiefGetPopupBase.ClosePopup ev) {
		this._infoCharaCnt = infoCharaCnt;
		this._infoTestimonyCnt = infoTestimonyCnt;
		this._infoMemoryCnt = infoMemoryCnt;
		this._evClosePopup = ev; 
	}
}
