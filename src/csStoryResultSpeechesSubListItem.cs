/*
 * A single speech row that shows the speech text and reports taps through events; it never changes
 * its own selection. OnSelectSpeech and OnHint raise evSelectSpeechItem and evHintSpeechItem. The
 * owning list decides the state through SetSelect, which also shows or hides the selected marker.
 * OnDestroy drops all subscribers.
 */
using UnityEngine;

public class csStoryResultSpeechesSubListItem : MonoBehaviour {
	
	#region -- enum & event -----------------------------------
	
	public delegate void SpeechItemDelegate( csStoryResultSpeechesSubListItem item );
	
	#endregion
	
	#region -- member variable define -------------------------
	
	[SerializeField] private UILabel			_labelSpeech			= null;
	[SerializeField] private GameObject			_objSelected			= null;
	
	private bool _isSelect = false;
	private csStoryResultSpeechInfo _speechInfo = null;

	public event SpeechItemDelegate evSelectSpeechItem = null;
	public event SpeechItemDelegate evHintSpeechItem = null;
	#endregion

	public bool IsSelect {
		get {
			return _isSelect;
		}
	}

	public csStoryResultSpeechInfo SpeechInfo {
		get {
			return _speechInfo;
		}
	}
	
	private void OnDestroy() {
		this.evSelectSpeechItem = null;
		this.evHintSpeechItem = null;
	}

	public void init(csStoryResultSpeechInfo info) {
		_speechInfo = info;
		
		_labelSpeech.text = _speechInfo.Speech;
	}
	
	public void OnSelectSpeech()
	{
		if (evSelectSpeechItem != null) {
			evSelectSpeechItem(this);
		}
	}
	
	public void SetSelect(bool isSelect)
	{
		_isSelect = isSelect;
		_objSelected.SetActive(_isSelect);
	}
	
	public void OnHint()
	{
		if (this.evHintSpeechItem != null) {
			this.evHintSpeechItem(this);
		}
	}

}
