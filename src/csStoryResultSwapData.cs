/*
 * Carries the result of a story stage into the following scene, keeping project-specific data in
 * nested part objects. The field initializers compare C.kPROJECT with C.PROJECT values and create
 * only the matching part: Thief, Money, Detect or Sumatori, with Detect shared by DETECT and
 * DETECT2. The other parts are left null. The liar properties and setters switch on the same value
 * and forward to the Detect or Sumatori part, so callers need not know the project. For other
 * values these getters return null and these setters do nothing.
 */
using System.Collections.Generic;
using DebugProxy;
using UnityEngine;

public class csStoryResultSwapData : csSceneSwapData
{

	/// <summary>
	/// Set only by the constructor and read through ResultType; nothing else changes it.
	/// </summary>
	private csStoryResult.StoryResultType _resultType;

	/// <summary>
	/// Created only when C.kPROJECT equals C.PROJECT.THIEF; under any other value ThiefData returns
	/// null. The Money and Sumatori fields follow the same pattern for their own value, so callers
	/// must not dereference a part meant for another project.
	/// </summary>
	private Thief _thief = C.kPROJECT != C.PROJECT.THIEF ? null 
		: new Thief();
	private Money _money = C.kPROJECT != C.PROJECT.MONEY ? null 
		: new Money();
	/// <summary>
	/// Detect is the only part created for two values, DETECT and DETECT2. For this reason, every
	/// switch below lists both cases before it reads _detect.
	/// </summary>
	private Detect _detect = C.kPROJECT != C.PROJECT.DETECT && C.kPROJECT != C.PROJECT.DETECT2
		? null : new Detect();
	private Sumatori _sumatori = C.kPROJECT != C.PROJECT.SUMATORI ? null 
		: new Sumatori();

	/// <summary>
	/// resultType is the only value taken here. Every other field is filled afterwards through the
	/// setters or through the part objects.
	/// </summary>
	public csStoryResultSwapData(csGameManager.SceneState prev, byte initType, byte prevInitType, csStoryResult.StoryResultType resultType) : base(prev, initType, prevInitType)
	{
		_resultType = resultType;
	}

	//============================================================
	// プロパティ
	//============================================================
	public Thief ThiefData { get { return _thief; } }
	public Money MoneyData { get { return _money; } }
	public Detect DetectData { get { return _detect; } }
	public Sumatori SumatoriData { get { return _sumatori; } }
	public csStoryResult.StoryResultType ResultType { get { return _resultType; } }

	/// <summary>ウソつきID</summary>
	public string LiarId
	{
		get
		{
			// Each case reads only the part that the initializers created for the same C.kPROJECT
			// value, so it never dereferences a null part. THIEF and MONEY fall through to null.
			// With DETECT2, for example, the value comes from _detect.LiarId, which stays null
			// until setLiarList runs.
			switch (C.kPROJECT)
			{
				case C.PROJECT.DETECT:
				case C.PROJECT.DETECT2:
					return _detect.LiarId;
				case C.PROJECT.SUMATORI:
					return _sumatori.LiarId;
			}
			return null;
		}
	}

	/// <summary>新ウソつきパートの人物リスト</summary>
	public List<csSumatoriLiarInfo.Liar> NewLiarList
	{
		get
		{
			// Only the Sumatori part keeps the csSumatoriLiarInfo.Liar list, filled by the
			// two-argument setLiarList. Every other value returns null here, DETECT included.
			if (C.kPROJECT == C.PROJECT.SUMATORI)
			{
				return _sumatori.NewLiarList;
			}
			return null;
		}
	}

	/// <summary>ウソつきパートの人物リスト</summary>
	public List<csStoryResultLiarInfo> LiarList
	{
		get
		{
			// Returns the list reference held by the part, not a copy, so changes made through it
			// change the stored data.
			switch (C.kPROJECT)
			{
				case C.PROJECT.DETECT:
				case C.PROJECT.DETECT2:
					return _detect.LiarList;
				case C.PROJECT.SUMATORI:
					return _sumatori.LiarList;
			}
			return null;
		}
	}

	/// <summary>ウソつきパートのチャット1行目リスト</summary>
	public List<csStoryResultSpeechInfo> SpeechList
	{
		get
		{
			switch (C.kPROJECT)
			{
				case C.PROJECT.DETECT:
				case C.PROJECT.DETECT2:
					return _detect.SpeechList;
				case C.PROJECT.SUMATORI:
					return _sumatori.SpeechList;
			}
			return null;
		}
	}

	/// <summary>選択したウソつきパート結果</summary>
	public csStoryResultLiarInfo SelectedLiar
	{
		get
		{
			// Null until selectLiar has run on the matching part, and always null for THIEF and
			// MONEY.
			switch (C.kPROJECT)
			{
				case C.PROJECT.DETECT:
				case C.PROJECT.DETECT2:
					return _detect.SelectedLiar;
				case C.PROJECT.SUMATORI:
					return _sumatori.SelectedLiar;
			}
			return null;
		}
	}

	/// <summary>選択したウソつきパート発言</summary>
	public string SelectedResult
	{
		get
		{
			// Returns the string recorded by setLiarSelectResult. The point passed with it goes
			// into the part's _addPt and is not returned here.
			switch (C.kPROJECT)
			{
				case C.PROJECT.DETECT:
				case C.PROJECT.DETECT2:
					return _detect.SelectedResult;
				case C.PROJECT.SUMATORI:
					return _sumatori.SelectedResult;
			}
			return null;
		}
	}

	//============================================================
	// メソッド
	//============================================================
	/// <summary>
	/// 嘘つき一覧リストセット
	/// </summary>
	/// <param name="liarId"></param>
	/// <param name="liarList"></param>
	/// <param name="speechList"></param>
	public void setLiarList(string liarId, List<csStoryResultLiarInfo> liarList, List<csStoryResultSpeechInfo> speechList)
	{
		// Forwards to whichever liar-capable part exists; for THIEF and MONEY the call is dropped.
		// The lists are stored by reference, not copied.
		switch (C.kPROJECT)
		{
			case C.PROJECT.DETECT:
			case C.PROJECT.DETECT2:
				_detect.setLiarList(liarId, liarList, speechList);
				break;
			case C.PROJECT.SUMATORI:
				_sumatori.setLiarList(liarId, liarList, speechList);
				break;
		}
	}

	/// <summary>
	/// 新嘘つき一覧リストセット
	/// </summary>
	/// <param name="liarId"></param>
	/// <param name="liarList"></param>
	public void setLiarList(string liarId, List<csSumatoriLiarInfo.Liar> liarList)
	{
		// Only the Sumatori part has this overload. It also overwrites the liar id, so a later
		// call of the three-argument overload replaces that id again but leaves _newLiarList as it
		// was.
		if (C.kPROJECT == C.PROJECT.SUMATORI)
		{
			_sumatori.setLiarList(liarId, liarList);
		}
	}

	/// <summary>
	/// 嘘つきを選択したリザルト選択セット
	/// </summary>
	/// <param name="liar"></param>
	public void selectLiar(csStoryResultLiarInfo liar)
	{
		// Stores the chosen entry by reference. Nothing checks that it comes from the list given
		// to setLiarList.
		switch (C.kPROJECT)
		{
			case C.PROJECT.DETECT:
			case C.PROJECT.DETECT2:
				_detect.selectLiar(liar);
				break;
			case C.PROJECT.SUMATORI:
				_sumatori.selectLiar(liar);
				break;
		}
	}

	/// <summary>
	/// 嘘つきを選択したリザルト結果セット
	/// </summary>
	/// <param name="result"></param>
	/// <param name="point"></param>
	public void setLiarSelectResult(string result, int point)
	{
		// For Detect, point overwrites the same field that setResultData writes, so the order of
		// these two calls decides AddPT.
		switch (C.kPROJECT)
		{
			case C.PROJECT.DETECT:
			case C.PROJECT.DETECT2:
				_detect.setLiarSelectResult(result, point);
				break;
			case C.PROJECT.SUMATORI:
				_sumatori.setLiarSelectResult(result, point);
				break;
		}
	}

	public void setSubResultData(int prevIcPt, int afterIcPt)
	{
	}

	/// <summary>
	/// 盗賊BADEND分岐用データ
	/// </summary>
	public class Thief
	{
		//============================================================
		// メンバ変数
		//============================================================
		/** シーズン終了リザルトかどうか */
		private bool _isSeasenEndPage = false;

		/** 推理パート1回目かどうか */
		private bool _isFirstResult = false;

		/** ストーリーの最終ステージかどうか */
		private bool _isLastStory = false;

		/// <summary>BADEND数</summary>
		private int _clearCount;

		/** ミッション閲覧情報 */
		private string _missionReviewIdx;

		/** ミッション SNS設定情報*/
		private string _missionSnsIdx;

		/** 留意点リザルトリスト */
		private List<DoubtResult> _listDoubtResult = new List<DoubtResult>();

		/** リザルト→次画面遷移へ渡すデータリスト */
		private List<ThiefStageData> _listStageData = new List<ThiefStageData>(); 

		//============================================================
		// プロパティ
		//============================================================
		public List<DoubtResult> ListDoubtResult { get { return _listDoubtResult; } }
		/// <summary>
		/// The list starts empty, never null, and is filled only by addOpenSSMasterId.
		/// </summary>
		public List<ThiefStageData> ListStageData { get { return _listStageData; } }
		public bool IsSeasonEndPage { get { return _isSeasenEndPage; } }
		public bool IsFirstResult { get { return _isFirstResult; } }
		public bool IsLastStory { get { return _isLastStory; } }
		/// <summary>
		/// Stays 0 until setSeasonEndData runs, which also sets IsSeasonEndPage.
		/// </summary>
		public int ClearCount { get { return _clearCount; } }
		public string MissionReviewIdx { get { return _missionReviewIdx; } }
		/// <summary>
		/// True only for a non-empty id other than "0". Null, "" and "0" all mean no review, while
		/// "3" means one exists. The comparison is exact, so "00" counts as set.
		/// </summary>
		public bool IsMissionReview {get { return !string.IsNullOrEmpty(_missionReviewIdx) && !_missionReviewIdx.Equals("0"); } }
		public string MissionSnsIdx { get { return _missionSnsIdx; } }
		/// <summary>
		/// Uses the same rule as IsMissionReview, applied to the SNS id.
		/// </summary>
		public bool IsMissionSns {get { return !string.IsNullOrEmpty(_missionSnsIdx) && !_missionSnsIdx.Equals("0"); } }

		//============================================================
		// メソッド	
		//============================================================
		/// <summary>
		/// 推理パート1回目かどうか設定
		/// </summary>
		/// <param name="isFirstResult"></param>
		public void setIsFirstResult(bool isFirstResult)
		{
			_isFirstResult = isFirstResult;
		}
		
		/// <summary>
		/// シーズンリザルト用データセット
		/// </summary>
		/// <param name="clearCount"></param>
		public void setSeasonEndData(int clearCount)
		{
			// This is the only place the flag changes, and it only becomes true; once marked, an
			// instance stays a season-end result.
			_isSeasenEndPage = true;
			_clearCount = clearCount;
		}
		
		/// <summary>
		/// 留意点リザルトデータ 1項目ぶんのデータセット
		/// </summary>
		/// <param name="result"></param>
		/// <param name="addCoin"></param>
		public void addDoubtResultData(string result, string addCoin)
		{
			// Each call appends a new entry, so duplicates are kept and the list follows call
			// order.
			DoubtResult d = new DoubtResult();
			d.setData(result, addCoin);
			_listDoubtResult.Add(d);
		}

		/// <summary>
		/// ストーリーの最終ステージフラグを設定
		/// </summary>
		/// <param name="isLast"></param>
		public void setLastStory(bool isLast)
		{
			_isLastStory = isLast;
		}
		
		/// <summary>
		/// ミッション情報を設定
		/// </summary>
		/// <param name="missionReviewIdx"></param>
		/// <param name="missionSnsIdx"></param>
		public void setMissionData(string missionReviewIdx, string missionSnsIdx)
		{
			// Both ids are stored as given; IsMissionReview and IsMissionSns interpret them.
			_missionReviewIdx = missionReviewIdx;
			_missionSnsIdx = missionSnsIdx;
		}

		/// <summary> 
		/// スチール枠を開放するための SSMasterID を登録する
		/// </summary>
		public void addOpenSSMasterId( string sceStageId )
		{
			// Only ids whose lookup returns data are added, and an unknown id is skipped without
			// error. ListStageData can therefore be shorter than the number of calls.
			ThiefStageData data = C.GM().StrMgr.SceStage.getThiefStageData( sceStageId );
			if ( data != null )
			{
				_listStageData.Add( data );
			}
		}
		

		/// <summary>
		/// 留意点リザルトデータ
		/// </summary>
		public class DoubtResult
		{
			//============================================================
			// メンバ変数
			//============================================================
			private bool _isPerfect = false;
			private int _addCoin = 0;

			//============================================================
			// プロパティ
			//============================================================
			/// <summary>パーフェクトを取得しているかどうか</summary>
			public bool IsPerfect { get { return _isPerfect; } }
			/// <summary>獲得コイン数</summary>
			public int AddCoin { get { return _addCoin; } }

			//============================================================
			// メソッド
			//============================================================
			public void setData(string result, string addCoin)
			{
				// result must be non-null because Equals is called on it. The match is
				// case-sensitive, so only the exact lowercase text sets IsPerfect.
				_isPerfect = result.Equals("perfect");
				_addCoin = csAssistFunc.ToInt(addCoin);
				// Any negative value from csAssistFunc.ToInt is raised to 0, so AddCoin is never
				// negative: -5 becomes 0, while 12 stays 12.
				if (_addCoin < 0)
				{
					_addCoin = 0;
				}
			}
		}
	}


	/// <summary>
	/// マネーのストーリーパート用データ
	/// </summary>
	public class Money
	{
		/// <summary>
		/// クリア状態タイプ
		/// </summary>
		public enum ClearType
		{
			/// <summary>通常ENDを読んでいる</summary>
			Normal = 0,
			/// <summary>GンEを見ています</summary>
			GMGE = 1,
			/// <summary>すべてのGood見てます</summary>
			GOODALL = 2,
			/// <summary>3種クリア</summary>
			ALLEND = 3,
			/// <summary>NoEF</summary>
			NOEF = 4,
		}


		// マップへ戻ってきたときに使用するデータ
		/** 直前プレイしていたSceneMasterId */
		private string _prevScenemasterId;
		/** 終了状態タイプ*/
		private csStoryDatasMoney.EndType _endType;
		/** 終了演出ファイル名 */
		private string _endAnimationFile;
		/** 終了演出 */
		private string _endAnimation;
		/** 終了演出のSE */
		private string _endAnimationSe;
		/** 全終了演出ファイル名 */
		private string _allEndAnimationFile;
		/** 全終了演出 */
		private string _allEndAnimation;
		/** 説明表示文字列 */
		private string _contentAdvice;
		/// <summary>
		/// Screen position paired with _contentAdvice, taken from advicePosX and advicePosY in
		/// setData.
		/// </summary>
		private int _contentPosX;
		private int _contentPosY;
		/** 説明画像名 */
		private string _imgAdvice;
		/** 説明画像表示位置 */
		private int _imgPosX;
		private int _imgPosY;
		/** 説明画像背景名 */
		private string _imgAdviceBG;

		//リザルトのクリア情報
		private ClearType _clearFlag;					//クリア状態（コード）
		/// <summary>
		/// Stored exactly as passed to setData; unlike _clearFlag, it is not derived from a code.
		/// </summary>
		private bool _isClearItem;

		private string _clearItemTitle;					//コンプリート報酬名称
		private string _clearItemMessage;				//コンプリート報酬の演出に使用するクリア演出名称

		/** リザルトマップ用終了演出、クリア情報 */
		private csStoryMapMoneySwapData.ClearInfo _clearInfo = new csStoryMapMoneySwapData.ClearInfo();

		//============================================================
		// プロパティ
		//============================================================
		public string PrevSceneMasterId { get { return _prevScenemasterId; } }
		public csStoryDatasMoney.EndType SceEndType { get { return _endType; } }
		public string EndAnimationFile { get { return _endAnimationFile; } }
		public string EndAnimationSE { get { return _endAnimationSe; } }
		public string EndAnimation { get { return _endAnimation; } }
		public string AllEndAnimationFile { get { return _allEndAnimationFile; } }
		public string AllEndAnimation { get { return _allEndAnimation; } }
		public string ContentAdvice { get { return _contentAdvice; } }
		public int ContentPosX { get { return _contentPosX; } }
		public int ContentPosY { get { return _contentPosY; } }
		public string ImgAdvice { get { return _imgAdvice; } }
		public int ImagePosX { get { return _imgPosX; } }
		public int ImagePosY { get { return _imgPosY; } }
		public string ImgAdviceBG { get { return _imgAdviceBG; } }
		public ClearType ClearFlag { get { return _clearFlag; } }
		public bool isClearItem { get { return _isClearItem; } }
		public string ClearItemTitle { get { return _clearItemTitle; } }
		public string ClearItemMessage { get { return _clearItemMessage; } }
		/// <summary>
		/// _clearInfo is created with the instance and setData never replaces it, so ClearInfoData
		/// is never null. It must be filled through its own setData or copyData.
		/// </summary>
		public csStoryMapMoneySwapData.ClearInfo ClearInfoData { get { return _clearInfo; } }

		/// <summary>
		/// Overwrites every field except _clearInfo in one call. There is no partial update, so
		/// callers pass all values even when only some change.
		/// </summary>
		public void setData(string prevSceneMasterId, csStoryDatasMoney.EndType endType, string endAniFile, string endAni, string endSe, string strAdvice, int advicePosX, int advicePosY, string imgAdvice, int imgPosX, int imgPosY, string imgAdviceBG, string clearFlag, bool isClearItem, string clearItemTitle, string clearItemMessage, string allEndAniFile, string allEndAni)
		{
			_prevScenemasterId = prevSceneMasterId;
			_endType = endType;
			_endAnimationFile = endAniFile;
			_endAnimation = endAni;
			_endAnimationSe = endSe;
			_contentAdvice = strAdvice;
			_contentPosX = advicePosX;
			_contentPosY = advicePosY;
			_imgAdvice = imgAdvice;
			_imgPosX = imgPosX;
			_imgPosY = imgPosY;
			_imgAdviceBG = imgAdviceBG;
			
			// Matching is exact and case-sensitive, so "EM" gives GMGE but "em" does not.
			switch (clearFlag)
			{
				case "NR" : _clearFlag = ClearType.Normal; break;
				case "EM" : _clearFlag = ClearType.GMGE; break;
				case "AC" : _clearFlag = ClearType.GOODALL; break;
				case "ED" : _clearFlag = ClearType.ALLEND; break;
				case "XX" : _clearFlag = ClearType.NOEF; break;
				// Any other code, null included, falls back to Normal, so afterwards an unknown
				// code cannot be told apart from "NR".
				default :_clearFlag = ClearType.Normal; break;
			}

			_isClearItem = isClearItem;
			_clearItemTitle = clearItemTitle;
			_clearItemMessage = clearItemMessage;
			_allEndAnimationFile = allEndAniFile;
			_allEndAnimation = allEndAni;
		}
	}

	/// <summary>
	/// ディテクトのストーリーパート用データ
	/// </summary>
	public class Detect
	{
		//============================================================
		// メンバ変数
		//============================================================
		/** クリア状態 */
		private string _clearType;
		/** クリア時Pt */
		private int _curPt;
		/** クリアで取得したPt */
		private int _addPt;
		/** 現在レベル */
		private int _curLev;
		/** 増えたレベル */
		private int _addLev;
		/** クリアしたステージ */
		private string _stageId;
		/** 再捜査(バッドエンドから)かどうか */
		private bool _isReinvestigationFromBad = false;
		/** ウソつき特定(バッドエンドから)かどうか */
		private bool _isLiarsFromBad = false;
		/** ウソつきのID */
		private string _liarId;
		/** ウソつきパートの人物は一覧 */
		private List<csStoryResultLiarInfo> _liarList;
		/** ウソつきパートのチャット1行目はリスト */
		private List<csStoryResultSpeechInfo> _speechList;
		/** 選択した嘘つきパート結果 */
		private csStoryResultLiarInfo _selectedLiar;
		/** 選択した嘘つきパート発言 */
		private string _selectedResult;
		/** ノーマルモード時の該当ステージの選択結果一覧リスト */
		private List<ResultStageData> _resultStageList;
		/** 再挑戦した場合の必要Hp */
		private int _needRetryHp;
		/** 再調査に再チャレンジする場合はtrue. 差し戻し、BAD_ENDを問わず */
		private bool _isRetryToReinvestigation;
		/** おすすめコイン情報 */
		private csRecommandCoinDetectInfo _recommandInfo;
		
		//============================================================
		// プロパティ
		//============================================================
		public int AddPT { get { return _addPt; } }
		public int CurPT { get { return _curPt; } }
		public int AddLevel { get { return _addLev; } }
		public int CurLevel { get { return _curLev; } }
		public string StageID { get { return _stageId; } }
		public string LiarId { get { return _liarId; } }
		public List<csStoryResultLiarInfo> LiarList { get { return _liarList; } }
		public List<csStoryResultSpeechInfo> SpeechList { get { return _speechList; } }
		public csStoryResultLiarInfo SelectedLiar { get { return _selectedLiar; } }
		public string SelectedResult { get { return _selectedResult; } }
		public List<ResultStageData> ResultStageList { get { return _resultStageList; } }
		public int NeedRetryHp { get { return _needRetryHp; } }
		public bool IsRetryToReinvestigation { get { return _isRetryToReinvestigation; } }
		public bool IsReinvestigationFromBad { get { return _isReinvestigationFromBad; } }
		public bool IsLiarsFromBad { get { return _isLiarsFromBad; } }
		public csRecommandCoinDetectInfo RecommandInfo { get { return _recommandInfo; } }
		
		//============================================================
		// メソッド 
		//============================================================
		/// <summary>
		/// リザルトデータセット
		/// </summary>
		public void setResultData( string stageId, int addPt, int curPt, int addLev, int curLev, 
		                          List<ResultStageData> list, int needRetryHp,
		                          bool isRetryToReinvestigation, csRecommandCoinDetectInfo recommandInfo)
		{
			// Sets the stage and progress values together. The liar data and bad-end flags are
			// left untouched, so they survive a later call.
			_stageId = stageId;
			_addPt = addPt;
			_curPt = curPt;
			_addLev = addLev;
			_curLev = curLev;

			// The list and the recommend info are kept by reference, not copied.
			_resultStageList = list;
			_needRetryHp = needRetryHp;
			_isRetryToReinvestigation = isRetryToReinvestigation;
			_recommandInfo = recommandInfo;
		}

		/// <summary>
		/// 嘘つき一覧リストセット
		/// </summary>
		/// <param name="liarId"></param>
		/// <param name="liarList"></param>
		/// <param name="speechList"></param>
		public void setLiarList(string liarId, List<csStoryResultLiarInfo> liarList, List<csStoryResultSpeechInfo> speechList)
		{
			// All three values are replaced together; passing null clears the matching property.
			_liarId = liarId;
			_liarList = liarList;
			_speechList = speechList;
		}

		/// <summary>
		/// 嘘つきを選択したリザルト選択セット
		/// </summary>
		/// <param name="liar"></param>
		public void selectLiar(csStoryResultLiarInfo liar)
		{
			_selectedLiar = liar;
		}

		/// <summary>
		/// 嘘つきを選択したリザルト結果セット
		/// </summary>
		/// <param name="result"></param>
		public void setLiarSelectResult(string result, int point)
		{
			// point replaces _addPt, so AddPT ends up with whichever of setResultData and this
			// method ran last.
			_selectedResult = result;
			_addPt = point;
		}

		/// <summary>
		/// 再捜査ステージID設定
		/// </summary>
		/// <param name="stageId"></param>
		public void setReinvestigationStageId(string stageId)
		{
			// Changes only StageID; unlike setReinvestigationFromBadend, it leaves
			// IsReinvestigationFromBad as it was.
			_stageId = stageId;
		}

		/// <summary>
		/// 嘘つき特定ステージID設定
		/// </summary>
		/// <param name="stageId"></param>
		public void setLiartStageId(string stageId)
		{
			_stageId = stageId;
		}

		/// <summary>
		/// 再調査ステージID設定(badendから)
		/// </summary>
		/// <param name="stageId"></param>
		public void setReinvestigationFromBadend(string stageId)
		{
			// Sets the stage and the bad-end flag together. The flag can only become true, and
			// nothing here clears it.
			_stageId = stageId;
			_isReinvestigationFromBad = true;
		}

		/// <summary>
		/// ウソつき特定(badendから)かどうかトリガーを有効化する
		/// </summary>
		public void setIsLiarsFromBad()
		{
			// A one-way switch: IsLiarsFromBad stays true for the rest of this instance's life.
			_isLiarsFromBad = true;
		}
	}

	/// <summary>
	/// 数え屋ストーリーパート用データ
	/// </summary>
	public class Sumatori
	{
		//============================================================
		// メンバ変数
		//============================================================
		/// <summary>クリアしたステージID</summary>
		private string _stageId;
		/// <summary>ウソつきID</summary>
		private string _liarId;
		/// <summary>クリアでアンロックされるストーリーの情報リスト</summary>
		private List<UnlockASData> _unlockASDataList;
		/// <summary>ウソつきパートの人物リスト</summary>
		private List<csStoryResultLiarInfo> _liarList;
		/// <summary>新ウソつきパートの人物リスト</summary>
		private List<csSumatoriLiarInfo.Liar> _newLiarList;
        /// <summary>ウソつきパートのチャット1行目リスト</summary>
		private List<csStoryResultSpeechInfo> _speechList;
		/// <summary>選択したウソつきパート結果</summary>
		private csStoryResultLiarInfo _selectedLiar;
		/// <summary>選択したウソつきパート発言</summary>
		private string _selectedResult;
		/** リザルト表示加算ポイント */
		private int _addPt = 0;

        //============================================================
        // メンバ変数
        //============================================================
        /** ストーリータイプ */
        private StoryType _storyType;
        /** 次問フラグ */
        private bool _isNextQuiz;
        /** 問題プレイ回数 */
        private int _quizPlayCount;

		//============================================================
		// プロパティ
		//============================================================
		public string StageId { get { return _stageId; } }
		/// <summary>
		/// The only read-write property in this part; callers may change the story type at any
		/// time, independent of setResultData.
		/// </summary>
		public StoryType SceStoryType
		{
			get { return _storyType; }
			set { _storyType = value; }
		}
		public bool IsNextQuiz { get { return _isNextQuiz; } }
		public int QuizPlayCount { get { return _quizPlayCount; } }

		//============================================================
		/// <summary>
		/// リザルトデータセット
		/// </summary>
		/// <param name="stageId"></param>
		/// <param name="unlockASDataList"></param>
		public void setResultData(string stageId, bool isNextQuiz, int quizPlayCount, List<UnlockASData> unlockASDataList = null )
		{
			// unlockASDataList defaults to null, so UnlockASDataList is null, not empty, when no
			// list is passed. Callers must check it before iterating.
			_stageId = stageId;
			_unlockASDataList = unlockASDataList;

            _isNextQuiz = isNextQuiz;
            _quizPlayCount = quizPlayCount;
		}

		/// <summary>
		/// 嘘つき一覧リストセット
		/// </summary>
		/// <param name="liarId"></param>
		/// <param name="liarList"></param>
		/// <param name="speechList"></param>
		public void setLiarList(string liarId, List<csStoryResultLiarInfo> liarList, List<csStoryResultSpeechInfo> speechList)
		{
			_liarId = liarId;
			_liarList = liarList;
			_speechList = speechList;
		}

		/// <summary>
		/// Stores the new-format list in _newLiarList and leaves _liarList and _speechList as they
		/// were. Both overloads write _liarId, so the last call decides LiarId.
		/// </summary>
		public void setLiarList(string liarId, List<csSumatoriLiarInfo.Liar> liarList)
		{
			_liarId = liarId;
			_newLiarList = liarList;
		}

		/// <summary>
		/// 嘘つきを選択したリザルト選択セット
		/// </summary>
		/// <param name="liar"></param>
		public void selectLiar(csStoryResultLiarInfo liar)
		{
			_selectedLiar = liar;
		}

		/// <summary>
		/// 嘘つきを選択したリザルト結果セット
		/// </summary>
		/// <param name="result"></param>
		public void setLiarSelectResult(string result, int point)
		{
			_selectedResult = result;
			_addPt = point;
		}

		/// <summary>
		/// 嘘つき特定ステージID設定
		/// </summary>
		/// <param name="stageId"></param>
		public void setLiartStageId(string stageId)
		{
			// Changes only StageId; the other result values stay as setResultData left them.
			_stageId = stageId;
		}

		/// <summary>
		/// Returns the id from whichever setLiarList overload was called last, or null if neither
		/// ran.
		/// </summary>
		public string LiarId { get { return _liarId; } }
		public List<UnlockASData> UnlockASDataList { get { return _unlockASDataList; } }
		public List<csStoryResultLiarInfo> LiarList { get { return _liarList; } }
		public List<csSumatoriLiarInfo.Liar> NewLiarList { get { return _newLiarList; } }
		public List<csStoryResultSpeechInfo> SpeechList { get { return _speechList; } }
		public csStoryResultLiarInfo SelectedLiar { get { return _selectedLiar; } }
		public string SelectedResult { get { return _selectedResult; } }

		/// <summary>ストーリーリザルト用アンロック情報リスト</summary>
		[System.Serializable]
		public class UnlockASDataWrapper
		{
			/// <summary>
			/// This class and UnlockASData are marked [System.Serializable] with public fields,
			/// which Unity's serializer matches by field name. Renaming as_unlock_list or the
			/// UnlockASData fields changes which serialized data they receive.
			/// </summary>
			public UnlockASData[] as_unlock_list;
		}
		/// <summary>ストーリーリザルト用アンロック情報</summary>
		[System.Serializable]
		public class UnlockASData
		{
			/// <summary>アンロックされたストーリーのストーリーマスタID</summary>
			public string	unlock_sce_master_id;
			/// <summary>アンロックされたストーリーのステージID</summary>
			public string	unlock_sce_stage_id;
		}
	}
}
