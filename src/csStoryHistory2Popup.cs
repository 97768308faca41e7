/*
 * Builds a scrollable list of already played story lines, with one grid item per dialogue line or
 * chosen option. showPopup creates the popup under the object tagged MainRoot and stores its
 * arguments in fields. Start then passes those fields to Init, puts the scroll panel one depth
 * above the popup's panel, lays out the grid and resets the scroll position. Each dialogue item
 * sends its jump request to evJump, which raises evJumpHistory and closes the popup one frame
 * later through OnClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csStoryHistory2Popup : csPopupComponentBase
{
	//--------------------------------------------------------------------------
	// 이벤트 핸들러 formart
	#region event handler func format

    public delegate void PopupClose();

	/// <summary>
	/// Carries the index received from an item's jump event on to outside listeners.
	/// </summary>
	public delegate void JumpHistory(int index);

	#endregion

    //--------------------------------------------------------------------------
    // 자신에 대한 static instance
    // 생성 및 event func 연결
    #region static func

    public static csStoryHistory2Popup showPopup(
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
            csStoryHistory2Popup script = goPopup.GetComponent<csStoryHistory2Popup>();
            // The values are only stored here. Init reads them later from Start, so the list is
            // built after the popup starts, not inside showPopup.
            script.row = row;
			script.listStoryData = listStoryData;
			script.listSelectData = listSelectData;
			script.saveManager = saveManager;
			script.colorType = colorType;
        }

        return goPopup.GetComponent<csStoryHistory2Popup>();
    }

    // #1.생성
    private static GameObject getPopup()
    {
        GameObject rootObject = GameObject.FindWithTag("MainRoot");
        string resPath = C.STR_PATH_PREFABS_PROJECT + "/Story/StoryHistory2Popup";

        return createInstance(rootObject, resPath, -300f);
    }

    #endregion

    //--------------------------------------------------------------------------
    // unity func
    #region unity func
    protected override void Start()
    {
        base.Start();

        // Init must run before Reposition so that the grid lays out every item Init added.
        Init(row, listStoryData, listSelectData, saveManager, colorType);

        UIPanel ps = _scrollView.gameObject.GetComponent<UIPanel>();
        if (ps != null)
        {
            UIPanel p = this.gameObject.GetComponent<UIPanel>();
            // One above the popup's own panel, so the scrolled list draws in front of the popup.
            ps.depth = p.depth + 1;
        }
        _grid.Reposition();
        // Runs after Reposition so the scroll bounds fit the laid-out items.
        _scrollView.ResetPosition();
    }

    #endregion

	//--------------------------------------------------------------------------
	// 스토리 히스토리 생성
	#region make history

	public void Init(csStory.RowData row, List<SceneData> listStoryData, List<SelectData> listSelectData, csStorySaveManager saveManager, csStoryHistoryPopup.ColorTypes colorType)
	{
		// Page codes of selection scenes. These rows show the option the player picked instead of
		// spoken text.
		string[] selectPageCheck = { "S", "SD", "SR", "SS" };	

		_colorType = colorType;

		// Only rows before row.CurrentIndex are listed, that is, what has already been played.
		// setJumpedIndex at the end of the body may move i.
		for (int i = 0; i < row.CurrentIndex; i++)
		{
			SceneData data = listStoryData[i];

			if (Array.FindIndex(selectPageCheck, s => s == data.page) >= 0)
			{
				string link = saveManager.getOldSelectedLink(data.action_id);
				// The link saved for this action_id picks the SelectData whose localId and link
				// both match. An empty result from MakeSelectLine adds no item.
				SelectData find = listSelectData.Find(x => x.localId.Equals(data.action_id) && x.link.Equals(link));
				string history = csStoryHistoryConverter.MakeSelectLine(find);

				if (string.IsNullOrEmpty(history) == false)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(_prefabOnlyMessage) as GameObject;
					csStoryHistoryItemBase script = gameObject.GetComponent<csStoryHistoryItemBase>();						

					// Selection items get an empty name and no jump handler, so they never call
					// evJump. The warp flag is true only for the exact string "Y", and null or
					// empty gives false.
					script.setData(data.idx, string.Empty, history, string.IsNullOrEmpty(data.warp) == false ? data.warp.Equals("Y") : false);
					_grid.AddChild(script.transform);
					script.transform.localPosition = Vector3.zero;
					script.transform.localScale    = Vector3.one;
				}
			}
			else if (data.page.Equals("DG"))
			{
				// 히스토리에서 무시
			}
			else
			{
				string char_no = listStoryData[i].u_char_no.ToString();
				// A u_char_no of 0 or less is replaced by "100" only when u_img_no is 100. For
				// example, u_char_no 0 with u_img_no 100 looks up the name and colour for "100".
				// Otherwise the non-positive number itself is looked up.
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
				string animation = listStoryData[i].animation;
				string color = GM.StrMgr.CharInfo.getColor(char_no);

				// The converter applies the character colour to the name and the content according
				// to _colorType. Here the content also takes the row's animation.
				name = csStoryHistoryConverter.MakeName(name, color, _colorType);
				content = csStoryHistoryConverter.MakeContent(animation, content, color, _colorType);

				csStoryHistoryItemBase script = null;

				// No name but some text uses the message-only prefab, a name and text use the
				// message prefab, and empty text adds nothing.
				if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(content) == false)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(_prefabOnlyMessage) as GameObject;
					script = gameObject.GetComponent<csStoryHistoryItemBase>();						
				}
				else if (string.IsNullOrEmpty(content) == false)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(_prefabMessage) as GameObject;
					script = gameObject.GetComponent<csStoryHistoryItemBase>();						
				}

				if (script != null)
				{
					script.evJumpHistory += new csStoryHistoryItemBase.JumpHistory(evJump);

					bool warp = string.IsNullOrEmpty(data.warp) == false ? data.warp.Equals("Y") : false;
					script.setData(data.idx, name, content, warp);
					script.transform.parent = _grid.transform;
					_grid.AddChild(script.transform);
					// The position and scale are reset after parenting, so Reposition in Start
					// controls the layout.
					script.transform.localPosition = Vector3.zero;
					script.transform.localScale	   = Vector3.one;
				}
			}

			// jump correction start
			csStory.RowData.setJumpedIndex(ref i, saveManager, data, listStoryData);
		}
	}

	#endregion

	//--------------------------------------------------------------------------
	// 이벤트 핸들러
	#region event handler

	public event PopupClose evPopupClose;

	public void OnClose()
	{
		// Listeners are told about the close before OnBack runs.
		if (evPopupClose != null)
		{
			evPopupClose();
		}			

		OnBack();
	}

	/// <summary>
	/// A public delegate field, not an event, so outside code can assign it directly.
	/// </summary>
	public JumpHistory evJumpHistory;

	void evJump(int index)
	{
		if (evJumpHistory != null)
		{
			evJumpHistory(index);
		}

		// The close waits until the FrameTask built with 1 finishes, and does not happen inside
		// the item's click callback.
		WizUtils.FrameTask task = new WizUtils.FrameTask(1);
		task.Finished += (bool manual) => {
			OnClose();
		};

		task.Start();
	}

	#endregion

	//--------------------------------------------------------------------------
	// 멤버 vars
	#region member vars

	[SerializeField] GameObject _prefabMessage; // 메세지 프리팹
	[SerializeField] GameObject _prefabOnlyMessage;
	[SerializeField] UIScrollView _scrollView;
	[SerializeField] csUIGrid _grid;

	csStory.RowData row;
	List<SceneData> listStoryData;
	List<SelectData> listSelectData;
	csStorySaveManager saveManager;
	csStoryHistoryPopup.ColorTypes colorType;
	/// <summary>
	/// colorType holds the value given to showPopup, and _colorType is the copy Init sets and uses.
	/// </summary>
	csStoryHistoryPopup.ColorTypes _colorType;

	#endregion

}
