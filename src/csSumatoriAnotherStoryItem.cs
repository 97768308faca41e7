using System;
using UnityEngine;

/// <summary>
/// One row of the Sumatori another-story list: file number, title and new mark. A tap reports the
/// row through evTouchedItem; the list then selects it.
/// </summary>
public class csSumatoriAnotherStoryItem : MonoBehaviour
{
	public event Action<csSumatoriAnotherStoryItem> evTouchedItem;

	[SerializeField] private UILabel _labelFileNo;
	[SerializeField] private UILabel _labelTitle;
	[SerializeField] private GameObject _objNew;
	[SerializeField] private UISprite _spriteSelected;

	public UISprite lineSprite;

	private SumatoriFileData _data;

	public SumatoriFileData Data { get { return _data; } }

	public void setData(SumatoriFileData data)
	{
		_data = data;
		name = "AnotherStoryItem " + data.SceStageId;
		_labelFileNo.text = data.fileNo;
		_labelTitle.text = data.StageTitle;
		_objNew.SetActive(data.StrIsNew == "Y");
		SetSelect(false);
	}

	public void SetSelect(bool isSelect)
	{
		_spriteSelected.gameObject.SetActive(isSelect);
		_labelTitle.color = isSelect ? Color.black : Color.white;
	}

	public void OnClick()
	{
		if (evTouchedItem != null)
		{
			evTouchedItem(this);
		}
	}
}
