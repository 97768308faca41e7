/*
 * Greys out and disables a story option button while a side story plays. Awake finds the csStory
 * and applies the state once; History buttons re-apply it every 0.5 s from OnEnable, while Back
 * does nothing.
 */
using System.Collections;
using UnityEngine;

public class csStoryOptionBtnEnableSwitch : MonoBehaviour
{
	[SerializeField] private UISprite[] _sprites;
	[SerializeField] private BtnType	_type;

	private csStory _story;

	public enum BtnType
	{
		None,
		Back,
		History,
	}


	// Use this for initialization
	void Awake ()
	{
		_story = FindObjectOfType<csStory>();
		setBtns();
	}


	void OnEnable()
	{
		switch( _type )
		{
			case BtnType.Back:
				break;
			case BtnType.History:
				// Deactivating the GameObject stops this loop; each OnEnable starts a new one.
				StartCoroutine( update() );
				break;
		}
	}


	IEnumerator update()
	{
		while( true )
		{
			if( null != _sprites )
			{			
				switch( _type )
				{
					case BtnType.Back:
						setBack();
						break;
					case BtnType.History:
						setHistory();
						break;
				}
			}
			
			yield return new WaitForSeconds( 0.5f );
		}
	}


	void setBtns()
	{
		if( null != _sprites )
		{			
			switch( _type )
			{
				case BtnType.Back:
					setBack();
					break;
				case BtnType.History:
					setHistory();
					break;
			}
		}
	}


	void setBack()
	{
	}


	void setHistory()
	{
		if( null == _story )
		{
			return;
		}

		bool isSideStory = ( _story.StorySceneType == StoryType.SIDESTORY );


		foreach( UISprite sprite in _sprites )
		{
			if( sprite == null ) continue;

			
			// Normal stories get white sprites and an enabled collider, side stories 50% grey and
			// the collider off; the collider is taken from this GameObject, not the sprite.
			sprite.color = ( false == isSideStory ) ? UnityEngine.Color.white : new UnityEngine.Color( 0.5f, 0.5f, 0.5f, 1.0f );
			BoxCollider col = base.gameObject.GetComponent<BoxCollider>();
			col.enabled = ( false == isSideStory );
		}
	}
}
