/*
 * Reads rows of the t_sce_master table through a test endpoint. Each row becomes a
 * SceMasterInfo_Test holding the row's idx, stage id, master id, scene title and subtitle, and the
 * result is the list of these.
 */
using UnityEngine;
using System.Collections.Generic;

public class csNetGetSceMasterRequest_Test : csNetRequest<List<csNetGetSceMasterRequest_Test.SceMasterInfo_Test>, csNetGetSceMasterRequest_Test> {
	/// <summary>
	/// Plain data holder for one row, with every column, idx included, kept as a string.
	/// </summary>
	public class SceMasterInfo_Test
	{
		public string idx;
		public string sceStageId;
		public string sceMasterId;
		public string sceneTitle;
		public string sceneSubTitle;
		public SceMasterInfo_Test() { }
	}

	public csNetGetSceMasterRequest_Test() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.TestGetRow; } }

	/// <summary>
	/// The table name is added here on every send, so callers do not set it themselves before the
	/// base send runs.
	/// </summary>
	public override void Send()
	{
		AddParam( "tablename", "t_sce_master" );

		base.Send();
	}

	protected override List<SceMasterInfo_Test> parseContents( JSONObject jso )
	{
		List<SceMasterInfo_Test> list = new List<SceMasterInfo_Test>();

		// cnt sets how many row entries are read; a count of 2 reads rows 0 and 1, and 0 gives an
		// empty list.
		int cnt = jsoUtil.GetInt( jso, "cnt" );

		for( int i = 0 ; i < cnt ; i ++ )
		{
			SceMasterInfo_Test info = new SceMasterInfo_Test();
			info.idx			= jsoUtil.GetString( jso, "row", i, "idx" );
			info.sceStageId		= jsoUtil.GetString( jso, "row", i, "sce_stage_id" );
			info.sceMasterId	= jsoUtil.GetString( jso, "row", i, "sce_master_id" );
			info.sceneTitle		= jsoUtil.GetString( jso, "row", i, "scene_title" );
			info.sceneSubTitle	= jsoUtil.GetString( jso, "row", i, "scene_sub_title" );

			list.Add( info );
		}

		return list;
	}

}
