/*
 * Fetches the liar candidates for a stage and builds a csSumatoriLiarInfo holding one Liar entry
 * per returned character.
 */
using UnityEngine;
using System.Collections.Generic;

public class csNetGetLiarRequest : csNetRequest<csSumatoriLiarInfo, csNetGetLiarRequest> {

	public csNetGetLiarRequest() { }
	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.DTGetLiarSelection; } }
	protected override csSumatoriLiarInfo parseContents (JSONObject jso)
	{
		// The stage id is read back from this request's own sce_stage_id parameter rather than
		// from the response, so the caller is expected to add it before sending.
		csSumatoriLiarInfo sumLiarInfo = new csSumatoriLiarInfo(GetParam("sce_stage_id"));
		sumLiarInfo.liarItems = parseLiarItems(jso);
		
		return sumLiarInfo;
	}
	
	private List<csSumatoriLiarInfo.Liar> parseLiarItems(JSONObject jso)
	{
		List<csSumatoriLiarInfo.Liar> list = new List<csSumatoriLiarInfo.Liar>();
		// liar_char_cnt drives the loop; a count of 3 reads liar_char entries 0, 1 and 2, and a
		// count of 0 gives an empty list.
		int liarCnt = jsoUtil.GetInt(jso, "liar_char_cnt");
		for(int i = 0 ; i < liarCnt ; i ++ )
		{
			csSumatoriLiarInfo.Liar liar = new csSumatoriLiarInfo.Liar();
			liar.charNo = jsoUtil.GetInt(jso, "liar_char", i, "char_no");
			// cardChar is filled from char_thumb_char and thumbChar from char_thumb_speech.
			liar.cardChar = jsoUtil.GetString(jso, "liar_char", i, "char_thumb_char");
			liar.thumbChar = jsoUtil.GetString(jso, "liar_char", i, "char_thumb_speech");
			
			list.Add(liar);
		}
		
		return list;
	}
}
