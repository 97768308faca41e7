/*
 * Runs a two-choice question screen. setData fills the question and answer labels, picks the show
 * clip, and disables the buttons. finishedShowAnimation runs the tutorial check and enables the
 * buttons again. Picking an answer records it, disables the buttons and sends an EndSelect packet.
 * A successful reply plays the correct or incorrect clip. finishedHideAnimation then raises
 * evSelectedItem after 0.1 s. _isAnimationNow blocks further taps from the moment a choice is made
 * until the event has been sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 探偵になる用の 選択肢画面
/// </summary>
public class csSelectThiefNormal : MonoBehaviour
{
	// 表示、非表示用のアニメーション
	[SerializeField] private Animation _showAnimation;

	// 選択肢用のラベル
	[SerializeField] private UILabel[] _labelSelects;

	// 質問文
	[SerializeField] private UILabel _labelQuestion;

	// 選択肢のマスターデータ1
	private SelectData _answer01Data;

	private SelectData _answer02Data;
	
	// 選択したもの
	private SelectData _selectedData;

	// アニメーション中かどうか？
	private bool _isAnimationNow;

	// タップされた時に送るイベント
	public delegate void SelectedItem( SelectData data );
	public event SelectedItem evSelectedItem;

	// 選択肢のタップを可能にするオブジェクト
	[SerializeField] private BoxCollider[] _boxBtns ;

	private string _animationActionId;

	private bool isItLastSeason = false;

	/// <summary>
	/// データをセットして、画面遷移
	/// </summary>
	/// <param name="seasonId">Season identifier.</param>
	/// <param name="question">Question.</param>
	/// <param name="answerList">Answer list.</param>
	/// <param name="actionId">Action identifier.</param>
	public void setData( string seasonId, string question, List<SelectData> answerList, string actionId)
	{
		// Season "21" swaps each button's default sprite and makes the screen use the "Last"
		// variants of every clip.
		if (!string.IsNullOrEmpty (seasonId) && seasonId.Equals ("21")) {
			// change btn image to.
			this.isItLastSeason = true;
			for(int i=0; i<_boxBtns.Length;i++){
				Transform spriteObject = _boxBtns[i].transform.FindChild("Sprite default");
				if(spriteObject != null){
					spriteObject.GetComponent<UISprite>().spriteName = "btn_home_story_on";
				}
			}
		}

		_labelQuestion.text = question;

		this._animationActionId = actionId;
		int counter = 0;
		// Only answers whose localId equals actionId are used. They fill the labels in list order,
		// and the first two become answer 1 and answer 2.
		for( int i = 0; i < answerList.Count; i ++ )
		{
			SelectData money = answerList[ i ];
			if (money.localId.Equals (actionId)) {
				_labelSelects[counter].text = money.text;
				if (counter == 0) {
					_answer01Data = money;
				} else if (counter == 1) {
					_answer02Data = money;
				}
				counter ++;
			}
		}

		string animName = "DoubtSelectShow";
		if (this.isItLastSeason) {
			animName = "DoubtLastSelectShow";
		}
		_showAnimation.clip = _showAnimation.GetClip( animName );

		_showAnimation.Play();

		_isAnimationNow = true;

		if( _boxBtns != null )
		{
			foreach( BoxCollider boxBtn in _boxBtns )
				boxBtn.enabled = false;
		}
	}

	/// <summary>
	/// 画面遷移終了時に
	/// </summary>
	public void finishedShowAnimation( )
	{
		_isAnimationNow = false;

		// _animationActionId is stored by setData so the tutorial check can use it here.
		csTutorialManager.CheckTutorial( csTutorialMasterInfo.StartType.SelectDoubts, _animationActionId);

		if( _boxBtns != null )
		{
			foreach( BoxCollider boxBtn in _boxBtns )
				boxBtn.enabled = true;
		}
	}

	/// <summary>
	/// 画面遷移が終わったら
	/// </summary>
	public void finishedHideAnimation( )
	{
		// The coroutine passes along the choice recorded by OnSelect01 or OnSelect02.
		StartCoroutine(sendEvent( _selectedData ));
	}

	/// <summary>
	/// 選択肢 1選んだら
	/// </summary>
	public void OnSelect01( )
	{
		if( _isAnimationNow )
			return;

		_isAnimationNow = true;
		_selectedData = _answer01Data;

		if( _boxBtns != null )
		{
			foreach( BoxCollider boxBtn in _boxBtns )
				boxBtn.enabled = false;
		}

		// The result animation waits for the server reply in receiveData; this call does not play
		// it.
		sendEndDoubt (_selectedData.masterId);
	}

	/// <summary>
	/// 選択肢 2選んだら
	/// </summary>
	public void OnSelect02( )
	{
		if( _isAnimationNow )
			return;

		_isAnimationNow = true;
		_selectedData = _answer02Data;
	
		if( _boxBtns != null )
		{
			foreach( BoxCollider boxBtn in _boxBtns )
				boxBtn.enabled = false;
		}

		sendEndDoubt (_selectedData.masterId);
	}

	private IEnumerator sendEvent( SelectData data )
	{
		yield return new WaitForSeconds( 0.1f );

		if( evSelectedItem != null )
			evSelectedItem( data );

		_isAnimationNow = false;
	}

	//選ばれた時のアニメーション
	private void playSelectedAnimation()
	{
		string selected;
		// Answer 1 is the one treated as correct: choosing it plays the Correct clip, and anything
		// else plays InCorrect.
		if (_answer01Data.Equals(_selectedData)) {
			selected = "DoubtSelectCorrect";
			if (this.isItLastSeason) {
				selected = "DoubtLastSelectCorrect";
			}
		} else {
			selected = "DoubtSelectInCorrect";
			if (this.isItLastSeason) {
				selected = "DoubtLastSelectInCorrect";
			}
		}
		_showAnimation.clip = _showAnimation.GetClip( selected);
		
		_showAnimation.Play();
	}

	private void sendEndDoubt( string masterId)
	{
		string[] name = new string[] {"choice_info_master_id", masterId};
		C.GM().NetMgr.SendPacket(name, csNetManager.Url_Type.EndSelect ,base.gameObject,receiveData);
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// An empty or null reply returns false, and no animation plays.
		if (jsonStr == null || jsonStr.Equals(string.Empty))
			return false;

		JSONObject json = new JSONObject(jsonStr);
		// The selection animation plays only when the result check passes.
		if (jsoUtil.jsoResultCheck(json))
		{
			switch (type)
			{
				case csNetManager.Url_Type.EndSelect:
					//show story answer
					playSelectedAnimation();
					break;
			}
		}


		return true;
	}
}
