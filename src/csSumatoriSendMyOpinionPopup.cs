/*
 * Shows up to five opinion choices with face images in shuffled positions and sends the chosen one
 * to the server. Show sets the data and callbacks right after loading the prefab, before Start
 * reads them to fill the labels and images. A tap sends SetOpinion with the choice number. On a
 * successful reply, the coin data is parsed and the get-point popup opens; its callback closes
 * this popup and then runs OnComplete. From Awake until destruction, the Android back button acts
 * as cancel.
 */
using UnityEngine;
using System;

public class csSumatoriSendMyOpinionPopup : csPopupComponentBase
{
	
	public System.Action OnComplete;

	[SerializeField] private GameObject[] opinionButtons = null;
	[SerializeField] private UILabel[] opinionLabels = null;
	[SerializeField] private UITexture[] faces = null;
	
	private csSumatoriOpinionOfEveryonePopup.OpinionData opinionData = null;

	protected override void Awake()
	{
		base.Awake ();
		SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent (OnPressedCancelButton);	
	}

	/// <summary>
	/// Requires at least five entries in each array, because of the fixed indices 0 to 4, and
	/// opinionButtons must be at least as long as opinionLabels.
	/// </summary>
	protected override void Start() {
		// Thumb Label Data Set
		opinionLabels[0].text = opinionData.opinion1;
		opinionLabels[1].text = opinionData.opinion2;
		opinionLabels[2].text = opinionData.opinion3;
		opinionLabels[3].text = opinionData.opinion4;
		opinionLabels[4].text = opinionData.opinion5;

		SetThumbnailTexture (faces[0], opinionData.opinion1_img);
		SetThumbnailTexture (faces[1], opinionData.opinion2_img);
		SetThumbnailTexture (faces[2], opinionData.opinion3_img);
		SetThumbnailTexture (faces[3], opinionData.opinion4_img);
		SetThumbnailTexture (faces[4], opinionData.opinion5_img);

		// An empty opinion text hides its button.
		for(int i = 0; i < opinionLabels.Length; i++)
		{
			opinionButtons[i].SetActive(!string.IsNullOrEmpty(opinionLabels[i].text));
		}

		// Shuffle button
		System.Random rnd = new System.Random();
		
		// This Fisher–Yates shuffle moves button positions only. The array order stays fixed, so
		// button i still sends choice i+1 wherever it appears.
		int n = opinionButtons.Length;
		while (n > 1) {
			n--;
			int k = rnd.Next(n + 1);
			Vector3 buf = opinionButtons[k].transform.localPosition;
			opinionButtons[k].transform.localPosition = opinionButtons[n].transform.localPosition;
			opinionButtons[n].transform.localPosition = buf;
		}
	}
	
	private void OnDestroy()
	{
		if( SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null ){
			SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent( OnPressedCancelButton );
		}
	}
	
	public void OnPressedCancelButton()
	{
		if(te != null) te();
		OnBack();
	}
	
	public void OnPressedSendButton(GameObject sender)
	{
		// The choice number is the button's array index plus one, so the third button sends 3.
		SendSetOpinion(Array.IndexOf<GameObject>(opinionButtons, sender) + 1);
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr) {
		// Returns false only for an empty reply; a reply that fails the result check returns true
		// without opening anything.
		if(jsonStr == null || jsonStr.Equals(string.Empty) ) return false;
		
		JSONObject json = new JSONObject( jsonStr );
		
		if( jsoUtil.jsoResultCheck(json) )
		{
			switch(type)
			{
			case csNetManager.Url_Type.SetOpinion:
				csGameManager.parsingCoin( json );
				csSumatoriGetPointPopup.Show(opinionData, ()=>{
					OnBack();
					if(OnComplete != null) OnComplete();
				});
				break;
			}
		}
		
		return true;
	}
	
	public static csSumatoriSendMyOpinionPopup Show(csSumatoriOpinionOfEveryonePopup.OpinionData opinionData , System.Action confirmCallback, System.Action CancelCallback = null)
	{
		csSumatoriSendMyOpinionPopup popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriSendMyOpinionPopup>(C.MAINROOT(), "Popup", "SumatoriSendMyOpinionPopup");
		popup.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

		csAssistFunc.ScaleAnimationShow( popup.gameObject );
		
		popup.opinionData = opinionData;
		popup.OnComplete = confirmCallback;
		popup.te = CancelCallback;
		
		int depth = csAssistFunc.getForegroundDepth();
		popup.GetComponent<UIPanel>().depth = ++depth;
		return popup;
	}
	
	private void SendSetOpinion(int opinionIndex)
	{
		string[] param = new string[]
		{
			"sce_stage_id", this.opinionData.sce_stage_id,
			"select_num", opinionIndex.ToString(),
		};

		C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.SetOpinion, this.gameObject, this.receiveData);
	}

	private void SetThumbnailTexture(UITexture texture, string path) 
	{
		string fullPath = "THUMB/" + path;	// フォルダ名からZMGパス名を作る
		Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(fullPath);
		texture.mainTexture = tex;
	}
}
