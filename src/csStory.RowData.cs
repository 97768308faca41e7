using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// シナリオ制御クラス（列挙と行データ）
/// </summary>
public partial class csStory : csSceneBase
{
	/// <summary>
	/// Message frame of a row. SceneData.frame holds the value (its number, or its name when the
	/// scenario gives one).
	/// </summary>
	public enum FrameType
	{
		NORMAL = 0,
		OPACITY_NORMAL,
		NOTARGET,
		NOTARGET_ICON,
		OPACITY_NOTARGET,
		OPACITY_NOTARGET_ICON,
		TWIN01,
		TWIN02,
		OPACITY_TWIN01,
		OPACITY_TWIN02,
		NOTARGET_TWIN01_ICON,
		NOTARGET_TWIN02_ICON,
		OPACITY_NOTARGET_TWIN01_ICON,
		OPACITY_NOTARGET_TWIN02_ICON,
		MIND1,
		MIND2,
		MIND3,
		MIND4,
		MIND5,
		MIND6,
		OPACITY_MIND1,
		OPACITY_MIND2,
		OPACITY_MIND5,
		OPACITY_MIND6,
		PHONE,
		PHONE_ICON,
		OPACITY_PHONE,
		OPACITY_PHONE_ICON,
		SURPRISE,
		OPACITY_SURPRISE,
		OPACITY_BIG,
		OPACITY_BIG_NOTARGET,
		OPACITY_BIG_NOTARGET_ICON,
		OPACITY_IMITATIVE,
		OPACITY_LONG_ARROW_UP,
		OPACITY_LONG_ARROW_DOWN,
		NARRATION,
		ONLYLABEL,
		OLD_STYLE,
		OLD_STYLE_CENTER,
		OLD_STYLE_CENTER_LEFT,
		H_NORMAL,
		H_NORMAL_LEFT,
		H_ONLYLABEL,
		H_ONLYLABEL_CENTER,
		H_ONLYLABEL_CENTER_LEFT,
		H_ONLYLABEL_CENTER_CENTER_LEFT,
		TUTO_DETECT,
	}

	/// <summary>
	/// How a row advances. SceneData.controller holds the value.
	/// </summary>
	public enum ControllType
	{
		NORMAL = 0,
		SET_DATA,
		AUTOPLAY,
		AUTOPLAY_DISABLE_TOUCH,
		ADD_MESSAGE,
		ADD_MESSAGE_DOUBT_FAIL,
		ADD_SKIP_MESSAGE_START,
		ADD_SKIP_MESSAGE_END,
		DELETE_PREV_MESSAGE,
		WAIT_CAM,
		WAIT_CAM_AUTOPLAY,
		WAIT_CAM_AUTOPLAY_NODELAY,
		WAIT_BTN1,
		WAIT_BG1,
		WAIT_BG2,
		WAIT_EF_BG1,
		WAIT_EF_BG2,
		WAIT_EF_CG1,
		WAIT_EF_CG2,
		WAIT_EF_CG3,
		WAIT_EF_CG4,
		WAIT_EF_F1,
		WAIT_EF_F2,
		WAIT_EF_F3,
		WAIT_IMG1,
		WAIT_IMG2,
		WAIT_IMG3,
		WAIT_IMG4,
		WAIT_IMG5,
		WAIT_IMG6,
		WAIT_IMG7,
		WAIT_BG1_AUTOPLAY,
		WAIT_BG2_AUTOPLAY,
		WAIT_EF_BG1_AUTOPLAY,
		WAIT_EF_BG2_AUTOPLAY,
		WAIT_EF_CG1_AUTOPLAY,
		WAIT_EF_CG2_AUTOPLAY,
		WAIT_EF_CG3_AUTOPLAY,
		WAIT_EF_CG4_AUTOPLAY,
		WAIT_EF_F1_AUTOPLAY,
		WAIT_EF_F2_AUTOPLAY,
		WAIT_EF_F3_AUTOPLAY,
		WAIT_IMG1_AUTOPLAY,
		WAIT_IMG2_AUTOPLAY,
		WAIT_IMG3_AUTOPLAY,
		WAIT_IMG4_AUTOPLAY,
		WAIT_IMG5_AUTOPLAY,
		WAIT_IMG6_AUTOPLAY,
		WAIT_IMG7_AUTOPLAY,
	}

	/// <summary>
	/// Kind of page a row is. SceneData.page holds a code ("P", "Q", "S", "SD", "SR", "SS", "D",
	/// "DG") or the name.
	/// </summary>
	public enum PageType
	{
		NONE = 0,
		PLAY,
		QUIT,
		SELECT,
		SELECT_ROUTE,
		SELECT_DOUBT,
		DOUBT,
		DOUBT_GROUP_RESULT,
	}

	public enum PlayType
	{
		NONE = 0,
		PLAY,
		FINISH,
	}

	/// <summary>
	/// Drawing steps of one row, run from Update.
	/// </summary>
	public enum PLAY_PHASE
	{
		NONE = 0,
		STEP_01_PLAY_01,
		STEP_02_WAIT_CAM,
		STEP_03_PLAY_02,
		STEP_04_END,
	}

	/// <summary>
	/// The current scenario row, read from the scenario's SceneData list. setNextDataFromSceneData
	/// chooses the row that follows (the row's link, a jump, or the next one), and
	/// setCurrentDataFromSceneData reads it.
	/// </summary>
	public class RowData
	{
		/// <summary>
		/// One drawing order rule: FrontColumn is drawn just in front of TargetColumn.
		/// </summary>
		public class RowPriority
		{
			public string FrontColumn;
			public string TargetColumn;

			public RowPriority(string front, string target)
			{
				FrontColumn = front;
				TargetColumn = target;
			}
		}

		public const string kUSER_FIRST_NAME = "@first_name@";
		public const string kUSER_LAST_NAME = "@last_name@";

		private List<SceneData> _list = new List<SceneData>();
		private int _nextIndex = 0;
		private bool _isRead = false;

		public csStory Story;

		public SceneData.SpriteData[] Bg = new SceneData.SpriteData[0];
		public SceneData.SpriteData[] Img = new SceneData.SpriteData[0];
		public SceneData.SpriteData[] EfBg = new SceneData.SpriteData[0];
		public SceneData.SpriteData[] EfCg = new SceneData.SpriteData[0];
		public SceneData.SpriteData[] EfFront = new SceneData.SpriteData[0];
		public SceneData.SpriteData[] Btn = new SceneData.SpriteData[0];
		public SceneData.SpriteData[] Particles = new SceneData.SpriteData[0];
		public SceneData.SpriteData Heroine;

		public string Content = string.Empty;
		public string ContentSubCodes = string.Empty;
		public int FontSize = 40;
		public FrameType FrameType = FrameType.NORMAL;
		public string FrameColor = string.Empty;
		public Vector2 FramePosition = Vector2.zero;
		public bool IsHaveFramePosition;
		public bool IsRelativePosition;
		public bool IsCustomMouseFrame;
		public float MouthFrame = -1f;
		public string Situation = string.Empty;
		public string AnimationStr = string.Empty;
		public string ActionId = string.Empty;
		public string Link = string.Empty;
		public string SmallId = string.Empty;
		public string Sound = string.Empty;
		public string Bgm = string.Empty;
		public string Shader = string.Empty;
		public string Cam = string.Empty;
		public string Delay = string.Empty;

		public int UCharNo;
		public int UCharNo2;
		public int UImgNo;
		public int CntEnableContnetLength;

		public PageType Page = PageType.PLAY;
		public ControllType ControllType = ControllType.NORMAL;
		public int ViewType;
		public int Idx;
		public int CurrentIndex;
		public bool IsChangedContent = true;
		public bool IsHaveData;
		public bool IsNewRow;
		public bool IsVibe;

		public List<RowPriority> Priority = new List<RowPriority>();

		private List<string> _alphaColumns = new List<string>();
		private Dictionary<string, string> _translates = new Dictionary<string, string>();

		/// <summary>
		/// Index in the list of the last row; -1 for an empty list.
		/// </summary>
		public int MaxIndex
		{
			get { return _list.Count - 1; }
		}

		/// <summary>
		/// u_img_no 1..7 names a character slot (index 0..6); 100 is the heroine.
		/// </summary>
		public bool IsUImgNoIsIndex
		{
			get { return 1 <= UImgNo && UImgNo <= Img.Length; }
		}

		public int UImgNoToIndex
		{
			get { return UImgNo - 1; }
		}

		//---------------------------------
		// 行の移動
		//---------------------------------
		/// <summary>
		/// Starts a scenario: the next read gives its first row, or the bookmarked row (the
		/// scenario's siori idx) when the story was left there.
		/// </summary>
		public void setFirstRow(List<SceneData> list)
		{
			_list = list != null ? list : new List<SceneData>();
			_nextIndex = 0;
			SioriData siori = Story != null && Story.GetStoryDatas<csStoryDatas>() != null ? Story.GetStoryDatas<csStoryDatas>().getSioriData<SioriData>() : null;
			string sioriIdx = siori != null ? siori.sioriSceneIdx : null;
			// THIEF keeps the row read last in its stage's file (csStorySaveManagerThief); the server's bookmark comes first.
			csStorySaveManagerThief saved = Story != null ? Story.GetSaveManager<csStorySaveManagerThief>() : null;
			if (string.IsNullOrEmpty(sioriIdx) && saved != null)
			{
				string sceneId = Story.GetStoryDatas<csStoryDatas>().SceneMasterId;
				saved.SceneMasterId = sceneId;
				if (saved.load() && sceneId.Equals(saved.SceneMasterId))
				{
					sioriIdx = saved.Idx;
				}
			}
			if (!string.IsNullOrEmpty(sioriIdx))
			{
				int idx = csAssistFunc.ToInt(sioriIdx);
				_nextIndex = Mathf.Max(0, _list.FindIndex(x => x.idx == idx));
			}
			_isRead = false;
			CurrentIndex = 0;
			Page = PageType.PLAY;
			ControllType = ControllType.NORMAL;
			Content = string.Empty;
			IsHaveData = _list.Count > 0;
		}

		/// <summary>
		/// Swaps the list (a reloaded scenario) and keeps the position.
		/// </summary>
		public void setChangeRowList(List<SceneData> list)
		{
			_list = list != null ? list : new List<SceneData>();
			IsHaveData = CurrentIndex < _list.Count;
		}

		/// <summary>
		/// Chooses the row after the current one: its link (a small id) when it has one, else the
		/// next row. Before the first read the first row stays next.
		/// </summary>
		public void setNextDataFromSceneData()
		{
			if (!_isRead)
			{
				return;
			}
			int linked = -1;
			if (!string.IsNullOrEmpty(Link))
			{
				linked = findIndexOfSmallId(Link);
			}
			_nextIndex = linked >= 0 ? linked : CurrentIndex + 1;
		}

		/// <summary>
		/// Makes the row with that small id the next one (a choice's link).
		/// </summary>
		public void setJumpNextSmallId(string smallId)
		{
			int index = findIndexOfSmallId(smallId);
			if (index >= 0)
			{
				_nextIndex = index;
			}
		}

		/// <summary>
		/// Makes the row at that list index the next one.
		/// </summary>
		public void setJumpNextIndex(int index)
		{
			_nextIndex = Mathf.Clamp(index, 0, _list.Count);
		}

		/// <summary>
		/// Reads the next row into this object. Past the last row IsHaveData turns false and the
		/// page becomes QUIT. isReload reads the current row again.
		/// </summary>
		public void setCurrentDataFromSceneData(bool isReload)
		{
			int index = isReload ? CurrentIndex : _nextIndex;
			if (index < 0 || index >= _list.Count)
			{
				IsHaveData = false;
				Page = PageType.QUIT;
				ControllType = ControllType.NORMAL;
				CurrentIndex = _list.Count;
				return;
			}

			string prevContent = Content;
			bool wasRead = _isRead;
			readSceneData(_list[index]);
			CurrentIndex = index;
			_nextIndex = index;
			_isRead = true;
			IsHaveData = true;
			IsNewRow = true;
			IsChangedContent = !wasRead || !Content.Equals(prevContent);
		}

		private void readSceneData(SceneData data)
		{
			Idx = data.idx;
			SmallId = data.small_id != null ? data.small_id : string.Empty;
			Page = convertPage(data.page);
			ActionId = data.action_id != null ? data.action_id : string.Empty;
			Link = data.link != null ? data.link : string.Empty;
			Content = data.content != null ? data.content : string.Empty;
			ContentSubCodes = Content;
			CntEnableContnetLength = Content.Replace("\n", string.Empty).Length;
			FontSize = data.fontsize > 0 ? data.fontsize : 40;
			FrameType = (FrameType)data.frame;
			FrameColor = data.frameColor != null ? data.frameColor : string.Empty;
			ControllType = (ControllType)data.controller;
			Situation = data.situation != null ? data.situation : string.Empty;
			AnimationStr = data.animation != null ? data.animation : string.Empty;
			Sound = data.sound != null ? data.sound : string.Empty;
			Bgm = data.bgm != null ? data.bgm : string.Empty;
			Shader = data.shader != null ? data.shader : string.Empty;
			Cam = data.cam != null ? data.cam : string.Empty;
			Delay = data.delay != null ? data.delay : string.Empty;
			IsVibe = data.vib;
			UCharNo = data.u_char_no;
			UCharNo2 = data.u_char_no2;
			UImgNo = data.u_img_no;
			ViewType = csAssistFunc.ToInt(data.dof);

			IsCustomMouseFrame = !string.IsNullOrEmpty(data.mouth_frame);
			MouthFrame = IsCustomMouseFrame ? csAssistFunc.ToFloat(data.mouth_frame) : -1f;

			// "x,y" is a frame position; a sub value r (e.g. "10,20(r=1)") makes it relative to
			// the speaker.
			IsHaveFramePosition = !string.IsNullOrEmpty(data.framePosition);
			IsRelativePosition = false;
			FramePosition = Vector2.zero;
			if (IsHaveFramePosition)
			{
				string[] xy = data.framePosition.Split(',');
				FramePosition.x = csAssistFunc.ToFloat(xy[0]);
				FramePosition.y = xy.Length > 1 ? csAssistFunc.ToFloat(xy[1]) : 0f;
				IsRelativePosition = data.framePositionSubValues != null && data.framePositionSubValues.ContainsKey("r");
			}

			Bg = data.bg;
			Img = data.img;
			EfBg = data.ef_bg;
			EfCg = data.ef_cg;
			EfFront = data.ef_f;
			Btn = data.btn;
			Particles = data.particles;
			Heroine = data.heroine.Length > 0 ? data.heroine[0] : null;

			// priority "front:target,front:target"
			Priority = new List<RowPriority>();
			if (!string.IsNullOrEmpty(data.priority) && !data.priority.Equals("NONE"))
			{
				foreach (string pair in data.priority.Split(','))
				{
					string[] cols = pair.Split(':');
					if (cols.Length >= 2)
					{
						Priority.Add(new RowPriority(cols[0].Trim(), cols[1].Trim()));
					}
				}
			}

			// alpha "img1,bg1" (or "ALL")
			_alphaColumns = new List<string>();
			if (!string.IsNullOrEmpty(data.alpha) && !data.alpha.Equals("NONE"))
			{
				foreach (string col in data.alpha.Split(','))
				{
					_alphaColumns.Add(col.Trim());
				}
			}

			// translate "img1:anim,content:anim"
			_translates = new Dictionary<string, string>();
			if (!string.IsNullOrEmpty(data.translate) && !data.translate.Equals("NONE"))
			{
				foreach (string pair in data.translate.Split(','))
				{
					string[] cols = pair.Split(':');
					if (cols.Length >= 2)
					{
						_translates[cols[0].Trim()] = cols[1].Trim();
					}
				}
			}
		}

		private static PageType convertPage(string page)
		{
			if (string.IsNullOrEmpty(page))
			{
				return PageType.PLAY;
			}
			switch (page)
			{
			case "P": return PageType.PLAY;
			case "Q": return PageType.QUIT;
			case "E": return PageType.QUIT;
			case "S": return PageType.SELECT;
			case "SS": return PageType.SELECT;
			case "SD": return PageType.SELECT_DOUBT;
			case "SR": return PageType.SELECT_ROUTE;
			case "D": return PageType.DOUBT;
			case "DG": return PageType.DOUBT_GROUP_RESULT;
			}
			try
			{
				return (PageType)Enum.Parse(typeof(PageType), page, true);
			}
			catch (ArgumentException)
			{
				return PageType.PLAY;
			}
		}

		private int findIndexOfSmallId(string smallId)
		{
			return findIndexOfSmallId(_list, smallId);
		}

		private static int findIndexOfSmallId(List<SceneData> list, string smallId)
		{
			if (string.IsNullOrEmpty(smallId))
			{
				return -1;
			}
			return list.FindIndex(x => smallId.Equals(x.small_id));
		}

		/// <summary>
		/// For lists that walk the scenario as it was played (the history): after a row that
		/// jumped (a choice taken, or a row with a link) i moves to just before the row jumped to.
		/// </summary>
		public static void setJumpedIndex(ref int i, csStorySaveManager saveManager, SceneData data, List<SceneData> listStoryData)
		{
			string link = null;
			if (saveManager != null && !string.IsNullOrEmpty(data.action_id))
			{
				link = saveManager.getOldSelectedLink(data.action_id);
			}
			if (string.IsNullOrEmpty(link))
			{
				link = data.link;
			}
			int index = findIndexOfSmallId(listStoryData, link);
			if (index > i)
			{
				i = index - 1;
			}
		}

		//---------------------------------
		// 内容
		//---------------------------------
		public void replaceUserNameContent(string firstName, string lastName)
		{
			Content = Content.Replace(kUSER_FIRST_NAME, firstName).Replace(kUSER_LAST_NAME, lastName);
			ContentSubCodes = Content;
		}

		/// <summary>
		/// True for a short line (fewer characters than a full mouth animation needs).
		/// </summary>
		public bool checkMinStrCnt()
		{
			return csTalkChar.checkMinStrCnt(CntEnableContnetLength);
		}

		/// <summary>
		/// Character images shown in this row.
		/// </summary>
		public int CurrentShowImgCount()
		{
			int count = 0;
			foreach (SceneData.SpriteData data in Img)
			{
				if (data != null && !data.IsNullOrEmpty() && !data.isNone())
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Image name of the speaking character, or null when nobody in the slots speaks.
		/// </summary>
		public string CurrentImgObjName()
		{
			if (!IsUImgNoIsIndex || Img[UImgNoToIndex] == null)
			{
				return null;
			}
			return Img[UImgNoToIndex].filename;
		}

		public int getImgUCharNo(int index)
		{
			if (index < 0 || index >= Img.Length || Img[index] == null)
			{
				return 0;
			}
			return csAssistFunc.ToInt(Img[index].uCharNo);
		}

		public int getImgUCharNoHero()
		{
			if (Heroine == null)
			{
				return 0;
			}
			return csAssistFunc.ToInt(Heroine.uCharNo);
		}

		public bool checkIsAlphaAnimation(string columnName)
		{
			return _alphaColumns.Contains("ALL") || _alphaColumns.Contains(columnName);
		}

		/// <summary>
		/// The move animation of that column in this row, or an empty string.
		/// </summary>
		public string checkIsTranslateAnimation(string columnName)
		{
			string name;
			if (columnName != null && _translates.TryGetValue(columnName, out name))
			{
				return name;
			}
			return string.Empty;
		}

		/// <summary>
		/// A copy of this row as it is now (rows added to a list keep their values).
		/// </summary>
		public RowData getDirectCurrentRow()
		{
			RowData copy = (RowData)this.MemberwiseClone();
			copy.Priority = new List<RowPriority>(Priority);
			return copy;
		}

		/// <summary>
		/// Rows that use the resource with that key.
		/// </summary>
		public List<SceneData> GetPrivySceneDatas(string key)
		{
			return _list.FindAll(x => x.GetSpriteData(key) != null);
		}

		/// <summary>
		/// Every animation key the scenario names.
		/// </summary>
		public HashSet<string> GetAnimations()
		{
			HashSet<string> result = new HashSet<string>();
			foreach (SceneData data in _list)
			{
				if (!string.IsNullOrEmpty(data.animation) && !data.animation.Equals(csStoryAnimation.kANI_NONE))
				{
					result.Add(data.animation);
				}
			}
			return result;
		}
	}
}
