/*
 * Base top page behaviour for project-specific top pages: a tap-to-start button whose panel scales
 * and fades through iTween, and a tap handler that leads on to the story. Start can jump straight
 * into a sample story in test mode, and in the DETECT project hooks MoveToStory to the end of the
 * notices. OnTapToStart disables the button, fades the panel out, then starts the notices (DETECT)
 * or calls MoveToStory, which is empty here and virtual for subclasses.
 */
using UnityEngine;


using DG.Tweening;
using I2.Loc;


/// <summary>
/// topPageシーンが持つスクリプトのベースになるスクリプト
/// </summary>
public class csTopProjectTopPage : csFullSCComponentBase
{
	// 通知メッセージ関連.
	[SerializeField] protected csNoticeController _noticeController = null;
	protected override void Start()
	{
		base.Start();

		// Test mode loads the story with argument "0" at once, and nothing after this block runs.
		if( C.IsSampleStoryTestMode == true )
        {
            GM.bCheckResourceMode = false; // ここで falseになる
            int iArgumentParametor = 0;
            GM.GameInfo._debugLastPlayIdx = iArgumentParametor.ToString();

            csLoadStorySwapData data = new csLoadStorySwapData(
                csGameManager.SceneState.TOPPAGE,
                5,
                0,
                iArgumentParametor.ToString()
            );
            GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
            return; // ここで抜ける
        }

		// 通知終了後にストーリーマップへ移行する.
		if ((C.kPROJECT == C.PROJECT.DETECT) &&
			(_noticeController != null))
        {
			// The move happens when the notices started by OnTapToStart finish.
			_noticeController.evFinishedNotice += this.MoveToStory;
		}
		
		// Both early returns end Start with nothing skipped, since no code follows.
		if (C.kPROJECT == C.PROJECT.DETECT2)
		{
			return;
		}
		else if (C.kPROJECT == C.PROJECT.SUMATORI)
		{
			return;
		}
	}
	
	/// <summary>
	/// ストーリーマップへ移行する.
	/// </summary>
	protected virtual void MoveToStory()
	{
		return;
	}
	
	/// <summary>
	/// 「TAP TO START」の表示/非表示処理.
	/// </summary>
	public virtual void HideTapToStart()
	{
		if (_buttonTapToStart != null)
		{
			_buttonTapToStart.enabled = false;
		}
		
		if (_panelTapToStart != null)
		{
			_panelTapToStart.alpha = 0f;
		}
		
		return;
	}

    ///<summary>
    ///「TAP TO START」を表示する.
    ///</summary>
	public virtual void ShowTapToStart()
	{
		if (_buttonTapToStart != null)
		{
			_buttonTapToStart.enabled = true;
		}
		
		animFadeinTapToStart();
		
		return;
	}

	public virtual void StartTopPageAnimation()
	{
	}
	
	/// <summary>
	/// トップページタッチ時.
	/// </summary>
	public virtual void OnTapToStart()
	{
		// ゲーム移行用のアニメーション中ならなにもしない.
		if (csMoveSceneAnimation.current != null)
		{
			// Taps during a scene transition are ignored so one tap cannot start a second
			// transition.
			return;
		}
		
		// タップできなくする.
		if (_buttonTapToStart != null)
		{
			_buttonTapToStart.enabled = false;
		}
		animFadeoutTapToStart();
		
		// DETECT waits for the notices, whose end reaches MoveToStory through the handler added in
		// Start; every other project calls it directly.
		if (C.kPROJECT == C.PROJECT.DETECT)
		{
			_noticeController.StartNotice();
		}
		else if (C.kPROJECT == C.PROJECT.DETECT2)
		{
			MoveToStory();
		}
		else if (C.kPROJECT == C.PROJECT.SUMATORI)
		{
			MoveToStory();
		}
		else
		{
			MoveToStory();
		}

		return;
	}

	/// <summary>
	/// 「TAP TO START」のフェードイン開始処理.
	/// </summary>
	public virtual void animFadeinTapToStart()
	{
		if (_panelTapToStart != null)
		{
			float animTime = 0.4f;
			float timeSlide = 0f;

			// The range runs from 1 to 0, so with alpha = 1 - v the panel goes from transparent to
			// opaque while scale drops from 1.4 to 1.0 over 0.4 s; the handlers are named by
			// string on this GameObject.
			iTweenManager.PlayWithHashTable(1f,0f, animTime, timeSlide,"evUpdateFadein",iTween.EaseType.easeOutCubic.ToString(),iTween.LoopType.none,this.gameObject, "evFadeinEnd",this.gameObject);
		}
	}
	
	/// <summary>
	/// 「TAP TO START」のフェードアウト開始処理.
	/// </summary>
	public virtual void animFadeoutTapToStart()
	{
		if (_panelTapToStart != null)
		{
			float animTime = 0.4f;
			float timeSlide = 0f;

			// The reverse range from 0 to 1: alpha goes from 1 to 0 while scale grows from 1.0 to
			// 1.4.
			iTweenManager.PlayWithHashTable(0f,1f, animTime, timeSlide,"evUpdateFadeout", iTween.EaseType.easeOutCubic.ToString(), iTween.LoopType.none,this.gameObject,"evFadeoutEnd", this.gameObject);
		}
	}

	/// <summary>
	/// フェードインアニメーションUpdate.
	/// </summary>
	private void evUpdateFadein(float v)
	{
		// Linear map of v onto floor..ceiling; with the defaults, v = 0.5 gives 1.0 + 0.4 * 0.5 =
		// 1.2.
		float scSlide =  fadeinTapToStartScaleFloor + (
						(fadeinTapToStartScaleCeiling - fadeinTapToStartScaleFloor) * v);
		float alSlide = 1.0f - v;

		csAssistFunc.ScaleformSetXAndY(_panelTapToStart.transform, scSlide, scSlide);
		_panelTapToStart.alpha = alSlide;
	}
	
	/// <summary>
	/// フェードアウトアニメーションUpdate.
	/// </summary>
	private void evUpdateFadeout(float v)
	{
		float scSlide = fadeoutTapToStartScaleFloor + 
							((fadeoutTapToStartScaleCeiling - fadeoutTapToStartScaleFloor) * v);
		float alSlide = 1.0f - v;

		csAssistFunc.ScaleformSetXAndY(_panelTapToStart.transform, scSlide, scSlide);
		_panelTapToStart.alpha = alSlide;
	}

	/// <summary>
	/// フェードインアニメーション終了後処理.
	/// </summary>
	private void evFadeinEnd()
	{
		// Empty, but the tween calls it by this name when the fade-in ends.
		return;
	}
	
	/// <summary>
	/// フェードアウトアニメーション終了後処理.
	/// </summary>
	private void evFadeoutEnd()
	{
		return;
	}

	#region TapToStart

	/// <summary>
	/// スケールフロア.
	/// フェードイン開始時のスケール.
	/// </summary>
	public float fadeinTapToStartScaleFloor = 1.0f;

	/// <summary>
	/// スケールシーリング.
	/// フェードイン終了時のスケール.
	/// </summary>
	public float fadeinTapToStartScaleCeiling = 1.4f;

	/// <summary>
	/// スケールフロア.
	/// フェードアウト開始時のスケール.
	/// </summary>
	public float fadeoutTapToStartScaleFloor = 1.0f;

	/// <summary>
	/// スケールシーリング.
	/// フェードアウト終了時のスケール.
	/// </summary>
	public float fadeoutTapToStartScaleCeiling = 1.4f;
	
	/// <summary>
	/// Null is allowed; show, hide and tap skip it.
	/// </summary>
	[SerializeField] protected UIButton _buttonTapToStart = null;
	
	/// <summary>
	/// When null, neither tween is started and hiding does nothing to alpha.
	/// </summary>
	[SerializeField] protected UIPanel _panelTapToStart = null;

	#endregion TapToStart
}
