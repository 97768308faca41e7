/*
 * Runs a phone-style chat sub-mode inside a story. startLine parses the first row into
 * csStoryLineInitializeInfo, sets the status to Open, plays the open animation forward and asks
 * the main story to reset its drawing. When evMoePhoneOpenEnd is called in Open, the status
 * becomes Talk and OnTap requests rows through _evNextRow. Each setRowData adds a csStoryLineItem
 * to the grid. endLine marks the last row, so the next tap plays the animation backwards and sets
 * the status to Close. evMoePhoneOpenStart then reports completion through _evFinishedAnotherMode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csStoryLine : csStoryAnotherModeBase {
		
		public static readonly float kVALUE_PHONE_WIDTH = 705.0f;
		public static readonly float kVALUE_INPUTLABEL_WIDTH = 400.0f;
		/// <summary>
		/// This is the floor for _widgetDammy's height in setRowData. Reaching it exactly is what
		/// turns scrolling on.
		/// </summary>
		public static readonly int kVALUE_SCROLL_MINIMUM_HEIGHT = 2;
		
		[SerializeField]
		Animation _anim;

		[SerializeField]
		UIScrollView _scrollView;

		[SerializeField]
		UIPanel _panelNextScenario;

		private StoryLineStatus _status;

		[SerializeField]
		csMoePhoneGrid _grid;
		[SerializeField]
		UIWidget _widgetDammy;
		
		[SerializeField]
		UILabel _labelGroupTitle;

		private csStoryLineItem _currentLineItem;

		[SerializeField]
		UILabel _labelInputLabel;

		[SerializeField]
		UISprite _spriteTapIcon;

		private csStoryLineInitializeInfo _initializeInfo;
		
		/// <summary>
		/// The status cycles Wait, Open (startLine), Talk (evMoePhoneOpenEnd), Close (the closing
		/// tap), then Wait again (evMoePhoneOpenStart). Only Talk lets rows advance or auto play
		/// continue.
		/// </summary>
		private enum StoryLineStatus{
				Wait,
				Open,
				Talk,
				Close,
		}

		/// <summary>
		/// Returns null when the prefab is null or has no csStoryLine. Otherwise it stores the
		/// animation and callbacks before any row is fed.
		/// </summary>
		public static csStoryLine createInstanceFromPrefab( csStoryAnimation storyAni, 
		                                                    csStoryAnotherModeBase.FinishedAnotherMode ev,
		                                                    csStoryAnotherModeBase.NextRowAnotherMode evNext,
		                                                    csStoryAnotherModeBase.NeedResetMainStoryDraws evNeedReset,
		                                                    csStoryAnotherModeBase.MoveHome evMoveHome )
		{
				csStoryLine result = null;

				GameObject prefab = csAssistFunc.LoadTargetProjectPrefab( C.MAINROOT(), "Story", "Line" );
				if( prefab != null ) {
						result = prefab.GetComponent<csStoryLine>();
						if( result != null ) {
								result._storyAni	= storyAni;
								result._evFinishedAnotherMode	= ev;
								result._evNextRow				= evNext;
								result._evResetMainStory		= evNeedReset;
								result._evMoveHome 				= evMoveHome;
						}
				}
				
				return result;
		}

		private void setPhoneView( csStory.RowData row, csStoryDataManager dataManager )
		{
				if( 0 < row.Bg.Length && row.Bg[0] != null ) {
						string bgName = row.Bg[0].Org;
				}
		}

		/// <summary>
		/// Grid children are visited in order and destroyed while their local y is above
		/// C.kSC_HEIGHT. The loop stops at the first child at or below that height, so only a
		/// leading run of children is removed.
		/// </summary>
		private void removeOutItems()
		{
				foreach( Transform t in _grid.GetChildList() )	{
						if( C.kSC_HEIGHT < t.localPosition.y ) {
								DestroyObject( t.gameObject );
						}
						else {
								break;
						}
				}
		}

		/// <summary>
		/// The coroutine is started by name, so stopAutoPlay can stop it by the same name. In
		/// projects other than DETECT2 and SUMATORI, both methods do nothing.
		/// </summary>
		private void startAutoPlay()
		{
				if( C.kPROJECT == C.PROJECT.DETECT2 ) {
						StartCoroutine("autoPlay");
				}	
				else
				if( C.kPROJECT == C.PROJECT.SUMATORI ) {
						StartCoroutine("autoPlay");
				}	
		}

		private void stopAutoPlay()
		{
				if( C.kPROJECT == C.PROJECT.DETECT2 ) {
						StopCoroutine("autoPlay");
				}
				else
				if( C.kPROJECT == C.PROJECT.SUMATORI ) {
						StopCoroutine("autoPlay");
				}
		}

		public override bool isEnableNextRowData()
		{
				bool result = false;
				if( _status == StoryLineStatus.Talk ) {
						result = true;
				}
				return result;
		}

		public void setAuto( bool isAuto )
		{
				// This has no effect unless the status is Talk. Stopping before starting keeps a
				// single pending autoPlay run.
				if( isEnableNextRowData() ) {
						if( isAuto ) {
								stopAutoPlay();
								startAutoPlay();
						}
						else {
								stopAutoPlay();
						}
				}
		}

		public override bool setRowData( csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas )
		{
				removeOutItems();
				setPhoneView( row, dataManager );

				if( _currentLineItem != null ) {
						_currentLineItem.SetAlreadyRead();
				}

				// The shared _initializeInfo from startLine supplies names and icons to every
				// item.
				csStoryLineItem item = csStoryLineItem.createInstanceFromPrefab( row.getDirectCurrentRow(), dataManager, _initializeInfo );
				item.transform.localPosition = new Vector3( 0.0f, -item.height * 4.5f, 0.0f );
				
				// Each row shrinks the spacer by 1.5 item heights, clamped between the minimum and
				// its current height. For example, a spacer of 300 with 80-high items goes to 180,
				// then 60, then 2, and at 2 the scroll view is enabled.
				_widgetDammy.height = Mathf.Clamp( (int)(_widgetDammy.height - item.height * 1.5f), 
				                                                      kVALUE_SCROLL_MINIMUM_HEIGHT, _widgetDammy.height );
				if( _widgetDammy.height == kVALUE_SCROLL_MINIMUM_HEIGHT ) {
						_scrollView.enabled = true;
				}
				_grid.AddChild( item.transform );

				// A row whose UCharNo2 is 0 leaves the input label empty. Any other row puts its
				// text there, hidden with alpha 0.
				string content = row.UCharNo2 == 0 ? string.Empty : row.Content;
				_labelInputLabel.text = content;
				_labelInputLabel.alpha = 0.0f;
				_currentLineItem = item;
				
				// With global AutoPlay on, every new row schedules its own automatic tap.
				if( C.GM().GameInfo.AutoPlay ) {
						startAutoPlay();
				}

				return true;
		}

		/// <summary>
		/// Set by endLine and cleared by startLine. While set, the next valid tap closes the phone
		/// instead of requesting another row.
		/// </summary>
		private bool _isNextRowNotFound;

		public void startLine( csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas )
		{
				_isNextRowNotFound = false;
				_status = StoryLineStatus.Open;
				_spriteTapIcon.gameObject.SetActive( true );

				// The first row's content is the parameter string, not dialogue. Its parsed result
				// is reused by every later row item.
				_initializeInfo = new csStoryLineInitializeInfo( row.Content );

				// Resetting speed to 1 and time to 0 undoes the reversed playback left over from a
				// previous close.
				_anim.GetComponent<Animation>()["Anim_MoePhoneOpen"].speed = 1.0f;
				_anim.GetComponent<Animation>()["Anim_MoePhoneOpen"].time = 0.0f;
				_anim.Play();

				setPhoneView( row, dataManager );

				_labelGroupTitle.text = _initializeInfo.GroupName;

				if( _evResetMainStory != null ) {
						_evResetMainStory();
				}
		}

		private IEnumerator autoPlay()
		{
				// The coroutine waits the current auto-play speed in seconds and then taps as if
				// the player had. OnTap stops the coroutine first, so each row gets exactly one
				// automatic tap.
				yield return new WaitForSeconds( C.GM().GameInfo.CurrentAutoPlaySpeed );

				OnTap();
		}

		public void endLine( csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas )
		{
				// 行規定を超えた＝次の行はない＝タップしたら終わる
				_isNextRowNotFound = true;
				// The final row is still shown by setRowData. The flag only changes what the
				// following tap does.
				setRowData( row, dataManager, storyDatas );
		}

		public void OnTap()
		{
				stopAutoPlay();

				// A tap counts only in Talk with the tap icon shown. Hiding the icon while closing
				// makes every later tap ignored.
				if( _spriteTapIcon.gameObject.activeSelf && _status == StoryLineStatus.Talk ) {
						if( _isNextRowNotFound ) {
								_spriteTapIcon.gameObject.SetActive( false );
								if( _status != StoryLineStatus.Close ) {
										// Playing at speed -1 from the clip's full length runs the
										// open animation backwards, which closes the phone.
										_anim.GetComponent<Animation>()["Anim_MoePhoneOpen"].speed = -1.0f;
										_anim.GetComponent<Animation>()["Anim_MoePhoneOpen"].time = 
												_anim.GetComponent<Animation>()["Anim_MoePhoneOpen"].length;
										_anim.Play();
										_status = StoryLineStatus.Close;
								}
						}
						else {
								if( _evNextRow != null ) {
										_evNextRow();
								}
						}
				}
		}

		public void OnMoveHome()
		{
				_evMoveHome();
		}

		public void evMoePhoneOpenStart()
		{
				// This acts only after the closing tap. It returns to Wait and tells the main
				// story the sub-mode is done.
				if( _status == StoryLineStatus.Close ) {
						_status = StoryLineStatus.Wait;
						if( _evFinishedAnotherMode != null ) {
								_evFinishedAnotherMode();
						}
				}
		}

		public void evMoePhoneOpenEnd()
		{
				// The call to OnTap here fires _evNextRow in Talk, which requests the first chat
				// row.
				if( _status == StoryLineStatus.Open ) {
						_status = StoryLineStatus.Talk;
						OnTap();
				}
		}
}
