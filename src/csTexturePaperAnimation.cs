/*
 * Plays a flipbook: Awake loads numbered textures from Resources, and Play swaps them onto a
 * UITexture's material one by one, then holds the last frame and raises evFinishAnimation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csTexturePaperAnimation : MonoBehaviour
{
	public System.Action	evFinishAnimation;
	
	[SerializeField] UITexture	_tex;
	[SerializeField] UIPanel	_panel;
	[SerializeField] string		_strTextureName;
	[SerializeField] string		_strStartNum;
	[SerializeField] string		_strEndNum;
	[SerializeField]
	[Tooltip("１枚あたりの時間")]
	float		_durationPerPage = 0.1f;
	[SerializeField] float		_durationLastPage = 1;

	List<Texture>	_textureList = new List<Texture>();

	void Awake()
	{
		_tex.material.mainTexture = null;
		// Numbers are zero-padded to the length of _strStartNum: "001" to "012" gives format "000"
		// and loads name001 through name012, skipping files that do not load.
		int startIndex = csAssistFunc.ToInt(_strStartNum);
		int endIndex = csAssistFunc.ToInt(_strEndNum);
		int cnt = _strStartNum.Length;

		string format = string.Empty;
		for(int i = 0; i < cnt; i++)
		{
			format += "0";
		}

		for(int i = startIndex; i <= endIndex; i++)
		{
			Texture tex = Resources.Load<Texture>("Project/" + C.kPROJECTFOLDER + "/Image/StoryResult/" + _strTextureName + i.ToString(format));
			if(tex != null)
			{
				_textureList.Add(tex);
			}
		}
	}

	public void Play()
	{
		StartCoroutine(playAni());
	}

	/// <summary>
	/// The last frame stays visible for _durationPerPage plus _durationLastPage before the event
	/// fires.
	/// </summary>
	IEnumerator playAni()
	{
		foreach(Texture tex in _textureList)
		{
			_tex.material.mainTexture = tex;
			if(_panel != null)
			{
				_panel.RebuildAllDrawCalls();
			}
			yield return new WaitForSeconds(_durationPerPage);
		}

		yield return new WaitForSeconds(_durationLastPage);

		if(evFinishAnimation != null) evFinishAnimation();
	}
}
