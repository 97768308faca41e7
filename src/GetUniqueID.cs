// Stand-in for an outside service: the device plugin's identifiers (device id, advertising id).
using UnityEngine;

/// <summary>
/// Device and advertising identifiers sent with every request.
/// </summary>
public static class GetUniqueID
{
	public static string getDeviceID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// No advertising identifier is available on this platform, so the answer is empty. When a
	/// receiver is given, the same answer is also sent to it by message.
	/// </summary>
	public static string GetAdvertisersID(GameObject receiver, string method)
	{
		string id = string.Empty;
		if(receiver != null && !string.IsNullOrEmpty(method))
		{
			receiver.SendMessage(method, id, SendMessageOptions.DontRequireReceiver);
		}
		return id;
	}
}
