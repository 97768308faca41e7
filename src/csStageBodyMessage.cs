/*
 * Shows a stage message panel with a character image and a typed message. Show loads the
 * StageBodyMessage prefab under the given parent, or under C.MAINROOT() when parent is null, and
 * stores depth, delay, info and view type on the new component. Start runs after those fields are
 * set in the same frame and fills the text and texture for the chosen type. It then starts
 * PlayShowAnimation, which plays each child csStoryTranslate with a staggered delay. HideAnimation
 * fades every child widget to zero alpha.
 */
using UnityEngine;
using System.Collections;

public class csStageBodyMessage : MonoBehaviour
{
	public enum ViewType
	{
		None,
		FileFirstView,
		End,
		AnotherEnd
	}

	[SerializeField]
	UITexture _texChar;

	[SerializeField]
	UITexture _texMessageBG;

	[SerializeField]
	UILabel _label;

	[SerializeField]
	TypeEffect _typeEffect;

	float _delay;
	private int _rootDepth = 10;

	csStageMessageInfo _info;
	ViewType _type;

	public static csStageBodyMessage Show(csStageMessageInfo info, ViewType type, GameObject parent, int depth = 10, float delay = 0f)
	{
		GameObject parentObj = parent;
		
		if (parentObj == null)
			parentObj = C.MAINROOT();
		
		csStageBodyMessage page = csAssistFunc.LoadTargetProjectPrefab<csStageBodyMessage>(parentObj, 
		                                                                                   "StoryMapDetail", 
		                                                                                   "StageBodyMessage"
		                                                                                   );
		if (page != null)
		{
			page._rootDepth = depth;
			page._delay = delay;
			page._info = info;
			page._type = type;
		}
		
		return page;
	}

	// Use this for initialization
	void Start () 
	{
		// Without info from Show there is nothing to display, so the object destroys itself
		// instead of running the rest of Start.
		if (_info == null)
		{
			DestroyObject(gameObject);
			return;
		}

		// Depths stack upward from _rootDepth: with the default 10 the character is 10, the
		// message background 11 and the label 12, so the label draws over both.
		_texChar.depth = _rootDepth;
		_texMessageBG.depth = _rootDepth + 1;
		_label.depth  = _rootDepth + 2;

		Texture2D tex = null;

		// ViewType.None matches no case, so no text is set and tex stays null, which reaches the
		// log branch below.
		switch (_type)
		{
		case ViewType.FileFirstView:
			_typeEffect.SetText(_info.FileFirstViewMsg, 0);
			tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _info.FileFirstViewImg);
			break;
		case ViewType.End:
			_typeEffect.SetText(_info.EndMsg, 0);
			tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _info.EndImg);
			break;
		case ViewType.AnotherEnd:
			_typeEffect.SetText(_info.EndAnotherMsg, 0);
			tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _info.EndAnotherImg);
			break;
		}

		if (tex != null)
		{
			_texChar.mainTexture = tex;
		}
		else
		{
			Debug.Log("Not Found Char img");
		}

		_texChar.MakePixelPerfect();
		StartCoroutine(PlayShowAnimation());
	}

	IEnumerator PlayShowAnimation()
	{		
		yield return new WaitForEndOfFrame();
		
		csStoryTranslate[] storyTranslates = GetComponentsInChildren<csStoryTranslate>();
		if (storyTranslates != null && storyTranslates.Length > 0)
		{
			for (int i = 0;i < storyTranslates.Length; i++)
			{
				// Each child starts 0.2 seconds after the previous one: with _delay 0.5, the
				// children at index 0, 1 and 2 get 0.5, 0.7 and 0.9.
				storyTranslates[i]._delay = _delay + i * 0.2f;
				storyTranslates[i].Play();
			}
		}
	}

	public void HideAnimation()
	{
		StartCoroutine(hide());
	}

	IEnumerator hide()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		if (widgets != null)
		{
			float alpha = 1.0f;
			while (alpha > 0.0f)
			{
				// At 20 alpha per second the fade lasts about 0.05 seconds; alpha can drop below
				// zero on the last step, so it is set to exactly 0 after the loop.
				alpha -= 20.0f * Time.deltaTime;
				foreach (UIWidget w in widgets)
				{
					w.alpha = alpha;
				}
				yield return null;
			}

			alpha = 0;
			foreach (UIWidget w in widgets)
			{
				w.alpha = alpha;
			}
	
			yield return null;
		}
	}
}
