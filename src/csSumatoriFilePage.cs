using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for Sumatori's File Page (The page that appear when you press on the icons in detect map)
/// </summary>
public class csSumatoriFilePage : csFullSCComponentBase
{

	/*
	 * Attributes
	 */

	private const string kTUTORIAL_DETECT_ITEM_TUTORIAL_ID = "TU00006";
	private const string kTUTORIAL_DETECT_ITEM_SCE_MASTER_ID_ID = "00_01_02_01_01";

	// Instance of this class
	private static csSumatoriFilePage _instance;
	// Text for title texture
	private readonly string TITLE_PREFIX;
	// Text for file background
	private readonly string FILE_BACKGROUND;
	// Text for Party(character image at right bottom corner
	private readonly string PARTY_PREFIX;
	// Dictionary for scenario button position on Prologue's File Page
	private readonly Dictionary<DetectScenarioType, Vector3> PROLOGUE_BUTTON_POS;


	[SerializeField][Header("File Infomation")]
	// Title texture
	private UITexture _titleTexture;
	// File background
	[SerializeField]
	private UITexture _fileBackground;
	// Character image at right bottom corner of File Page
	[SerializeField]
	private UITexture _party;

	[SerializeField][Header("Scenario Infomation")]
	// Array of UIButton that instance SumatoriScenarioButton component for scenario buttons that have corresponding with scenario text
	private csSumatoriScenarioButton[] _normalScenarios;
	// Array of UIButton that instance SumatoriScenarioButton component for scenario buttons that not have corresponding with scenario text
	[SerializeField]
	private csSumatoriScenarioButton[] _anotherScenarios;

	// Buy file button
	[SerializeField][Header("Buy File Button")]
	// Coin label on buy file button
	private UILabel _buyFilePriceLabel;
	// Ticket count label on buy file button (instead of number of coin
	[SerializeField]
	private UILabel _ticketCountBuyFileLabel;
	// Ticket bar (instead of number of coin
	[SerializeField]
	private GameObject _ticketBuyFile;
	// Coin bar (instead of number of ticket
	[SerializeField]
	private GameObject _payBuyFile;

	// UIButton for Buy file
	[SerializeField]
	private UIButton _buyFileButton;
	// UIButton for playing prologue scenario
	[SerializeField]
	private UIButton _beginButton;
	// UIButton for playing a scenario when the scenario is read
	[SerializeField]
	private UIButton _continueButton;
	// UIButton for buying scenario
	[SerializeField]
	private UIButton _buyTrueEndingButton;
	// UIButton for buying another scenario
	[SerializeField]
	private UIButton _buyAnotherEndingButton;
	// UIButton for watch ending
	[SerializeField]
	private UIButton _watchTrueEndningButton;
	// UIButton for watch another ending
	[SerializeField]
	private UIButton _watchAnotherEndningButton;

	// Function that call when the page are removed.
	public Action OnClosedFileDetailPage;
	// Function that call when comfirm to play scenario
	public Action<DetectStageData, DetectFileData, DetectScenarioData> OnPlayStart;

	// DetectScenarioData of clear ending.
	private DetectScenarioData trueEndingData;
	// DetectScenarioData of another ending.
	private DetectScenarioData anotherEndingData;

	/*
	 * Proparity
	 */

	/// <summary>
	/// Instance of this class
	/// </summary>
	public static csSumatoriFilePage Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// DetectStageData that refer to this file
	/// </summary>
	public DetectStageData stageData { get; private set; }
	/// <summary>
	/// DetectFileData that refer to this file
	/// </summary>
	public DetectFileData fileData { get; private set; }
	/// <summary>
	/// DetectScenarioData that refer to this scenario
	/// </summary>
	public DetectScenarioData scenarioData { get; private set; }

	/*
	 * MonoBehaviour
	 */

	/// <summary>
	/// Constructer
	/// Initializ TITLE_PREFIX, FILE_BACKGROUND, PARTY_PREFIX and PLOLOGUE_BUTTON_POS
	/// </summary>
	public csSumatoriFilePage()
	{
		TITLE_PREFIX = "txt_irai_";
		FILE_BACKGROUND = "file{0}_hide";
		PARTY_PREFIX = "file_buddy_";
		PROLOGUE_BUTTON_POS = new Dictionary<DetectScenarioType, Vector3>
		{
			{DetectScenarioType.Request, new Vector3(-434f, 5f, 0f)},
			{DetectScenarioType.Investigate, new Vector3(-221f, 0f, 0f)},
			{DetectScenarioType.SecondInvestigate, new Vector3(-14f, 0f, 0f)},
			{DetectScenarioType.Reinvestigate, new Vector3(194f, -3f, 0f)},
			{DetectScenarioType.Ending, new Vector3(420f, -4f, 0f)},
			{DetectScenarioType.AnotherEnding, new Vector3(420f, -4f, 0f)},
		};
	}

	/// <summary>
	/// Call when destrote object. Remove instance.
	/// </summary>
	private void OnDestroy()
	{
		_instance = null;
	}

	/*
	 * Callback
	 */

	/// <summary>
	/// Call when press close buttom
	/// </summary>
	public void OnClose()
	{
		// The close callback runs before OnBack. The fade animation object is removed last, inside
		// the fade-out completion.
		csMoveSceneAnimation.FadeOutAlpha(anim =>
		{
			if (OnClosedFileDetailPage != null)
			{
				OnClosedFileDetailPage();
			}
			OnBack();
			if (anim != null)
			{
				anim.Remove();
			}
		});
	}

	/// <summary>
	/// Call when press begin prologue button
	/// </summary>
	public void OnPressedBeginButton()
	{
		if (stageData != null)
		{
			GM.sendMyAnalyticsLog("PL_CONT_" + (!string.IsNullOrEmpty(stageData.StageID) ? stageData.StageID : string.Empty) + '_'
					+ (!string.IsNullOrEmpty(stageData.CoinId) ? stageData.CoinId : string.Empty));
		}

		GameHandlerSumatori.moveToStory(fileData.SceStageId, true);
	}

	/// <summary>
	/// Call when press continue button
	/// </summary>
	public void OnPressedContinueButton()
	{
		if (stageData != null)
		{
			GM.sendMyAnalyticsLog("PL_CONT_" + (!string.IsNullOrEmpty(stageData.StageID) ? stageData.StageID : string.Empty) + '_'
					+ (!string.IsNullOrEmpty(stageData.CoinId) ? stageData.CoinId : string.Empty));
		}

		// The liar flag is passed when the stage's next type is Liar.
		GameHandlerSumatori.moveToStory(stageData.StageID, false, false, stageData.NextType == DetectNextType.Liar);
	}

	/// <summary>
	/// Call when press buy file button
	/// </summary>
	public void OnPressedBuyFileButton()
	{
		GameHandlerSumatori.buyFile(fileData.CoinId, fileData.SceStageId,
			() =>
			{
				//Change coin id becase there are changed after buy
				fileData.CoinId = "-1";

				StoryInfoDetect detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
				//Unlock ending
				DetectScenarioData requestData = detect.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.Request);
				DetectScenarioData investigateData = detect.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.Investigate);

				// Investigate is unlocked only when the Request scenario already has status "Z".
				// Otherwise the lock state of Investigate is left unchanged.
				if (requestData.SceStatus.Equals("Z"))
				{
					investigateData.IsLock = "0";
				}

				SetBoughtFileState();
				UpdateTicketCountToButton();
			});
	}

	/// <summary>
	/// Call when press buy ending button
	/// </summary>
	public void OnPressedBuyTrueEndingButton()
	{
		StoryInfoDetect detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();

		// When this stage is the one bought with the free stage purchase, the ending is unlocked
		// by a server request after the tutorial, not by spending coins. The true and another
		// ending buttons share this path.
		if (!String.IsNullOrEmpty(detect.BoughtFreeStageId) && detect.BoughtFreeStageId.Equals(fileData.SceStageId))
		{
			csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.SumatoriEnterBoughtFreeStageEnding
					, String.Empty, tutoInfo => { sendUnlockStageEnd(fileData.SceStageId); });
		}
		else
		{
			// The success callback clears EndCoinId and unlocks only the true ending. The other
			// ending keeps its lock state.
			GameHandlerSumatori.buyEnding(fileData.EndCoinId, trueEndingData.SceMasterId,
				() =>
				{
					fileData.EndCoinId = "-1";
					trueEndingData.IsLock = "0";

					SetBoughtEndingState();
					UpdateTicketCountToButton();
				});
		}
	}


	/// <summary>
	/// Call when press buy another ending button
	/// </summary>
	public void OnPressedBuyAnotherEndingButton()
	{
		StoryInfoDetect detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();

		if (!String.IsNullOrEmpty(detect.BoughtFreeStageId) && detect.BoughtFreeStageId.Equals(fileData.SceStageId))
		{
			csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.SumatoriEnterBoughtFreeStageEnding
					, String.Empty, tutoInfo => { sendUnlockStageEnd(fileData.SceStageId); });
		}
		else
		{
			// The success callback clears EndCoinId and unlocks only the another ending.
			GameHandlerSumatori.buyEnding(fileData.EndCoinId, anotherEndingData.SceMasterId,
				() =>
				{
					fileData.EndCoinId = "-1";
					anotherEndingData.IsLock = "0";

					SetBoughtEndingState();
					UpdateTicketCountToButton();
				});
		}
	}

	/// <summary>
	/// Call when press watch clear ending button
	/// </summary>
	public void OnPressedWatchTrueEndingButton()
	{
		SwitchEndingScenarioButton();
		_watchTrueEndningButton.gameObject.SetActive(false);
		_watchAnotherEndningButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Call when press watch another ending button
	/// </summary>
	public void OnPressedWatchAnotherEndingButton()
	{
		SwitchEndingScenarioButton();
		_watchTrueEndningButton.gameObject.SetActive(true);
		_watchAnotherEndningButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Call when all animation end. Instantiate scenario.
	/// </summary>
	/// <param name="scenarioData"></param>
	private void OnPlayScenarioAfterTransition(DetectScenarioData scenarioData)
	{
		switch (scenarioData.Type)
		{
			case DetectScenarioType.Request:
				GameHandlerSumatori.moveToStory(fileData.SceStageId);
				break;
			case DetectScenarioType.Investigate:
			case DetectScenarioType.SecondInvestigate:
				GameHandlerSumatori.moveToStory(scenarioData.SceMasterId);
				break;
			case DetectScenarioType.Reinvestigate:
				GameHandlerSumatori.moveToStory(fileData.SceStageId, true, true);
				break;
			case DetectScenarioType.Ending:
			case DetectScenarioType.AnotherEnding:
				bool liar = false;
				string id = String.Empty;
				// An ending with status "U" is replayed by stage id with the liar flag. Any other
				// status plays the scenario's own master id.
				if (scenarioData.SceStatus.Equals("U"))//Cleared ending
				{
					liar = true;
					id = fileData.SceStageId;
				}
				else
				{
					id = scenarioData.SceMasterId;
				}
				GameHandlerSumatori.moveToStory(id, true, false, liar);
				break;
			case DetectScenarioType.AnotherStory:
				GameHandlerSumatori.moveToStory(scenarioData.SceMasterId);
				break;
		}
	}

	/// <summary>
	/// Call when file buy is complete
	/// </summary>
	private void evCompleteBuy()
	{
		SetBoughtFileState();
	}

	/// <summary>
	/// Change scenario on detail page
	/// </summary>
	/// <param name="scenarioData">Scenario data that refer to this scenario</param>
	public void evItemSelect(DetectScenarioData scenarioData)
	{
		// scenarioData is stored before OnPlayStart is called, so the callback can read the
		// selected scenario. OnPlayStart must be set before any selection.
		this.scenarioData = scenarioData;
		OnPlayStart(stageData, fileData, scenarioData);
	}

	/*
	 * Method
	 */

	/// <summary>
	/// Set timeline page to unread state (Buy file and locked scenario)
	/// </summary>
	private void SetUnreadFileState()
	{
		_buyFileButton.gameObject.SetActive(true);
		_continueButton.gameObject.SetActive(false);
		_buyTrueEndingButton.gameObject.SetActive(false);
		_buyAnotherEndingButton.gameObject.SetActive(false);
		_watchTrueEndningButton.gameObject.SetActive(false);
		_watchAnotherEndningButton.gameObject.SetActive(false);

		UpdateScenarioLocking();
	}

	/// <summary>
	/// Set timeline page to bought file state
	/// </summary>
	private void SetBoughtFileState()
	{
		_buyFileButton.gameObject.SetActive(false);

		// The lock states of the two endings pick which button is shown. Both locked shows
		// Continue. True locked with another unlocked offers the true ending for sale. Every other
		// combination offers the another ending.
		if (trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("1"))
		{
			_continueButton.gameObject.SetActive(true);
			_buyTrueEndingButton.gameObject.SetActive(false);
			_buyAnotherEndingButton.gameObject.SetActive(false);
		}
		else if (trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("0"))
		{
			_continueButton.gameObject.SetActive(false);
			_buyTrueEndingButton.gameObject.SetActive(true);
			_buyAnotherEndingButton.gameObject.SetActive(false);
		}
		else
		{
			_continueButton.gameObject.SetActive(false);
			_buyTrueEndingButton.gameObject.SetActive(false);
			_buyAnotherEndingButton.gameObject.SetActive(true);
		}

		_watchTrueEndningButton.gameObject.SetActive(false);
		_watchAnotherEndningButton.gameObject.SetActive(false);

		UpdateScenarioLocking();
	}

	/// <summary>
	/// Set timeline page to bought ending state
	/// </summary>
	private void SetBoughtEndingState()
	{
		_buyFileButton.gameObject.SetActive(false);
		_continueButton.gameObject.SetActive(false);
		_buyTrueEndingButton.gameObject.SetActive(false);
		_buyAnotherEndingButton.gameObject.SetActive(false);

		for (int i = 0; i < _normalScenarios.Length; i++)
		{
			// The watch button always offers the ending that the Ending slot is not currently
			// showing. A slot showing Ending shows "watch another", and a slot showing
			// AnotherEnding shows "watch true".
			if (_normalScenarios[i].ScenarioType == DetectScenarioType.Ending
			    && _normalScenarios[i].ScenarioData.Type == DetectScenarioType.Ending)
			{
				_watchTrueEndningButton.gameObject.SetActive(false);
				_watchAnotherEndningButton.gameObject.SetActive(true);
			}
			else if (_normalScenarios[i].ScenarioType == DetectScenarioType.Ending
			         && _normalScenarios[i].ScenarioData.Type == DetectScenarioType.AnotherEnding)
			{
				_watchTrueEndningButton.gameObject.SetActive(true);
				_watchAnotherEndningButton.gameObject.SetActive(false);
			}
		}

		UpdateScenarioLocking();
	}

	/// <summary>
	/// Set prologue's file state
	/// </summary>
	private void SetPrologueFileState()
	{
		_buyFileButton.gameObject.SetActive(false);
		_continueButton.gameObject.SetActive(false);
		_buyTrueEndingButton.gameObject.SetActive(false);
		_buyAnotherEndingButton.gameObject.SetActive(false);

		if (trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("1"))
		{
			// In a prologue with both endings locked, Begin shows while the first scenario's
			// status is "U", and Continue shows otherwise.
			_beginButton.gameObject.SetActive(_normalScenarios[0].ScenarioData.SceStatus.Equals("U"));
			_continueButton.gameObject.SetActive(!_normalScenarios[0].ScenarioData.SceStatus.Equals("U"));
		}
		else if (trueEndingData.IsLock.Equals("1") && anotherEndingData.IsLock.Equals("0"))
		{
			_watchTrueEndningButton.gameObject.SetActive(true);
			_watchAnotherEndningButton.gameObject.SetActive(false);
		}
		else
		{
			_watchTrueEndningButton.gameObject.SetActive(false);
			_watchAnotherEndningButton.gameObject.SetActive(true);
		}

		// The tutorial tag goes only on the first button of the stage with this master id.
		// scenarioData is preset so that the tutorial has a scenario to refer to.
		if (_normalScenarios[0].ScenarioData.SceMasterId.Equals(kTUTORIAL_DETECT_ITEM_SCE_MASTER_ID_ID))
		{
			// リクエストボタンにタグ付け
			csTutorialButtonId btnId = _normalScenarios[0].gameObject.AddComponent<csTutorialButtonId>();
			btnId.Identifier = kTUTORIAL_DETECT_ITEM_TUTORIAL_ID;
			btnId.BtnEvent = "StoryMapDetectDetailItem";
			scenarioData = _normalScenarios[0].ScenarioData;
		}
	}

	/// <summary>
	/// Check which file state it is.
	/// </summary>
	private void UpdateFileState()
	{
		UpdateTicketCountToButton();
		if (stageData.PageGroup == DetectPageGroupKind.Prologue)
		{
			//Prologue
			SetPrologueFileState();
		}
		else if (CheckIfThisItemWasBought(fileData.CoinId))
		{
			// SetBoughtEndingState runs after SetBoughtFileState, so it overrides the buttons that
			// the file state just set. Keep this order.
			SetBoughtFileState();
			if (CheckIfThisItemWasBought(fileData.EndCoinId))
			{
				SetBoughtEndingState();
			}
		}
		else
		{
			//Unread
			SetUnreadFileState();
		}
	}

	/// <summary>
	/// Update number of ticket
	/// </summary>
	private void UpdateTicketCountToButton()
	{
		int ticketCount = C.GM().GameInfo.StatusInfo.FreeCoin;
		// The label is always "1": a file bought with tickets costs one ticket. The ticket bar
		// replaces the coin bar whenever FreeCoin is above zero.
		_ticketCountBuyFileLabel.text = "1";
		_ticketBuyFile.SetActive(ticketCount > 0 );
		_payBuyFile.SetActive(ticketCount <= 0);
	}

	/// <summary>
	/// Update lock of scenario button
	/// </summary>
	private void UpdateScenarioLocking()
	{
		foreach (var item in _normalScenarios)
		{
			if (item.ScenarioData == null)
			{
				continue;
			}
			item.SetLock(item.ScenarioData.IsLock.Equals("1"));
			item.SetMark(CheckIfThisItemWasBought(fileData.CoinId), item.ScenarioData.Type, item.ScenarioData.SceStatus);
		}

		foreach (var item in _anotherScenarios)
		{
			if (item.ScenarioData == null)
			{
				continue;
			}
			item.SetLock(item.ScenarioData.IsLock.Equals("1"));
		}
	}

	private void SwitchEndingScenarioButton()
	{
		var detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();

		for (int i = 0; i < _normalScenarios.Length; i++)
		{
			if (_normalScenarios[i].ScenarioType == DetectScenarioType.Ending
			    && _normalScenarios[i].ScenarioData.Type == DetectScenarioType.Ending)
			{
				// This swaps the two endings in the shared Ending slot. The watch button handlers
				// toggle their visibility to match, so each press flips between true and another.
				_normalScenarios[i].Initialize(fileData, anotherEndingData);
			}
			else if (_normalScenarios[i].ScenarioType == DetectScenarioType.Ending
			         && _normalScenarios[i].ScenarioData.Type == DetectScenarioType.AnotherEnding)
			{
				_normalScenarios[i].Initialize(fileData, trueEndingData);
			}
		}

		for (int i = 0; i < _anotherScenarios.Length; i++)
		{
			// 別ストーリーのシナリオリストの参照先を取得
			DetectScenarioData data = detect.GetAnotherStoryData(_anotherScenarios[i].OriginItem.ScenarioData.SceMasterId);
			_anotherScenarios[i].Initialize(fileData, data);
		}
	}

	/*
	 * Static method
	 */

	public static csSumatoriFilePage Show()
	{
		// Passes no data and no callbacks, so this only returns an open page. With no open page,
		// it returns null.
		if (_instance == null)
		{
			return null;
		}
		return Show(null, null, null, null, null);
	}

	/// <summary>
	/// Initialize instance with Sumatori's File Page
	/// </summary>
	/// <param name="swapData"></param>
	/// <param name="stageData">DetectStageData that refer to this file</param>
	/// <param name="fileData">DetectFileData that refer to this file</param>
	/// <param name="callback1">Call when this file Page was closed.</param>
	/// <param name="callback2">Call when scenario start play. This function let instanve game object destory.</param>
	/// <returns></returns>
	public static csSumatoriFilePage Show(csStoryMapDetectSwapData swapData, DetectStageData stageData,
			DetectFileData fileData, Action callback1 = null, Action<DetectStageData, DetectFileData, DetectScenarioData> callback2 = null)
	{
		// An open page is returned as it is, and the new arguments are ignored. OnDestroy clears
		// _instance so that a later Show builds a fresh page.
		if (_instance != null)
		{
			return _instance;
		}

		csSumatoriFilePage page = csAssistFunc.LoadTargetProjectPrefab<csSumatoriFilePage>
			(C.MAINROOT(), "StoryMapDetail", "SumatoriFilePage");

		// The panel starts fully transparent, so nothing shows before the fade-in animation.
		page.GetComponent<UIPanel>().alpha = 0;
		page.SetData(swapData, stageData, fileData);
		page.OnClosedFileDetailPage = callback1;
		page.OnPlayStart = callback2;
		_instance = page;
		return page;
	}

	/// <summary>
	/// Set data to this page
	/// </summary>
	/// <param name="stageData"></param>
	/// <param name="fileData"></param>
	private void SetData(csStoryMapDetectSwapData swapData, DetectStageData stageData, DetectFileData fileData)
	{
		this.stageData = stageData;
		this.fileData = fileData;

		var detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		// 真エンディングと別エンディングのシナリオデータを取得
		trueEndingData = detect.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.Ending);
		anotherEndingData = detect.GetScenarioDataWithType(fileData.SceStageId, DetectScenarioType.AnotherEnding);
	}

	// テクスチャ設定
	private void SetTexture(DetectStageData stageData, DetectFileData fileData)
	{
		var titleTex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + TITLE_PREFIX + fileData.Thumbnail);
		_titleTexture.mainTexture = titleTex;
		_titleTexture.MakePixelPerfect();

		var backgroundTex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + string.Format(FILE_BACKGROUND, fileData.Thumbnail));
		_fileBackground.mainTexture = backgroundTex;
		_fileBackground.MakePixelPerfect();

		string partyId = C.GM().StrMgr.CharInfo.getFileName(stageData.BodyUCharNo.ToString());
		var partyTex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + PARTY_PREFIX + partyId);
		_party.mainTexture = partyTex;
		_party.MakePixelPerfect();
	}

	/// <summary>
	/// Set GameObject to scenario button and initialize that.
	/// </summary>
	private void SetScenarioButton()
	{
		var detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();

		// 別ストーリーのシナリオを取得
		DetectScenarioData trueEnding = detect.GetAnotherStoryData(trueEndingData.SceMasterId);
		DetectScenarioData anotherFastEnding = detect.GetAnotherStoryData(anotherEndingData.SceMasterId);

		// 通常シナリオボタンの初期化
		for (int i = 0; i < _normalScenarios.Length; ++i)
		{
			for (int j = 0; j < fileData.ScenarioList.Length; ++j)
			{
				if (_normalScenarios[i].ScenarioType == DetectScenarioType.Request)
				{
					// The free mark on the Request button shows only while the file is unbought.
					_normalScenarios[i].FreeMark.gameObject.SetActive(!CheckIfThisItemWasBought(fileData.CoinId));
				}

				if (_normalScenarios[i].ScenarioType == DetectScenarioType.Ending)
				{
					// When only the another ending is unlocked, the Ending slot shows it. The
					// continue skips the type match for this j, but a later j can still
					// re-initialize the slot.
					if (trueEndingData.IsLock.Equals("1")
					    && anotherEndingData.IsLock.Equals("0"))
					{
						_normalScenarios[i].Initialize(fileData, anotherEndingData);
						continue;
					}

				}

				if (_normalScenarios[i].ScenarioType == fileData.ScenarioList[j].Type)
				{
					_normalScenarios[i].Initialize(fileData, fileData.ScenarioList[j]);
				}
			}
			_normalScenarios[i].evItemSelect += evItemSelect;

			// Prologue files use fixed button positions keyed by scenario type. None and
			// AnotherStory have no entry in PROLOGUE_BUTTON_POS and would throw on lookup, which
			// is why they are excluded.
			if (stageData.PageGroup == DetectPageGroupKind.Prologue
					&& _normalScenarios[i].ScenarioData.Type != DetectScenarioType.None
					&& _normalScenarios[i].ScenarioData.Type != DetectScenarioType.AnotherStory)
			{
				_normalScenarios[i].transform.localPosition = PROLOGUE_BUTTON_POS[_normalScenarios[i].ScenarioData.Type];
				_normalScenarios[i].NewMark.transform.localPosition = new Vector3(80, 100, 0);
			}
		}

		// 別シナリオボタンの初期化
		for (int i = 0; i < _anotherScenarios.Length; ++i)
		{
			// 参照先のデータを取得
			DetectScenarioData another = detect.GetAnotherStoryData(_anotherScenarios[i].OriginItem.ScenarioData.SceMasterId);
			// A button whose origin has no another-story data keeps its prefab state and gets no
			// select handler.
			if (another == null)
			{
				continue;
			}

			// 真ルートか別ルート情報を読んでいたら別データを参照する
			if (_anotherScenarios[i].OriginItem.ScenarioType == DetectScenarioType.Ending
			    && trueEndingData.IsLock.Equals("1")
			    && anotherEndingData.IsLock.Equals("0"))
			{
				_anotherScenarios[i].Initialize(fileData, anotherFastEnding);
			}
			else
			{
				_anotherScenarios[i].Initialize(fileData, another);
			}
			_anotherScenarios[i].evItemSelect += evItemSelect;

			if (stageData.PageGroup == DetectPageGroupKind.Prologue)
			{
				_anotherScenarios[i].NewMark.transform.localPosition = new Vector3(80, 100, 0);
			}
		}
	}

	/// <summary>
	/// Pre Initialize(before UI animation)
	/// </summary>
	private void Initialize(csStoryMap.InitType initType)
	{
		// The price comes from the coin master when the coin id is known. Otherwise it falls back
		// to the file's own price text, which covers the "-1" bought id.
		csCoinInfo info = GM.StrMgr.Coin.getCoinInfoWithCoinId(fileData.CoinId);
		if (info != null)
		{
			_buyFilePriceLabel.text = info.Price.ToString();
		}
		else
		{
			_buyFilePriceLabel.text = fileData.Price;
		}

		SetTexture(stageData, fileData);
		SetScenarioButton();
		UpdateFileState();

		MoveNextScene(initType);

		bool isTutorial = false;
		// The flag is written before the tutorial check, so this tutorial is tried at most once,
		// even if it does not start.
		if (PlayerPrefs.GetInt("kuserdetect2clearfile00", 0) == 1
		    && PlayerPrefs.GetInt("kuserdetect2clearfile00detailmappage", 0) == 0)
		{
			PlayerPrefs.SetInt("kuserdetect2clearfile00detailmappage", 1);
			isTutorial = csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.SumatoriMapDetailPageClearFile00, string.Empty,
				tutoInfo =>
				{
					UpdateTicketCountToButton();
				});
		}

		// When the tutorial starts, the first-visit message for this stage is marked as shown, so
		// it will not appear on a later visit either.
		if (isTutorial)
		{
			PlayerPrefs.SetInt("kuserdetect2firstshowfile_" + fileData.SceStageId, 1);
		}
		else
		{
			// メッセージ設定
			csStageMessageInfo info2 = GM.StrMgr.StageMessage.getInfo(fileData.SceStageId);
			int count = PlayerPrefs.GetInt("kuserdetect2firstshowfile_" + fileData.SceStageId, 0);
			// The message shows once per stage, only for unbought files, and only when stage
			// message info exists.
			if (info2 != null && count == 0 && !CheckIfThisItemWasBought(fileData.CoinId))
			{
				PlayerPrefs.SetInt("kuserdetect2firstshowfile_" + fileData.SceStageId, 1);
				csStageBodyMessage.Show(info2, csStageBodyMessage.ViewType.FileFirstView, gameObject, 10, 0f);
			}
			else
			{
				Debug.Log("Message info Not found. stage id = " + fileData.SceStageId);
			}
		}
	}

	private void MoveNextScene( csStoryMap.InitType initType)
	{
		var detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
	}

	/// <summary>
	/// An item counts as bought when its coin id is null, empty or "-1". The purchase callbacks
	/// write "-1" so that later checks on this page see the item as owned without a reload.
	/// </summary>
	bool CheckIfThisItemWasBought(string coinId)
	{
		return String.IsNullOrEmpty(coinId) || coinId.Equals("-1");
	}

	public void sendUnlockStageEnd( string stageId ){

		string[] keyVals = new string[] {
			"sce_stage_id", stageId,
		};

		GM.NetMgr.SendPacket( keyVals, csNetManager.Url_Type.STUnlockStageEnd, gameObject, receiveData );
	}

	/// <summary>
	/// Returns false only when there is no response body. A result check that fires returns true
	/// before any state changes, so the file state is left as it was.
	/// </summary>
	bool receiveData( csNetManager.Url_Type type, string jsonStr ){

		if (string.IsNullOrEmpty (jsonStr))
			return false;
		JSONObject json = new JSONObject (jsonStr);

		if (jsoUtil.jsoResultCheck (json))
			return true;

		switch (type)
		{

		case csNetManager.Url_Type.STUnlockStageEnd: {

				// Only result "S" unlocks both endings at once and clears EndCoinId, so that
				// UpdateFileState then takes the bought-ending branch. Any other result sends the
				// player back to the title with an error.
				if(jsoUtil.jsoStringRead(json, "res_data", "result").Equals("S")){

					//Change coin id becase there are changed after buy
					fileData.EndCoinId = "-1";
					trueEndingData.IsLock = "0";
					anotherEndingData.IsLock = "0";

					UpdateFileState();

				} else {
					GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000024"), 7405);
				}
			}
			break;
		}

		return true;
	}

}
