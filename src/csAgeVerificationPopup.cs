/*
 * Shows an age-verification popup: the player picks a birth date through csSelectAgePopup, OnOK
 * sends it to the server, and receiveData stores the returned age and payment limit and then
 * closes the popup. The chosen date is kept in _age between OnSelectYear and OnOK, so OnOK sends
 * nothing until a date has been picked.
 */
using UnityEngine;

public class csAgeVerificationPopup : csPopupComponentBase {

	[SerializeField]	private		UILabel			_selectedAge			;

	private string _age;

	public csAgeVerificationPopup()
	{
		
	}
	
	public static csAgeVerificationPopup createFromFrefab()
	{
		csAgeVerificationPopup item = csAssistFunc.LoadTargetProjectPrefab<csAgeVerificationPopup>(C.MAINROOT(), "Common", "AgeVerificationPopup");
		// Starts at 0.01 scale; the base Start then runs csAssistFunc.ScaleAnimationShow on the
		// object.
		item.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		
		if(C.kPROJECT == C.PROJECT.THIEF || C.kPROJECT == C.PROJECT.SUMATORI) {
			UIPanel panel = item.GetComponent<UIPanel>() as UIPanel;
			int previousDepth = csPopup.getForegroundDepth();
			panel.depth	= previousDepth + 1;
		}  
		
		return item;
	}
	
	
	protected override void Awake()
	{
		base.Awake();

	}
	
	public void OnOK()
	{
		if(!string.IsNullOrEmpty(_age)){
		
			sendRetry(_age);

		}else{
			csPopup.showPopup(ePOPUP_TYPE.OK, csGameManager.GetString("ER000001") , csGameManager.GetString("ER000004"));
		}
	}

	public void OnSelectYear()
	{
		csSelectAgePopup pop =	csSelectAgePopup.createInstanceFromPrefab ();
		pop.evSelected += (int year, int month, int day) =>{
			// Builds a zero-padded yyyyMMdd string; for example year 1990, month 3 and day 7
			// become "19900307".
			_age = year.ToString("#0000") + month.ToString("#00") + day.ToString("#00");

			// The label template gets only the year at @d1 and the month at @d2; the day is kept
			// in _age but not shown.
			string msg = csGameManager.GetString("CM000019").Replace("@d1", year.ToString("#0000"));
			msg = msg.Replace("@d2",month.ToString("#00"));

			_selectedAge.text = msg;

		};
	}

	private void sendRetry(string age)
	{
		// The key array holds the field name followed by the selected date string.
		string[] keys 	= new string[2] {
			"birth_year",
			_age
		};
		
		GM.NetMgr.SendPacket( 
		                     keys,
		                     csNetManager.Url_Type.PaymentSetAge, 
		                     gameObject,
		                     receiveData
		                     );
		
		
	}
	
	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// A missing or empty reply returns false before parsing; every parsed reply returns true,
		// whether or not the result check passes.
		if( jsonStr == null || jsonStr.Equals( string.Empty ))
		{
			return false;
		}	
		
		JSONObject jso = new JSONObject(jsonStr);
		
		if( jsoUtil.jsoResultCheck( jso ) )
		{			
			switch( type )
			{
			case csNetManager.Url_Type.PaymentSetAge:		// 나이 인증
				{
					string strAge = jsoUtil.jsoStringRead(jso, "res_data", "age");	
					int paypossible = jsoUtil.jsoIntRead(jso, "res_data", "paypossible");	

					// 싱글턴에 값을 저장합니다.
					GM.GameInfo.UserInfo.Age = strAge;
					
					// 결제 가능 횟수 값을 싱글턴에 저장해줍니다.
					GM.GameInfo.UserInfo.PayPossibleLimit = paypossible;


					csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM000009"));
					OnBack();
				}
				break;
			}
				
		}
		
		return true;
	}
}
