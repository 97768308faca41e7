/*
 * Builds the story history as one text label. showPopup creates the popup and calls Init at once.
 * Init joins the HistoryInit text, one line per played dialogue row or chosen option, and the
 * HistoryFooter text, runs the whole string through DecodeHistory and assigns it to _labelHistory.
 * Start puts the scroll panel above the popup's panel, resets the scroll and then shifts it by one
 * panel height. ColorTypes is declared here and also used by csStoryHistory2Popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csStoryHistoryPopup : csPopupComponentBase
{
	//--------------------------------------------------------------------------
	// 이벤트 핸들러 formart
	#region event handler func format
	public enum ColorTypes
	{
		/// <summary>
		/// Passed through to the csStoryHistoryConverter Make methods.
		/// </summary>
		Name,
		Content,
		NameAndContent,
	}

    public delegate void PopupClose();

	#endregion

    //--------------------------------------------------------------------------
    // 자신에 대한 static instance
    // 생성 및 event func 연결
    #region static func

    public static csStoryHistoryPopup showPopup(
    	  csStory.RowData row
		, List<SceneData> listStoryData
		, List<SelectData> listSelectData
		, csStorySaveManager saveManager
		, csStoryHistoryPopup.ColorTypes colorType
		)
    {
        // 팝업을 생성하고
        GameObject goPopup = getPopup();
        if (goPopup != null)
        {
            // 실행 환경 설정 요청.
            csStoryHistoryPopup script = goPopup.GetComponent<csStoryHistoryPopup>();
			// Unlike csStoryHistory2Popup, Init runs right after creation, before Start.
			script.Init(row, listStoryData, listSelectData, saveManager, colorType);
        }

        return goPopup.GetComponent<csStoryHistoryPopup>();
    }

    // #1.생성
    private static GameObject getPopup()
    {
        GameObject rootObject = GameObject.FindWithTag("MainRoot");
        string resPath = C.STR_PATH_PREFABS_PROJECT + "/Story/StoryHistoryPopup";
		return createInstance(rootObject, resPath, -300);
    }

    #endregion

    //--------------------------------------------------------------------------
    // unity func
    #region unity func
    protected override void Start()
    {
        base.Start();

        UIPanel ps = _scrollView.gameObject.GetComponent<UIPanel>();
        if (ps != null)
        {
            UIPanel p = this.gameObject.GetComponent<UIPanel>();
            ps.depth = p.depth + 1;
        }
        _scrollView.ResetPosition();
        // Moves the content by one panel height from the reset position.
        _scrollView.MoveRelative(new Vector3(0, _scrollView.panel.height));
    }

    #endregion

	//--------------------------------------------------------------------------
	// 스토리 히스토리 생성
	#region make history

	public void Init(csStory.RowData row, List<SceneData> listStoryData, List<SelectData> listSelectData, csStorySaveManager saveManager, csStoryHistoryPopup.ColorTypes colorType)
	{
		string[] selectPageCheck = { "S", "SD", "SR", "SS" };		

		_colorType = colorType;
		// line collects the whole history and starts with the HistoryInit text.
		string line = csStoryHistoryConverter.HistoryInit();

		for (int i = 0; i < row.CurrentIndex; i++)
		{
			SceneData data = listStoryData[i];

			if (Array.FindIndex(selectPageCheck, s => s == data.page) >= 0)
			{
				string link = saveManager.getOldSelectedLink(data.action_id);
				SelectData find = listSelectData.Find(x => x.localId.Equals(data.action_id) && x.link.Equals(link));
				// Adds the line for the option whose localId and saved link match this action_id.
				line += csStoryHistoryConverter.MakeSelectLine(find);

			}
			else if (data.page.Equals("DG"))
			{
				// 히스토리에서 무시
			}
			else
			{
				string char_no = listStoryData[i].u_char_no.ToString();
				// The same fallback as the list version: a non-positive u_char_no becomes "100"
				// only when u_img_no is 100.
				if (string.IsNullOrEmpty(char_no) || listStoryData[i].u_char_no <= 0)
				{
					// DEFAULT NPC (전부 100으로 함)
					if (listStoryData[i].u_img_no == 100)
					{
						char_no = 100.ToString();
					}
				}
				
				string name = GM.StrMgr.CharInfo.getName(char_no);
				string content = listStoryData[i].content;
				string color = GM.StrMgr.CharInfo.getColor(char_no);
				
				// No animation is passed here, unlike the list version.
				line += csStoryHistoryConverter.MakeLine(name, content, color, _colorType);
			}

			// jump correction start
            csStory.RowData.setJumpedIndex(ref i, saveManager, data, listStoryData);		
		}

		line += csStoryHistoryConverter.HistoryFooter();
		// Decoding runs once on the full text, after the footer is added.
		line = csStoryHistoryConverter.DecodeHistory(line);

		_labelHistory.text = line;
	}

	#endregion

	//--------------------------------------------------------------------------
	// 이벤트 핸들러
	#region event handler

	public event PopupClose evPopupClose;

	public void OnClose()
	{
		if (evPopupClose != null)
		{
			evPopupClose();
		}			

		OnBack();
	}
	#endregion

	//--------------------------------------------------------------------------
	// 멤버 vars
	#region member vars

	[SerializeField] UILabel _labelTitle;
	[SerializeField] UILabel _labelHistory;
	[SerializeField] UIScrollView _scrollView;

	csStoryHistoryPopup.ColorTypes _colorType;

	#endregion
}
