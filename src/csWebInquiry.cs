/*
 * Inquiry form where the user picks a category, enters an email and a message, and sends them to
 * the server. Email and message drafts are saved to PlayerPrefs on every change and restored in
 * Start. Only the message draft is deleted once the server confirms. A category popup sets
 * _category and its label, and the result popup closes the form after sending.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class csWebInquiry : csFullSCComponentBase {
	
	/// <summary>
	/// sendInquiry sends the member name, not the number, as the category, for example
	/// "riposteMobile".
	/// </summary>
	private enum Category
	{
		error			= 0,	// 不具合報告
		riposteMobile	= 1,	// リポスティールモバイルの要望
		opinion			= 2,	// このアプリの要望
		etc				= 3,	// その他のお問い合わせ
	}

	[SerializeField] private UILabel _labelAppName;
	
	[SerializeField] private UILabel _labelCategory;
	
	[SerializeField] private UILabel _labelEmail;

	[SerializeField] private UIInput _inputEmail;
	
	[SerializeField] private UILabel _labelContent;

	[SerializeField] private GameObject _objCategoryPop;
	
	[SerializeField] private UIInput _inputContent;
	
	[SerializeField] private UIScrollView _scrollviewInput;
	
	Category _category  = Category.error;

	/// <summary>
	/// Counts consecutive newline inputs in the content field and resets on any other change.
	/// </summary>
	int _enterCnt;
	
	/// <summary>
	/// Content text as of the previous OnInputContent call; it stays null until the first call,
	/// which only records the text.
	/// </summary>
	string _prevText = null;
	
	public static csWebInquiry createInstanceFromPrefab()
	{
		// プレハブ読み込みする
		csWebInquiry instance = csAssistFunc.LoadProjectPrefab<csWebInquiry>("Common", "WebInquiry");
		
		if (instance != null)
		{
			// Parents the form to the main root at zero offset and unit scale, then gives the
			// category popup a depth one above the form.
			instance.transform.parent = C.MAINROOT().transform;
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale = new Vector3(1, 1, 1);
			
			// Start runs after this method returns and sets the popup depth again from the scroll
			// view panel.
			int depth = csAssistFunc.getForegroundDepth() + 1;

			// 深度セット.
			instance.GetComponent<UIPanel>().depth = depth;
			instance._objCategoryPop.GetComponent<UIPanel>().depth = ++depth;
			
		}
		
		return instance;
	}
	
	protected override void Awake ()
	{
		base.Awake();

		// The category popup starts hidden; OnCategory shows it and each category handler hides it
		// again.
		this._objCategoryPop.SetActive(false);
		
		// end menu
		SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(this.OnClose);
	}
	
	protected override void Start ()
	{
		base.Start();
		
		try {
			// If the string lookup throws, a fixed app name is shown instead.
			_labelAppName.text = csGameManager.GetString("CM000070");
		} catch (Exception) {
			_labelAppName.text = "なかったこと探偵";
		}

		setCategoryLabel();
		
		// 深度セット
		this._scrollviewInput.panel.depth = csAssistFunc.getForegroundDepth() + 1;

		// カテゴリのポップアップは背面のコンテンツ一覧にかからないように深度が低い。
		// カテゴリポップの深度を変更
		this._objCategoryPop.GetComponent<UIPanel>().depth = _scrollviewInput.panel.depth+1;
		
		
		// email.
		_inputEmail.onChange.Add(new EventDelegate(this, "emailOnChange") );
		// Restores the saved drafts, or an empty string when nothing has been saved yet.
		_inputEmail.value = PlayerPrefs.GetString("kuserkey_inquiry_email", string.Empty);
		
		// content.
		_inputContent.onChange.Add(new EventDelegate(this, "contentOnChange") );
		_inputContent.value = PlayerPrefs.GetString("kuserkey_inquiry_content", string.Empty);

	}
	
	private void OnDestroy()
	{
		// delegate
		if (SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
		{
			SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(OnClose);
		}
	}
	
	private void emailOnChange()
	{
		// Saves the label's displayed text rather than the input's value.
		PlayerPrefs.SetString("kuserkey_inquiry_email", _labelEmail.text);
	}
	
	private void contentOnChange()
	{
		PlayerPrefs.SetString("kuserkey_inquiry_content", _labelContent.text);
	}
	
	private void setCategoryLabel()
	{
		string val = string.Empty;
		try {
			switch (this._category) {
				case Category.opinion:
					val = csGameManager.GetString("CM000073");
					break;
				
				case Category.etc:
					val = csGameManager.GetString("CM000074");
					break;

				case Category.riposteMobile:
					val = csGameManager.GetString("CM000072");
					break;

				case Category.error:
					val = csGameManager.GetString("CM000071");
					break;

				// Any value outside the four members falls back to the error category and its
				// label.
				default:
					val = csGameManager.GetString("CM000071");
					this._category = Category.error;
					break;
			}
		} catch (Exception) {
			// On a lookup failure the enum member name is shown instead, for example "etc".
			val = _category.ToString();
		}
		
		this._labelCategory.text = val;
	}
	
	public void OnClose()
	{
		this.OnBack();
	}
	
	public void OnCategory()
	{
		// NGUIのTween使ってるから、親を有効化する前に再生が始まる。(有効化した時に再生)
		var classes = this._objCategoryPop.GetComponentsInChildren<TweenPosition>();
		
		foreach (TweenPosition t in classes) {
			// 既に有効になっている場合は再生している
			if (!t.enabled) {
				t.ResetToBeginning();
				t.enabled = true;
			}
		}
		
		this._objCategoryPop.SetActive(true);
	}
	
	public void OnSend()
	{
		Debug.Log("tttt");
		
		// email必須
		Regex r = new Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
		Match m = r.Match(_labelEmail.text);
		if (!m.Success) {
			csPopup.showFitPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM000079"));
			return ;
		}
		
		// content必須
		if (string.IsNullOrEmpty(this._labelContent.text)) {
			csPopup.showFitPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM000082"));
			return ;
		}
		
		sendInquiry(_labelEmail.text, this._category.ToString(), _labelContent.text);
	}
	
	public void OnInputMail()
	{
	}
	
	public void OnInputContent()
	{
		// 改行を2回入力すると改行をでないようにする
		if (_prevText == null) {
			_prevText = this._labelContent.text;
			_enterCnt = 0;
		} else if (_prevText != null) {
			string diff = null;
			string prev = _prevText;
			string current = this._labelContent.text;
			char[] prevText = prev.ToCharArray();
			char[] currentText = current.ToCharArray();
			
			_prevText = this._labelContent.text;
			// Finds the first character position where the new text differs from the old, or the
			// first appended character. For example, "ab" to "ab\n" gives diff "\n" and a count of
			// 1; "ab\n\n" then gives 2, which deselects the input and resets the count. A deletion
			// that leaves a prefix of the old text produces no diff and resets the count.
			for (int i = 0; i < currentText.Length; i++) {
				if (i < prevText.Length) {
					if (!prevText[i].Equals(currentText[i])) {
						diff = currentText[i].ToString();
						break;
					}
				} else {
					diff = currentText[i].ToString();
					break;
				}				
			}
			
			// 改行の入力の場合のみ処理する.
			if ("\n".Equals(diff)) {
				this._enterCnt++;
				
				if (this._enterCnt >= 2) {
					this._enterCnt = 0;
					this._inputContent.isSelected = false;
				}
			} else {
				this._enterCnt = 0;
			}
		}
	}
	
	public void OnCategoryError()
	{
		// Each category handler stores the choice, hides the popup and refreshes the label.
		this._category = Category.error;
		this._objCategoryPop.SetActive(false);
		
		setCategoryLabel();
	}
	
	public void OnCategoryRiposteMobile()
	{
		this._category = Category.riposteMobile;
		this._objCategoryPop.SetActive(false);
		
		setCategoryLabel();
	}
	
	public void OnCategoryOpinion()
	{
		this._category = Category.opinion;
		this._objCategoryPop.SetActive(false);
		
		setCategoryLabel();
	}

	public void OnCategoryEtc()
	{
		this._category = Category.etc;
		this._objCategoryPop.SetActive(false);
		
		setCategoryLabel();
	}
	
	private void sendInquiry(string email, string category, string content)
	{
		string[] body = new string[] {
			"email", email, 
			"category", category,
			"content", content
		};

		// The body is a flat list of alternating keys and values; receiveData handles the
		// response.
		GM.NetMgr.SendPacket(body, csNetManager.Url_Type.WebInquiry, base.gameObject, receiveData);
	}
	
	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// Returns false only when no response text arrived; a response that fails jsoResultCheck
		// still returns true.
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			// jsonなしエラー
			return false;
		}

		JSONObject jso = new JSONObject(jsonStr);

		// 戻りステータスチェック
		if ( jsoUtil.jsoResultCheck(jso) == false )
		{
			return true; // エラーだけど結果ないよ
		}

		switch ( type )
		{
			case csNetManager.Url_Type.WebInquiry:
			{
				// 問い合わせ送れたらお問い合わせ内容を消す
				PlayerPrefs.DeleteKey("kuserkey_inquiry_content");
				// Only the content draft was removed, so the email stays saved for the next
				// inquiry.
				string str = csGameManager.GetString("CM000080") + "\n" + csGameManager.GetString("CM000081");
					
				csWebInquiryResultPopup popup;
				popup = csWebInquiryResultPopup.show(str);
				// Whichever button the result popup reports, the form closes.
				popup.evActionOk += (key) => {
					this.OnClose();
					return;
				};
				popup.evActionYes += (key) => {
					this.OnClose();
					return;
				};
				popup.evActionBack += (key) => {
					this.OnClose();
					return;
				};
					
			}
			
			break;
		
		default:
			break;
		}

		return true;
	}
}
