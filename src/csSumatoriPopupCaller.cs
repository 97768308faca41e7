/*
 * Builds a scrollable list with one button per popup kind and, when a button is tapped, opens that
 * popup filled with fixed sample values. Start clones the template once for every
 * SumatoriPopupType value below Count and names each clone with its index and kind.
 * OnSelectedButton reads the kind back from the tapped button's name and passes it to OnShowPopup,
 * whose switch picks the popup and builds its data through the get helpers. Only
 * getTemporaryFileData reads game state, so three cases show an OK popup instead when it returns
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class csSumatoriPopupCaller : csFullSCComponentBase {
	/// <summary>
	/// Each value below Count gets one button, and Count itself only bounds the loop in Start.
	/// Button names hold the value's name, so a renamed value still parses back, but inserting a
	/// value shifts the three-digit prefixes of every value after it.
	/// </summary>
	public enum SumatoriPopupType
	{
		Popup,
		PopupLarge,
		Shop,
		Age,
		AsSort,
		StoryContinue,
		QuestItemDetail,
		QuestItemGet,
		QuestSeriesComplete,
		Option,
		MoveDevice,
		MoveDeviceRegistPassword,
		MoveDeviceInputCode,
		AskWhetherUseCoin,
		AskWhetherUsePoint,
		YouHaveNoPoint,
		YouHaveNoTicket,
		SucessBuyingAS,
		OpinionOfEveryone,
		SendMyOpinion,
		GetPoint,
		OpenedStory,
		Count
	}

	// Serialize Fields
	[SerializeField]
	private UIScrollView scrollView = null;
	[SerializeField]
	private UIGrid grid = null;
	[SerializeField]
	private GameObject template = null; 
	
	/// <summary>
	/// Loads the SumatoriPopupCaller prefab from the Popup folder under the main root and returns
	/// the component on it.
	/// </summary>
	public static csSumatoriPopupCaller Show(System.Action callback1 = null)
	{
		csSumatoriPopupCaller page = csAssistFunc.LoadTargetProjectPrefab<csSumatoriPopupCaller>(C.MAINROOT(), "Popup", "SumatoriPopupCaller");
		return page;
	}

	void Start()
	{
		// Subtracting 10 from the cell size leaves a 10-unit gap between neighbouring buttons;
		// with 200 by 80 cells, every widget becomes 190 by 70.
		int cellWidth = ((int)grid.cellWidth) - 10;
		int cellHeight = ((int)grid.cellHeight) - 10;

		for(int i = 0; i < (int)SumatoriPopupType.Count; i++)
		{
			SumatoriPopupType type = (SumatoriPopupType)i;

			// The template is still active at this point, so each clone starts active;
			// deactivating the template before this loop would produce hidden buttons.
			GameObject instance = Instantiate(template) as GameObject;
			instance.transform.SetParent(grid.transform, false);
			// Index and type are joined by a colon, e.g. "009:Option". The zero padding makes
			// string order match enum order, and OnSelectedButton depends on the part after the
			// colon.
			instance.name = i.ToString("000") + ":" + type.ToString();

			// Every widget in the clone, background and label alike, gets the same reduced size.
			UIWidget[] widgets = instance.GetComponentsInChildren<UIWidget>();
			foreach(var w in widgets)
			{
				w.width = cellWidth;
				w.height = cellHeight;
			}

			{
				UILabel label = instance.GetComponentInChildren<UILabel>();
				label.text = type.ToString();
			}
		}

		// Hiding the template only after cloning keeps it from showing as an extra button.
		// Reposition then lays out the clones, and ResetPosition moves the view back to its start.
		template.SetActive(false);
		grid.Reposition();
		scrollView.ResetPosition();
	}

	public void OnClose()
	{
		// The popup closes only after the fade-out finishes: OnBack runs inside the callback, and
		// the animation object is removed afterwards when the callback receives one.
		csMoveSceneAnimation.FadeOutAlpha(delegate(csMoveSceneAnimation anim) {
			base.OnBack();
			
			if(anim != null)
				anim.Remove();
		});
	}

	public void OnSelectedButton()
	{
		// UIButton.current is the button whose click is being handled, so this works only as a
		// click handler. Its name must be a clone name from Start: "009:Option" splits into "009"
		// and "Option", and Enum.Parse turns "Option" back into the value.
		UIButton button = UIButton.current;
		string[] names = button.name.Split(':');
		SumatoriPopupType type = (SumatoriPopupType)System.Enum.Parse(typeof(SumatoriPopupType), names[1]);
		OnShowPopup(type);
	}

	private void OnShowPopup(SumatoriPopupType type)
	{
		// Each case opens one popup kind. Cases wrapped in braces build their data first, and the
		// braces let several cases declare locals with the same names.
		switch(type) {
		case SumatoriPopupType.Popup:
			csPopup.showPopup(ePOPUP_TYPE.YESNO, "TITLE", "MESSAGEMESSAGEMESSAGEMESSAGE");
			break;
		case SumatoriPopupType.PopupLarge:
			csPopup.showPopupL(ePOPUP_TYPE.YESNO, "TITLE", "MESSAGEMESSAGEMESSAGEMESSAGE");
			break;
		case SumatoriPopupType.Shop:
			csCoinListPopup.createInstanceFromPrefab();
			break;
		case SumatoriPopupType.Age:
			csAgeVerificationPopup.createFromFrefab();
			break;
		case SumatoriPopupType.AsSort:
			{
				// The sort popup gets a depth one above the current foreground so it draws over
				// this list.
				csSumatoriAnotherStoryPopup.SumatoriSortData tempData = getTemporarySortData();
				csSumatoriAnotherStorySortPopup popup = csSumatoriAnotherStorySortPopup.Show(tempData);
				popup.GetComponent<UIPanel>().depth = csAssistFunc.getForegroundDepth() + 1;
			}
			break;
		case SumatoriPopupType.StoryContinue:
			csSumatoriHowToStartStoryPopup.Show();
			break;
		case SumatoriPopupType.QuestItemDetail:
			{
				csQuestItemInfo tempInfo = getTemporaryQuestItemInfo();
				csQuestItemDetailPopup.Show(tempInfo);
			}
			break;
		case SumatoriPopupType.QuestItemGet:
			{
				csQuestItemInfo tempInfo = getTemporaryQuestItemInfo();
				csQuestItemGetPopup.Show(tempInfo, true);
			}
			break;
		case SumatoriPopupType.QuestSeriesComplete:
			{
				csQuestSeriesInfo info = getTemporaryQuestSeriesInfo();
				csQuestSeriesCompletePopup.Show(info);
			}
			break;
		case SumatoriPopupType.Option:
			csSumatoriOptionPopup.GetPopupWithTitle(csGameManager.GetString("CM000113"));
			break;
		case SumatoriPopupType.MoveDevice:
			csMoveDeviceSelectPopup.Show();
			break;
		case SumatoriPopupType.MoveDeviceRegistPassword:
			csMoveDevicePage.showPage(string.Empty);
			break;
		case SumatoriPopupType.MoveDeviceInputCode:
			csMoveDevicePopup.showPopup(string.Empty);
			break;
		case SumatoriPopupType.AskWhetherUseCoin:
			csSumatoriAskWhetherUseCoinPopup.Show("01_01_01_01_01", 1);
			break;
		case SumatoriPopupType.AskWhetherUsePoint:
			{
				// This case and two later ones need real file data from the current story. When
				// none exists, they show an OK popup with a message instead of the target popup.
				SumatoriFileData fileData = getTemporaryFileData();
				if(fileData != null) {
					csSumatoriAskWhetherUsePointPopup.Show(fileData);
				} else {
					csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, "ファイルデータが見つかりません");
				}
			}
			break;
		case SumatoriPopupType.YouHaveNoPoint:
			csSumatoriYouHaveNoPoint.Show(1, null);
			break;
		case SumatoriPopupType.YouHaveNoTicket:
			csSumatoriYouHaveNoTicket.Show("01_01_01_01_01", null, null, null);
			break;
		case SumatoriPopupType.SucessBuyingAS:
			{
				SumatoriFileData fileData = getTemporaryFileData();
				if(fileData != null) {
					csSumatoriSucessBuyingAS.Show(fileData);
				} else {
					csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, "ファイルデータが見つかりません");
				}
			}
			break;
		case SumatoriPopupType.OpinionOfEveryone:
			csSumatoriOpinionOfEveryonePopup.Show("01_01_01", false);
			break;
		case SumatoriPopupType.SendMyOpinion:
			{
				csSumatoriOpinionOfEveryonePopup.OpinionData data = getTemporaryOpinionData();
				csSumatoriSendMyOpinionPopup.Show(data, null);
			}
			break;
		case SumatoriPopupType.GetPoint:
			{
				csSumatoriOpinionOfEveryonePopup.OpinionData data = getTemporaryOpinionData();
				csSumatoriGetPointPopup.Show(data, null);
			}
			break;
		case SumatoriPopupType.OpenedStory:
			{
				SumatoriFileData fileData= getTemporaryFileData();
				if(fileData != null) {
					csSumatoriStoryResultOpenedStoryPopup.Show(fileData);
				} else {
					csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, "ファイルデータが見つかりません");
				}
			}
			break;
		}
	}

	/// <summary>
	/// Builds sort data with three file numbers and three genres, with every current selection at
	/// index 0.
	/// </summary>
	private csSumatoriAnotherStoryPopup.SumatoriSortData getTemporarySortData()
	{
		string[] fileNums = new string[]
		{
			"いち",
			"に",
			"さん",
		};

		string[] genres = new string[]
		{
			"いち",
			"に",
			"さん",
		};

		csSumatoriAnotherStoryPopup.SumatoriSortData data = new csSumatoriAnotherStoryPopup.SumatoriSortData() 
		{ 
			fileNums = fileNums, 
			genres = genres, 
			currentFileNo = 0,
			currentGenre = 0,
			currentCondition = 0,
		};

		return data;
	}

	private csQuestItemInfo getTemporaryQuestItemInfo()
	{
		csQuestItemInfo info = new csQuestItemInfo();
		info.itemId = "111";
		info.seriesId = "111";
		info.questId = "111";
		info.itemNo = "111";
		info.itemName = "name";
		info.itemDetail = "detaildetail";
		info.itemRare = "4";
		info.haveCount = 1;

		return info;
	}

	private csQuestSeriesInfo getTemporaryQuestSeriesInfo()
	{
		csQuestSeriesInfo info = new csQuestSeriesInfo();
		info.seriesId = "111";
		info.title = "TITLE TITLE";
		info.message = "MESSAGE MESSAGE";
		info.rewardSceStageId = "01_01_01_01_01";

		return info;
	}

	/// <summary>
	/// Returns the first file entry when the current Sumatori story info is present and has at
	/// least one file; otherwise returns null, so callers must check before use.
	/// </summary>
	private SumatoriFileData getTemporaryFileData()
	{
		StoryInfoSumatori sumatoriStoryInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoSumatori>();
		if(sumatoriStoryInfo != null && 0 < sumatoriStoryInfo.FileDataList.Count)
			return sumatoriStoryInfo.FileDataList[0];

		return null;
	}

	/// <summary>
	/// Fills all five opinion texts and images plus the reward fields, so the send and get-point
	/// popups have every slot filled.
	/// </summary>
	private csSumatoriOpinionOfEveryonePopup.OpinionData getTemporaryOpinionData()
	{
		csSumatoriOpinionOfEveryonePopup.OpinionData info = new csSumatoriOpinionOfEveryonePopup.OpinionData();
		info.sce_stage_id = "00_01_02";
		info.opinion1 = "いま";
		info.opinion2 = "テスト";
		info.opinion3 = "している";
		info.opinion4 = "気分";
		info.opinion5 = "です";
		info.opinion1_img = "img";
		info.opinion2_img = "img";
		info.opinion3_img = "img";
		info.opinion4_img = "img";
		info.opinion5_img = "img";
		info.reward_item_id = "99001";
		info.reward_item_cnt = "1000";

		return info;
	}
}
