/*
 * Requests the info room main screen data and stores the character image, character message and
 * new flag in Info, returning the request object itself as the parsed result.
 */
using UnityEngine;
using System;
public class csNetInfoCenterMain : csNetRequest<csNetInfoCenterMain,csNetInfoCenterMain>
{
	public csNetInfoCenterMain(){}

	protected override csNetManager.Url_Type UrlType {get{ return csNetManager.Url_Type.InfoRoomMain;}}

	public csInfoCenterMainInfo Info{get;private set;}

	protected override csNetInfoCenterMain parseContents (JSONObject jso)
	{
		Info = parseInfo(jso);

		return this;
	}

	private csInfoCenterMainInfo parseInfo(JSONObject jso)
	{
		csInfoCenterMainInfo info = new csInfoCenterMainInfo();
		info.characterImage = jsoUtil.GetString(jso,"character_image");
		info.characterMessage = jsoUtil.GetString(jso,"character_message");
		// isAsNew is true only when is_as_new is exactly "Y"; "y" or "N" give false.
		info.isAsNew = jsoUtil.GetString(jso,"is_as_new").Equals("Y");
		return info;
	}
}
