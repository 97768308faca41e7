// Stand-in for an outside service: the remote push SDK; no device token comes back.
using UnityEngine;

/// <summary>
/// Remote push registration. There is no push service here, so no device token comes back:
/// regist keeps the sender key and the device stays unregistered on the server.
/// </summary>
public class RemotePushManager
{
	private static RemotePushManager _instance;

	public static RemotePushManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RemotePushManager();
			}
			return _instance;
		}
	}

	private string _senderKey = string.Empty;

	public string SenderKey { get { return _senderKey; } }

	public void regist(string senderKey)
	{
		_senderKey = senderKey;
		MyDebug.Log("RemotePushManager regist " + senderKey);
	}
}
