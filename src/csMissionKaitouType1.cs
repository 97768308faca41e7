/*
 * Requests the user's mission on Start and writes its mission_content into a label. A failed
 * result check shows an error popup whose buttons both return home. An on-screen BACK button also
 * returns home at any time.
 */
using UnityEngine;

public class csMissionKaitouType1 : csFullSCComponentBase
{
	[SerializeField]
	private UILabel _labelTEST;

	public csMissionKaitouType1() : base()
	{

	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		sendGetUserMission();
	}

	void OnGUI()
	{
		if ( GUI.Button(new Rect(0f, 0f, 100f, 100f), "BACK") )
		{
			GM.MoveSceneHome();
		}
	}

	private void sendGetUserMission()
	{
		string[] data = new string[] { };
		GM.NetMgr.SendPacket(data, csNetManager.Url_Type.MissionGetMission, this.gameObject, receiveData);
		return;
	}

	/// <summary>
	/// Returns false only for a null or empty body, and true after any parsed reply.
	/// </summary>
	private bool receiveData(csNetManager.Url_Type type, string jsonStr )
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty) == true)
		{
			return false;
		}

		JSONObject jsonResponse = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(jsonResponse) == true)
		{
			switch (type)
			{
			case csNetManager.Url_Type.MissionGetMission:
			{
				string content = jsoUtil.jsoStringRead(jsonResponse, "res_data", "mission_content" );
				_labelTEST.text = content;
			}
			break;
			}
		}
		else
		{
			Debug.Log("error ...? no mission??");
			csPopup.showPopupOK(string.Empty, csGameManager.GetString("ER000001"), csGameManager.GetString("ER000003"),
						(string key) =>
			{
				GM.MoveSceneHome();
			},
						(string key) =>
			{
				GM.MoveSceneHome();
			});
		}
		
		return true;
	}
}
