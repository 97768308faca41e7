/*
 * A selectable suspect row. Init stores the SuspectData, Start shows the character's name from
 * CharProfile, and OnMoveStory passes the data to evTouchItem subscribers.
 */
using UnityEngine;

public class csStorySuspectSelectItem : MonoBehaviour {
	[SerializeField]
	private UILabel		_labelTitle;

	private SuspectData	_data;

	public event TouchItem evTouchItem;

	// Use this for initialization
	void Start () {
		// Init must run before Start, or the label keeps its prefab text.
		if( _data != null ) {
			csStringManager str_mgr = C.GM().StrMgr;

			// キャラの名前
			_labelTitle.text = str_mgr.CharProfile.getName( _data.CharNo.ToString() );
		}
	}

	/**
	* サムネの初期化
	* 
	* @param	info	シオリ情報
	*/
	public void Init( SuspectData info ) {
		_data = info;
	}

	public void OnMoveStory() {
		if( evTouchItem != null ) {
			evTouchItem( _data );
		}
	}

	public delegate void TouchItem( SuspectData data );
}
