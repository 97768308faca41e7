/*
 * Turns rows of XML/t_tutorial_data into SceneData scenario pages for tutorials. The base class
 * loads the file as a two-level table. makeSceneDataList keeps the rows whose tutorial_master_id
 * matches one of the given csTutorialMasterInfo entries, converts each row's fields and sprite
 * columns into a SceneData, and sorts the result by idx. getScenario reads that prepared list, so
 * it returns pages only for master IDs included in the last makeSceneDataList call. The same pass
 * hands _listUsedPosKey to csLoadStoryManager.checkUsedPosition for each sprite group.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルシナリオを取得
/// </summary>
public class csTutorialDataParser : csXmlParserBase
{
	/// <summary>
	/// These are the column names of each data row. makeSceneDataList reads several sprite columns
	/// by building names such as "bg" + n + "_p" instead of using these constants, so both forms
	/// must match the data.
	/// </summary>
	public const string kIDX 					= "idx";
	public const string kTUTORIAL_MASTER_ID 	= "tutorial_master_id";
	public const string kPAGE 					= "page";
	public const string kCONTENT 				= "content";
	public const string kMOUTH_FRAME 			= "mouth_frame";
	public const string kSOUND 					= "sound";
	public const string kVIB 					= "vib";
	public const string kU_CHAR_NO 				= "u_char_no";
	public const string kU_CHAR_NO2 			= "u_char_no2";
	public const string kU_IMG_NO 				= "u_img_no";
	public const string kHEROIN 				= "heroine";
	public const string kBTN1 					= "btn1";
	public const string kBTN1_P 				= "btn1_p";
	public const string kEF_F1 					= "ef_f1";
	public const string kEF_F1_P 				= "ef_f1_p";
	public const string kEF_F2 					= "ef_f2";
	public const string kEF_F2_P 				= "ef_f2_p";
	public const string kEF_CG1 				= "ef_cg1";
	public const string kEF_CG1_P 				= "ef_cg1_p";
	public const string kEF_CG2 				= "ef_cg2";
	public const string kEF_CG2_P 				= "ef_cg2_p";
	public const string kIMG1 					= "img1";
	public const string kIMG1_P   				= "img1_p";
	public const string kIMG2 					= "img2";
	public const string kIMG2_P 				= "img2_p";
	public const string kEF_BG1 				= "ef_bg1";
	public const string kEF_BG1_P 				= "ef_bg1_p";
	public const string kEF_BG2 				= "ef_bg2";
	public const string kEF_BG2_P 				= "ef_bg2_p";
	public const string kBG1 					= "bg1";
	public const string kBG1_P 					= "bg1_p";
	public const string kBG2 					= "bg2";
	public const string kBG2_P 					= "bg2_p";
	public const string kSKIP_FLAG 				= "skip_flag";
	public const string kCONTROLLER				= "controller";
	public const string kFRAME 					= "frame";
	public const string kFRAME_POSITION 		= "frame_position";
	public const string kFONTSIZE 				= "fontsize";
	public const string kPRIORITY 				= "priority";
	public const string kALPHA 					= "alpha";
	public const string kTRANSLATE 				= "translate";
	/// <summary>
	/// Holds the built pages; each makeSceneDataList call replaces them wholesale and leaves them
	/// in ascending idx order.
	/// </summary>
	private List<SceneData> _sceneDataList		= new List<SceneData>();
	
	/// <summary>
	/// Cleared and refilled together with _sceneDataList, so it reflects only the masters of the
	/// last build.
	/// </summary>
	protected List<string> _listUsedPosKey = new List<string>();
	public Dictionary<string, Dictionary<string, string>> Dic
	{
        get { return _dualDic; }
        set{_dualDic = value;}
    }
	
	/// <summary>
	/// Callers get the live list, which the next makeSceneDataList call clears.
	/// </summary>
	public List<string> ListUsedPosKey
	{
		get{return _listUsedPosKey; }
	}
	
	protected override bool isDual ()
	{
		return true;	
	}
	protected override string getXmlFileName()
	{
		return "XML/t_tutorial_data";
	}

	/// <summary>
	/// Returns the row stored under an exact key, or null.
	/// </summary>
	public Dictionary<string, string> getDic(string key)
	{
		if (_dualDic.ContainsKey (key) == true) {
			return _dualDic[key];
		}
		
		return null;
	}
	
	/// <summary>
	/// チュートリアルマスタで取得してきたチュートリアルマスタIDからシナリオを作成
	/// </summary>
	public void makeSceneDataList(List<csTutorialMasterInfo> infoList)
	{
		// infoList must not be null. A row is kept when any entry's TutorialMasterId equals the
		// row's tutorial_master_id, so duplicate entries in infoList do not duplicate pages.
		if(C.IsTutorialDebugLog)
		{
			MyDebug.Log ("makeSceneDataList: update to Tutorial Scenario");
		}
		
		// 既存のシナリオリストを破棄
		_sceneDataList.Clear();
		// Both outputs start empty, so a repeated call rebuilds them rather than appending to
		// them.
		_listUsedPosKey.Clear();
		
		foreach (Dictionary<string, string> row in _dualDic.Values) 
		{
			// The row indexer throws KeyNotFoundException if a row lacks tutorial_master_id or any
			// of the required columns read below.
			if (infoList.Find (infoListItem => infoListItem.TutorialMasterId.Equals (row[kTUTORIAL_MASTER_ID])) != null)
			{
				// シナリオマスタデータを作成
				int i = csAssistFunc.ToInt( row[kIDX] );
				string sce_master_id = row[kTUTORIAL_MASTER_ID];
				string page = row[kPAGE];
				// The data writes line breaks as "@n", and they become real newlines here.
				string content = row[kCONTENT].Replace("@n","\n");
				string mouth_frame = row[kMOUTH_FRAME];
				string sound = row[kSOUND];
				// Only the exact text "1" enables vibration; values such as "true" or "01" give
				// false.
				bool vib = row[kVIB].Equals("1");
				int u_char_no = csAssistFunc.ToInt( row[kU_CHAR_NO] );
				int u_char_no2 = csAssistFunc.ToInt( row[kU_CHAR_NO2] );
				int u_img_no = csAssistFunc.ToInt( row[kU_IMG_NO] );
				string heroine = row[kHEROIN];
				
				// Particle columns are optional, and a missing "particlesN" leaves both of its
				// slots null. If that column exists, its "_p" companion must exist too.
				string[] particleSprite = new string[2];
				string[] particleSpriteParams = new string[2];
				for( int j=0; j<2; j++ ){
					string key = "particles" + (j+1);
					if(row.ContainsKey(key)){
						particleSprite[j] = row[key];
						particleSpriteParams[j] = row[key+"_p"];
					}
				}

				// Only one button slot is read, from "btn1" and "btn1_p". These columns, and the
				// effect, background and image columns below, are required, unlike the particle
				// columns.
				string[] btnSprite = new string[1];
				string[] btnSpriteParams = new string[1];
				for( int j=0; j<1; j++ ){
					int y = j + 1;
					btnSprite[j] 	   = row["btn" + y].ToString();
					btnSpriteParams[j] = row["btn" + y + "_p"].ToString();
				}

				string[] ef_fSprite = new string[2];
				string[] ef_fSpriteParams = new string[2];
				for( int j=0; j<2; j++ ){
					int y = j + 1;
					ef_fSprite[j] 	   = row["ef_f" + y].ToString();
					ef_fSpriteParams[j]  = row["ef_f" + y + "_p"].ToString();
				}
				string[] ef_cgSprite = new string[2];
				string[] ef_cgSpriteParams = new string[2];
				for( int j=0; j<2; j++ ){
					int y = j + 1;
					ef_cgSprite[j] 	   = row["ef_cg" + y].ToString();
					ef_cgSpriteParams[j]  = row["ef_cg" + y + "_p"].ToString();
				}
				string[] ef_bgSprite = new string[2];
				string[] ef_bgSpriteParams = new string[2];
				for( int j=0; j<2; j++ ){
					int y = j + 1;
					ef_bgSprite[j] 	   = row["ef_bg" + y].ToString();
					ef_bgSpriteParams[j]  = row["ef_bg" + y + "_p"].ToString();
				}
				string[] bgSprite = new string[2];
				string[] bgSpriteParams = new string[2];
				for( int j=0; j<2; j++ ){
					int y = j + 1;
					bgSprite[j] 	   = row["bg" + y].ToString();
					bgSpriteParams[j]  = row["bg" + y + "_p"].ToString();
				}
				
				string[] imgSprite = new string[2];
				string[] imgSpriteParams = new string[2];
				for( int j=0; j<2; j++ ){
					int y = j + 1;
					imgSprite[j] 	   = row["img" + y].ToString();
					imgSpriteParams[j]  = row["img" + y + "_p"].ToString();
				}

				
				int controller 			= csAssistFunc.ToInt( row[kCONTROLLER] );				
				int frame				= csAssistFunc.ToInt( row[kFRAME] );
				string framePosition 	= row[kFRAME_POSITION];
				int fontSize = csAssistFunc.ToInt( row[kFONTSIZE] );
				string priority			= row[kPRIORITY];
				string alpha			= row[kALPHA];
				string translate		= row[kTRANSLATE];
				
				SceneData sceneData	= new SceneData();
				sceneData.idx 			= i;
				sceneData.sce_master_id	= sce_master_id;
				sceneData.page 			= page;
				sceneData.content 		= content;
				sceneData.mouth_frame 	= mouth_frame;
				sceneData.sound 		= sound;
				sceneData.vib 			= vib;
				sceneData.u_char_no 	= u_char_no;
				sceneData.u_char_no2 	= u_char_no2;
				sceneData.u_img_no 		= u_img_no;
				sceneData.frame 		= frame;
				sceneData.framePosition = framePosition;
				sceneData.controller 	= controller;
				sceneData.fontsize 		= fontSize;
				sceneData.priority 		= priority;
				sceneData.alpha			= alpha;
				sceneData.translate		= translate;
				
				// An empty heroine column leaves slot 0 null. Otherwise the slot gets a SpriteData
				// with empty params.
				if(string.IsNullOrEmpty(heroine))
				{
					sceneData.heroine[0] = null;
				}
				else
				{
					sceneData.heroine[0]	= new SceneData.SpriteData();
					sceneData.heroine[0].Init(heroine, string.Empty);
				}

				// Each group is converted into the matching SceneData array through ref. The final
				// count argument equals the size of the arrays built above: 1 for buttons and 2
				// for the others.
				csLoadStoryManager.setSceneData(particleSprite, particleSpriteParams, ref sceneData.particles, SceneData.SpriteData.SpriteType.PARTICLES, 2);
				csLoadStoryManager.setSceneData(btnSprite     , btnSpriteParams     , ref sceneData.btn      , SceneData.SpriteData.SpriteType.BTN, 1);
				csLoadStoryManager.setSceneData(ef_fSprite    , ef_fSpriteParams    , ref sceneData.ef_f     , SceneData.SpriteData.SpriteType.EFFECT_F, 2);
				csLoadStoryManager.setSceneData(ef_cgSprite   , ef_cgSpriteParams   , ref sceneData.ef_cg    , SceneData.SpriteData.SpriteType.EFFECT_CG, 2);
				csLoadStoryManager.setSceneDataImg(imgSprite  , imgSpriteParams     , ref sceneData.img      , 2);
				csLoadStoryManager.setSceneData(ef_bgSprite   , ef_bgSpriteParams   , ref sceneData.ef_bg    , SceneData.SpriteData.SpriteType.EFFECT_BG, 2);
				csLoadStoryManager.setSceneData(bgSprite      , bgSpriteParams      , ref sceneData.bg       , SceneData.SpriteData.SpriteType.BG, 2);
				
				_sceneDataList.Add(sceneData);
				
				// Checks position usage for the button, effect, image and background groups, each
				// time into the shared _listUsedPosKey.
				csLoadStoryManager.checkUsedPosition(btnSprite, btnSpriteParams, _listUsedPosKey);
				csLoadStoryManager.checkUsedPosition(ef_fSprite, ef_fSpriteParams, _listUsedPosKey);
				csLoadStoryManager.checkUsedPosition(ef_cgSprite, ef_cgSpriteParams, _listUsedPosKey);
				csLoadStoryManager.checkUsedPosition(imgSprite, imgSpriteParams, _listUsedPosKey);
				csLoadStoryManager.checkUsedPosition(ef_bgSprite, ef_bgSpriteParams, _listUsedPosKey);
				csLoadStoryManager.checkUsedPosition(bgSprite, bgSpriteParams, _listUsedPosKey);
			}	
		}
		
		// idx昇順にソート
		_sceneDataList.Sort(delegate(SceneData a, SceneData b) {
		    // Sorts ascending by idx, so rows read as 5, 2, 9 end up as 2, 5, 9; the dictionary's
		    // enumeration order does not matter.
		    return a.idx - b.idx;
		});
	}
	
	public List<SceneData> getScenario(string tutorialMasterId)
	{
		// Filters the prepared list and keeps its idx order. An ID not covered by the last build
		// yields an empty list, not null.
		return _sceneDataList.FindAll(x => x.sce_master_id.Equals(tutorialMasterId));
	}
}
