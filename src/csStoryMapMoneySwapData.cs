/*
 * Carries data into the story map scene: the scene id to jump to and, through a ClearInfo object,
 * what the map shows and plays after a clear. The sender calls setData for the jump id and fills
 * ClearInfoData through ClearInfo.setData or copyData. ClearInfoData is created with the instance
 * and is never null. JumpGroupId derives a prefix from the jump id on each read.
 */
using UnityEngine;
using DebugProxy;

/// <summary>
/// ストーリーマップ画面シーン間データクラス
/// </summary>
public class csStoryMapMoneySwapData : csSceneSwapData
{
	public class ClearInfo
	{
		private string _mapContent;
		private int _mapContentPosX;
		private int _mapContentPosY;
		private string _mapImg;
		private int _mapImgPosX;
		private int _mapImgPosY;
		private string _mapPopMessage;
		private string _mapAniFile;
		private string _mapAni;
		private string _mapAniSe;
		
		public string MapContent { get { return _mapContent; } }
		public int MapContentPosX { get { return _mapContentPosX; } }
		public int MapContentPosY { get { return _mapContentPosY; } }
		public string MapImg { get { return _mapImg; } }
		public int MapImgPosX { get { return _mapImgPosX; } }
		public int MapImgPosY { get { return _mapImgPosY; } }
		public string MapPopMessage { get { return _mapPopMessage; } }
		public string MapAniFile { get { return _mapAniFile; } }
		public string MapAni { get { return _mapAni; } }
		public string MapAniSe { get { return _mapAniSe; } }

		/// <summary>
		/// Replaces all ten values in one call; no member sets only some of them.
		/// </summary>
		public void setData(string mapContent,
		                     int mapContentPosX,
		                     int mapContentPosY,
		                     string mapImg,
		                     int mapImgPosX,
		                     int mapImgPosY,
		                     string mapPopMessage,
		                     string mapAniFile,
		                     string mapAni,
		                     string mapAniSe)
		{
			_mapContent = mapContent;
			_mapContentPosX = mapContentPosX;
			_mapContentPosY = mapContentPosY;

			_mapImg = mapImg;
			_mapImgPosX = mapImgPosX;
			_mapImgPosY = mapImgPosY;

			_mapPopMessage = mapPopMessage;

			_mapAniFile = mapAniFile;
			_mapAni = mapAni;
			_mapAniSe = mapAniSe;
		}

		/// <summary>
		/// Copies the values field by field, so later changes to data do not reach this object.
		/// data must be non-null.
		/// </summary>
		public void copyData(ClearInfo data)
		{
			_mapContent = data.MapContent;
			_mapContentPosX = data.MapContentPosX;
			_mapContentPosY = data.MapContentPosY;

			_mapImg = data.MapImg;
			_mapImgPosX = data.MapImgPosX;
			_mapImgPosY = data.MapImgPosY;

			_mapPopMessage = data.MapPopMessage;

			_mapAniFile = data.MapAniFile;
			_mapAni = data.MapAni;
			_mapAniSe = data.MapAniSe;
		}

		/// <summary>
		/// どれか1つでもデータがあればtrue
		/// </summary>
		public bool isHaveClearData { get { return !string.IsNullOrEmpty(_mapContent) || !string.IsNullOrEmpty(_mapPopMessage) || !string.IsNullOrEmpty(_mapAniFile); } }
	}

	/** ジャンプ */
	private string _jumpSceneId;
	
	/** マップ演出情報 */
	private ClearInfo _clearInfo = new ClearInfo();

	/// <summary>
	/// Returns the held instance, not a copy. Its isHaveClearData is true when any of the content
	/// text, pop message or animation file is non-empty, so image or position values alone count as
	/// no clear data.
	/// </summary>
	public ClearInfo ClearInfoData { get { return _clearInfo; } }
	public string JumpSceneId { get { return _jumpSceneId; } }
	public string JumpGroupId
	{
		get 
		{ 
			// The group id is the first 8 characters, the length of the "00_00_00" pattern, so
			// "01_02_03_04" gives "01_02_03". A null id, or one shorter than 8 characters, gives
			// an empty string. Only the length is checked, not the format.
			int jumpGroupLegth = "00_00_00".Length;
			if (!string.IsNullOrEmpty(_jumpSceneId) && _jumpSceneId.Length >= jumpGroupLegth)
			{
				return _jumpSceneId.Substring(0, jumpGroupLegth);
			}
			return string.Empty;
		}
	}

	public csStoryMapMoneySwapData (csGameManager.SceneState prev, byte initType, byte prevInitType) : base(prev, initType, prevInitType)
	{
	}

	public void setData(string jumpSceneId)
	{
		_jumpSceneId = jumpSceneId;
	}
}
