using UnityEngine;

/// <summary>
/// Tells the server, once, that the game was started from a remote push (apiPush/startUpType).
/// </summary>
public static class csPushStartupLogSender
{
	public static void send()
	{
		csGameManager gm = C.GM();
		if (gm == null || !gm.IsThisLaunchedByRemotePush)
		{
			return;
		}
		gm.IsThisLaunchedByRemotePush = false;
		string[] param = { "startup_type", "push", "message", gm.RemotePushMessage };
		gm.NetMgr.SendPacket(param, csNetManager.Url_Type.PushStartUpType, gm.gameObject,
			(csNetManager.Url_Type type, string jsonStr) => { return true; });
	}
}
