using UnityEngine;

/// <summary>
/// Monolog mode: the rows are shown as lines of one page over a dark screen instead of the
/// message frames. mono_start opens it, mono_line starts a new line, mono_endpage a new page,
/// mono_end its last row; a tap on it (OnClick) asks for the next row, or after the last row
/// closes it.
/// </summary>
public class csStoryMonolog : csStoryAnotherModeBase
{
	[SerializeField]
	private UILabel _labelMonolog;

	private enum MonologStatus
	{
		Wait,
		Talk,
		End,
	}

	private MonologStatus _status = MonologStatus.Wait;

	public static csStoryMonolog createInstanceFromPrefab(csStoryAnimation storyAni,
	                                                      csStoryAnotherModeBase.FinishedAnotherMode ev,
	                                                      csStoryAnotherModeBase.NextRowAnotherMode evNext,
	                                                      csStoryAnotherModeBase.NeedResetMainStoryDraws evNeedReset,
	                                                      csStoryAnotherModeBase.MoveHome evMoveHome)
	{
		csStoryMonolog result = csAssistFunc.LoadTargetProjectPrefab<csStoryMonolog>(C.MAINROOT(), "Story", "Monolog");
		if (result != null)
		{
			result._storyAni = storyAni;
			result._evFinishedAnotherMode = ev;
			result._evNextRow = evNext;
			result._evResetMainStory = evNeedReset;
			result._evMoveHome = evMoveHome;
		}
		return result;
	}

	/// <summary>
	/// Adds the row's text to the page.
	/// </summary>
	public override bool setRowData(csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas)
	{
		if (string.IsNullOrEmpty(row.Content))
		{
			return false;
		}
		if (string.IsNullOrEmpty(_labelMonolog.text))
		{
			_labelMonolog.text = row.Content;
		}
		else
		{
			_labelMonolog.text += row.Content;
		}
		return true;
	}

	public override bool isEnableNextRowData()
	{
		return _status == MonologStatus.Talk;
	}

	public void startMonolog(csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas)
	{
		_labelMonolog.text = string.Empty;
		if (_evResetMainStory != null)
		{
			_evResetMainStory();
		}
		_status = MonologStatus.Talk;
		setRowData(row, dataManager, storyDatas);
	}

	public void monoLine(csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas)
	{
		if (!string.IsNullOrEmpty(_labelMonolog.text))
		{
			_labelMonolog.text += "\n";
		}
		setRowData(row, dataManager, storyDatas);
	}

	/// <summary>
	/// A new page: the page so far is cleared. isEndLine makes this row the last one.
	/// </summary>
	public void endPageMonolog(csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas, bool isEndLine)
	{
		_labelMonolog.text = string.Empty;
		setRowData(row, dataManager, storyDatas);
		_status = isEndLine ? MonologStatus.End : MonologStatus.Talk;
	}

	public void endMonolog(csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas)
	{
		monoLine(row, dataManager, storyDatas);
		_status = MonologStatus.End;
	}

	public void OnClick()
	{
		if (_status == MonologStatus.Talk)
		{
			if (_evNextRow != null)
			{
				_evNextRow();
			}
		}
		else if (_status == MonologStatus.End)
		{
			_status = MonologStatus.Wait;
			if (_evFinishedAnotherMode != null)
			{
				_evFinishedAnotherMode();
			}
		}
	}

	public void OnMoveHome()
	{
		if (_evMoveHome != null)
		{
			_evMoveHome();
		}
	}

	public void HideMonolog()
	{
		Destroy(this.gameObject);
	}
}
