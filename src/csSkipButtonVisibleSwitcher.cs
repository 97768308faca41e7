/*
 * Shows the skip button only while the story reports that skipping is on, and keeps it hidden for
 * the MONEY project, where Update never touches it.
 */
using UnityEngine;

public class csSkipButtonVisibleSwitcher : MonoBehaviour
{
	[SerializeField] private csStory _story;
	[SerializeField] private GameObject _objBtn;

	void Awake()
	{
		if( C.kPROJECT == C.PROJECT.MONEY )
		{
			_objBtn.SetActive( false );
		}
	}
	
	void Update()
	{
		if( C.kPROJECT != C.PROJECT.MONEY )
		{
			_objBtn.SetActive( _story.IsSkip );
		}
	}
}
