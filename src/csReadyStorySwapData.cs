/*
 * Carries data for the story ready scene, split into nested holders per project variant; each
 * holder keeps its own titles and ids, filled through setData. Field initializers compare
 * C.kPROJECT with the project values, so at most one of the Money, Detect and Thief holders exists
 * in a build and the others stay null. When the project is SUMATORI, the Detect holder is the one
 * used. Callers must null-check any property that does not match the running project.
 */
using UnityEngine;

public class csReadyStorySwapData : csSceneSwapData
{
	public class Thief
	{
		private string _stageId;
		private string _stageTitle;
		private string _stageSubTitle;

		public string StageId
		{
			get{ return _stageId; }
		}

		public string StageTitle
		{
			get{ return _stageTitle; }
		}

		public string StageSubTitle
		{
			get{ return _stageSubTitle; }
		}

		public void setData(string stageId, string stageTitle, string stageSubTitle)
		{
			_stageId 		= stageId;
			_stageTitle 	= stageTitle;
			_stageSubTitle 	= stageSubTitle;
		}
	}

	public class Money
	{
		private int _needHp;
		private int _sceneThumbnailVer;
		private bool _isNoBtn;

		private string _sceMasterId			= string.Empty;
		private string _stageTitle			= string.Empty;
		private string _stageSubTitle		= string.Empty;
		private string _sceneSubTitle		= string.Empty;
		private string _sceneThumbnail		= string.Empty;
		private string _sceneThumbnailUrl 	= string.Empty;

		/// <summary>
		/// Created eagerly with each Money, so ClearInfoData is never null, and setData leaves it
		/// untouched.
		/// </summary>
		private csStoryMapMoneySwapData.ClearInfo _clearInfo = new csStoryMapMoneySwapData.ClearInfo();

		#region Properties

		public string SceMasterId
		{
			get{ return _sceMasterId; }
		}

		public string StageTitle
		{
			get{ return _stageTitle; }
		}

		public string StageSubTitle
		{
			get{ return _stageSubTitle; }
		}

		public int NeedHp
		{
			get{ return _needHp; }
		}
		
		public string SceneSubTitle
		{
			get{ return _sceneSubTitle; }
		}

		public string SceneThumbnail 
		{
			get { return _sceneThumbnail; }
		}

		public string SceneThumbnailUrl 
		{
			get { return _sceneThumbnailUrl; }
		}

		public int SceneThumbnailVer 
		{
			get { return _sceneThumbnailVer; }
		}

		public csStoryMapMoneySwapData.ClearInfo ClearInfoData 
		{
			get { return _clearInfo; }
		}

		public bool IsNoBtn
		{
			get{ return _isNoBtn; }
		}
		#endregion

		/// <summary>
		/// Replaces every text and number field in one call; the clear info and the button flag are
		/// left as they were.
		/// </summary>
		public void setData(
			string sceMasterId, 
			int needHp,
			string stageTitle, 
			string stageSubTitle, 
			string sceneSubTitle, 
			string sceneThumbnail, 
			string thumbnailUrl, 
			int thumbnailVer)
		{
			_sceMasterId		= sceMasterId;
			_needHp 			= needHp;
			_stageTitle			= stageTitle;
			_sceneSubTitle		= sceneSubTitle;
			_stageSubTitle		= stageSubTitle;
			_sceneThumbnail		= sceneThumbnail;
			_sceneThumbnailUrl	= thumbnailUrl;
			_sceneThumbnailVer	= thumbnailVer;
		}

		/// <summary>
		/// Stores isFirstPlay directly as the IsNoBtn flag, so a first play reads back as true.
		/// </summary>
		public void setReadyType(bool isFirstPlay)
		{
			_isNoBtn = isFirstPlay;
		}
	}

	public class Detect
	{
		private string	_groupId	= string.Empty;
		private string	_title		= string.Empty;

		#region Properties

		public string GroupId 
		{
			get { return _groupId; }
		}

		public string Title
		{
			get{ return _title; }
		}
		#endregion Properties


		#region Methods
		public void setData(string groupId, string title)
		{
			_groupId	= groupId;
			_title		= title;
		}
		#endregion Methods
	}

	public class Sumatori
	{
		private string	_groupId	= string.Empty;
		private string	_title		= string.Empty;

		#region Properties

		public string GroupId 
		{
			get { return _groupId; }
		}

		public string Title
		{
			get{ return _title; }
		}
		#endregion Properties


		#region Methods
		public void setData(string groupId, string title)
		{
			_groupId	= groupId;
			_title		= title;
		}
		#endregion Methods
	}


	/// <summary>
	/// Built only when C.kPROJECT equals MONEY; for any other value MoneyData returns null.
	/// </summary>
	private Money	_money = C.kPROJECT != C.PROJECT.MONEY ? null : new Money();
	/// <summary>
	/// DETECT, DETECT2 and SUMATORI all share this Detect holder; any other value leaves it null.
	/// </summary>
	private Detect	_detect = (C.kPROJECT != C.PROJECT.DETECT && C.kPROJECT != C.PROJECT.DETECT2 && C.kPROJECT != C.PROJECT.SUMATORI) ? null : new Detect();
	/// <summary>
	/// Exists only for THIEF; otherwise ThiefData is null.
	/// </summary>
	private Thief	_thief = C.kPROJECT != C.PROJECT.THIEF ? null : new Thief();

	#region Properties

	public Money MoneyData
	{
		get{ return _money; }
	}

	public Detect DetectData
	{
		get{ return _detect; }
	}

	public Thief ThiefData
	{
		get{ return _thief; }
	}
	#endregion Properties


	#region Methods
	/// <summary>
	/// Passes the scene fields to the base; the field initializers have already chosen the holders
	/// before this body runs.
	/// </summary>
	public csReadyStorySwapData(csGameManager.SceneState prev, byte initType, byte prevInitType) : base(prev, initType, prevInitType) {}
	#endregion Methods
}
