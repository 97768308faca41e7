/*
 * Spawns a popup that shows the thumbnail of one acquired neta, looked up by its id. showPopup
 * instantiates the prefab and stores the id and close callback through setData. Start then
 * resolves the id to its neta data and loads the thumbnail texture.
 */
using UnityEngine;

public class csStoryThiefNetaGetPopup : csStoryThiefGetPopupBase {

	[SerializeField]
	private UITexture _texNetaThumbnail = null;

	private string _netaId = null;

	public static csStoryThiefNetaGetPopup showPopup(string netaId, csStoryThiefGetPopupBase.ClosePopup ev) {
		GameObject obj = csStoryThiefNetaGetPopup.getPopup();
		csStoryThiefNetaGetPopup objPopup = null;
		if ( obj != null ) {
			objPopup = obj.GetComponent<csStoryThiefNetaGetPopup>();
			if ( objPopup != null ) {
				objPopup.setData(netaId, ev);
			}
		}
		return objPopup;
	}

	

	private static GameObject getPopup() {
		GameObject MainRoot = GameObject.FindWithTag("MainRoot");
		string strPath = C.STR_PATH_PREFABS_PROJECT + "/Story/GetNetaImgPopup";
		return csPopupComponentBase.createInstance(MainRoot, strPath, 0.0f, false);
	}


	protected override void Awake() {
		this._isMustOnlyOne = false;
		base.Awake();
	}
	protected override void Start () {
		base.Start();
		
		// With no id stored, for example when setData never ran, the texture keeps whatever the
		// prefab assigned.
		if ( this._netaId != null ) {
			ThiefNetaData netaData = C.GM().StrMgr.Neta.getNetaData(this._netaId);

			// The thumbnail file name from the neta data is read from the "THUMB/" folder.
			string fileName = "THUMB/" + netaData.Thumbnail;
			this._texNetaThumbnail.mainTexture =  ResourcesLoadFromLocal.loadTexFromDocZmgFile(fileName);
		}
	}

	private void setData(string netaId, csStoryThiefGetPopupBase.ClosePopup ev) {
		this._netaId = netaId;
		this._evClosePopup = ev; 
	}
}
