/*
 * Holds the stage step table, whose rows tie a scenario stage id to steps, each with a type and a
 * type id. Awake loads the table file from the documents folder through an XMLManager twice, once
 * into the row map and once into lists grouped by sce_stage_id. If the file is absent, or before
 * the callbacks fill them, the dictionaries are null and the getters return null, empty or zero.
 * The queries walk one stage's list in order, either to find its first scene or to total scene
 * costs.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;
using System;
using System.IO;
using TrickyUIGrid;

public class csStageStep : csXmlParserBase 
{
	public const string kKEY_IDX = "idx";/*< idx */
	public const string kKEY_SCE_STAGE_ID = "sce_stage_id";/*< sce_stage_id */
	public const string kKEY_TARGET_ID = "target_id";/*< target_id */
	public const string kKEY_TYPE = "type";/*< type */
	public const string kKEY_TYPE_ID = "type_id";/*< type_id */

	public Dictionary<string, List< Dictionary<string, string> > > ListDic
	{
		set { _listDic = value; }
		get { return _listDic; }
	}
	public MultiDictionary<string, Dictionary<string, string> > MultiDic
	{
		set { _multiDic = value; }
		get { return _multiDic; }
	}
	public Dictionary<string, Dictionary<string, string> > Dic
	{
		set { _dualDic = value; }
		get { return _dualDic; }
	}
	
	/// <summary>
	/// Together with listKey, this asks for the rows to be grouped into one list per sce_stage_id
	/// value.
	/// </summary>
	protected override bool isList( )
	{
		return true;
	}
	protected override string listKey()
	{
		return kKEY_SCE_STAGE_ID;
	}
	protected override string getXmlFileName()
	{
		return "XML/t_stage_step";
	}	
	
	//XMLデータのロードを開始
	private void Awake()
	{
		// The path is getXmlFileName plus ".zxt", giving "XML/t_stage_step.zxt", which is then
		// resolved under the local documents folder.
		string filePath = getXmlFileName( );
		filePath += ".zxt";
		
		XMLManager xmlMana;
		string path = ResourcesLoadFromLocal.pathForDocumentsFile(filePath);
		
		FileInfo t = new FileInfo(path);
		// A missing file sets _isFileNotFound; the dictionaries stay
		// null, and the getters below check for that.
		if( !t.Exists ){
			//ロード失敗したらおｋ呼ぶ
			_isFileNotFound = true;
			MyDebug.Log( "NOFILE12 = " + path );			
			return;
		}
		
		// The XMLManager is attached to this GameObject. Both requests read the same file: one
		// fills the row map and the other fills the per-stage lists through their callbacks.
		xmlMana = this.gameObject.AddComponent< XMLManager >( );
		xmlMana.XMLDeserializeDual( path , evFinishedLoadDual );
		xmlMana.XMLDeserializeList( path , kKEY_SCE_STAGE_ID , evFinishedLoadList );
	}
	
	/*
	 * 取得系メソッド
	 */
	public Dictionary<string, string> getDic( string key )
	{
		if( string.IsNullOrEmpty( key ) ) return null;
		if( _dualDic == null ) { Debug.Log("csEfsParser getDic Error (_dic is null)"); return null; }
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}
	
	/*
	 * 取得系メソッド
	 */
	public List<Dictionary<string, string>> getList( string key )
	{
		if( string.IsNullOrEmpty( key ) ) return null;
		if( _listDic == null ) { Debug.Log("csEfsParser getDic Error (_dic is null)"); return null; }
		if( _listDic.ContainsKey( key ) ) return _listDic[ key ];
		return null;
	}

	/**
		該当ステージ内の最初のシーンのSCEを取得する.
		@return	該当シーンNo
	*/
	public string getFirstSceMasterIdAtStageId( string stageId ) 
	{ 
		// Only ids as long as "00_00_00" (eight characters) are accepted. Any other length returns
		// an empty string, and so do an unknown stage and a stage without a scene step.
		if( string.IsNullOrEmpty( stageId ) || stageId.Length != "00_00_00".Length )  return string.Empty;
		if( _listDic == null ) { Debug.Log("csEfsParser getDic Error (_dic is null)"); return string.Empty; }
		string rtn = string.Empty;
		if( _listDic.ContainsKey( stageId ) ) 
		{ 
			List<Dictionary<string, string>> list = _listDic[ stageId ];
			foreach( Dictionary<string, string> dic in list )
			{
				// Steps are checked in list order and the first one with type "scene" wins. Every
				// row must carry type and type_id columns, or the indexer throws.
				if( dic[ csStageStep.kKEY_TYPE ].Equals( "scene" ) )
				{
					rtn = dic[ csStageStep.kKEY_TYPE_ID ];
					break;
				}
			}
		}
		return rtn;
	}
	
	
	/// <summary>
	/// Sums ConsumedHp over the given scene and every scene step after it in its stage's list.
	/// Non-scene steps are skipped, and scenes without sumatori data add 0.
	/// </summary>
	public int getSumatoriNokoriNeedCoinSceMasterIdList( string sceMasterId ) 
	{ 
		if( string.IsNullOrEmpty( sceMasterId ) || sceMasterId.Length != "00_00_00_00_00".Length )  return 0;
		if( _listDic == null ) { Debug.Log("csEfsParser getDic Error (_dic is null)"); return 0; }
		// The id must be fourteen characters long, and its first eight form the stage id, so
		// "01_02_03_04_05" is looked up under "01_02_03".
		string stageId = sceMasterId.Substring( 0 , "00_00_00".Length );
		int rtn = 0;
		if( _listDic.ContainsKey( stageId ) ) 
		{ 
			List<Dictionary<string, string>> list = _listDic[ stageId ];
			// Stays false until the matching scene is reached, so earlier scenes add nothing. If
			// the id never appears in the list, the result is 0.
			bool isNearbyScene = false;
			foreach( Dictionary<string, string> dic in list )
			{
				if( dic[ csStageStep.kKEY_TYPE ].Equals( "scene" ) )
				{
					if( dic[ csStageStep.kKEY_TYPE_ID ].Equals( sceMasterId ))
					{
						//今プレイ中の糊付きシーンの場合、消費コイン計算
						SumatoriSceneData sumatoriMaster = C.GM().StrMgr.SceMaster.getSumatoriMaster(sceMasterId);
						if (sumatoriMaster != null)
						{
							rtn += sumatoriMaster.ConsumedHp;
						}
						isNearbyScene = true;
					}
					else if( isNearbyScene ) 
					{
						//プレイ中の糊付きシーン以降の場合、消費コイン計算
						SumatoriSceneData sumatoriMaster = C.GM().StrMgr.SceMaster.getSumatoriMaster(dic[ csStageStep.kKEY_TYPE_ID ]);
						if (sumatoriMaster != null)
						{
							rtn += sumatoriMaster.ConsumedHp;
						}
					}
				}
				
			}
		}
		return rtn;
	}
	
}
