/*
 * Shows the result screen for a quiz and the rewards it earned. Show loads the prefab and stores
 * the swap data, the player's selections and an optional outro object, all of which must be set
 * before Unity runs Start. Start hides the widget and sends the stage id and the selections as
 * JSON to the server. The reply handler removes the outro, starts the screen animation, sets the
 * rank sprite, reward labels and character picture, and keeps the reply. evMessageStart then types
 * the conclusion while the animation is paused, evFinishAnimation unlocks the button and opens the
 * reward popup, and OnButtonSelected fades back to the story map.
 */
using UnityEngine;
using System;
using Network;

public class csSumatoriStoryResultQuizResult : csFullSCComponentBase
{
	[SerializeField]
	private UIWidget _widget = null;
	[SerializeField]
	private UILabel _labelRank = null;
	[SerializeField]
	private UILabel _labelConclusion = null;
	[SerializeField]
	private UILabel _labelTickets = null;
	[SerializeField]
	private UILabel _labelPoints = null;
	[SerializeField]
	private Animation _animTickets = null;
	[SerializeField]
	private Animation _animPoints = null;

	[SerializeField]
	private UISprite _spriteRank = null;

	[SerializeField]
	private UITexture _texCharacter = null;

	/// <summary>
	/// The Animation on this same object, fetched in Awake; setting its clip speed to 0 and back to
	/// 1 holds the screen sequence while the conclusion text is typed.
	/// </summary>
	private Animation _anim = null;

	private csSumatoriStoryResultQuizGameUserSelect _userSelect = null;
	private csStoryResultSwapData.Sumatori _data = null;
	private csSumatoriQuizResultInfo _resultInfo = null;
	private csSumatoriStoryResultQuizOutro _outro = null;

	private TypeEffect _typeEffect = null;
	/// <summary>
	/// Stays true until evFinishAnimation runs, and OnButtonSelected ignores presses while it is
	/// true.
	/// </summary>
	bool _isAnimationNow = true;

	/// <summary>
	/// Start reads _data and _userSelect, so they are set here right after the prefab is loaded;
	/// outro may be null and is otherwise destroyed once the server reply arrives.
	/// </summary>
	public static csSumatoriStoryResultQuizResult Show(csStoryResultSwapData.Sumatori data, csSumatoriStoryResultQuizGameUserSelect userSelect, csSumatoriStoryResultQuizOutro outro = null)
	{
		csSumatoriStoryResultQuizResult storyResult = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultQuizResult>(C.MAINROOT(), "StoryResult", "StoryResultSumatoriQuizResult");

		storyResult.setResultData(data);
		storyResult.setUserSelect(userSelect);
		storyResult._outro = outro;

		return storyResult;
	}

	protected override void Awake()
	{
		base.Awake();

		this._anim = this.gameObject.GetComponent<Animation>();
		this._typeEffect = this._labelConclusion.GetComponent<TypeEffect>();
	}

	protected override void Start()
	{
		base.Start();

		// Kept invisible until OnEndQuizRequest sets alpha to 1, so nothing shows before the
		// server has answered.
		this._widget.alpha = 0;

		// The rest of the setup happens in OnEndQuizRequest when the reply comes back.
		this.sendEndQuizSelection(this._data.StageId, this._userSelect.ToJson());
	}

	private void setResultData(csStoryResultSwapData.Sumatori data)
	{
		this._data = data;
	}

	private void setUserSelect(csSumatoriStoryResultQuizGameUserSelect userSelect)
	{
		this._userSelect = userSelect;
	}

	/// <summary>
	/// Clears the busy flag so the button responds, then shows the popup with the reward info kept
	/// from the server reply.
	/// </summary>
	public void evFinishAnimation()
	{
		this._isAnimationNow = false;

		csSumatoriStoryResultQuizResultPopup.Show(this._resultInfo);
	}

	public void evMessageStart()
	{
		// Speed 0 freezes the screen animation at its current point until the typing finishes.
		this._typeEffect.SetText(this._resultInfo.conclusionMessage,0);
		this._anim[this._anim.clip.name].speed = 0;

		// When typing ends the screen animation resumes and both reward items play their get
		// animation.
		this._typeEffect.evFinishTypeEffect += () =>
		{
			this._anim[this._anim.clip.name].speed = 1;

			this._animTickets.Play("QuizResultItemGetAni");
			this._animPoints.Play("QuizResultItemGetAni");
		};

		C.GM().SoundMgr.play("Project/Sumatori/Sound/Quiz/seqz_award");
	}

	public void OnButtonSelected()
	{
		if (this._isAnimationNow)
			return;

		// After the fade-out, moves to the story map with this stage id in the swap data, then
		// closes this screen.
		csMoveSceneAnimation.FadeOutAlpha((anim) =>
		{
			csStoryMapSumatoriSwapData storyMapSumatoriSwapData = new csStoryMapSumatoriSwapData(csGameManager.SceneState.STORY_MAP, 14, 0);
			storyMapSumatoriSwapData.setData(this._data.StageId);

			GM.MoveScene(csGameManager.SceneState.STORY_MAP, storyMapSumatoriSwapData);

			this.OnBack();
		});
	}

	#region Network
	private void sendEndQuizSelection(string stageId, string answer)
	{
		csNetEndQuizRequest request = csNetRequest<csSumatoriQuizResultInfo, csNetEndQuizRequest>.GetRequest(this.gameObject);
		request.AddParam("sce_stage_id", stageId);
		request.AddParam("selected_numbers", answer);

		// The server's reply is handled by OnEndQuizRequest.
		request.OnResult = this.OnEndQuizRequest;
		request.Send();
	}

	private void OnEndQuizRequest(csSumatoriQuizResultInfo quizResultInfo)
	{
		// The outro is destroyed only once the result is in, and the field is cleared so it is not
		// destroyed twice.
		if(this._outro != null)
		{
			Destroy(this._outro.gameObject);
			this._outro = null;
		}

		C.GM().SoundMgr.play("Project/Sumatori/Sound/se99_fin");

		// evMessageStart and evFinishAnimation read _resultInfo, which is set a few lines below
		// within this same call.
		this._anim.Play();

		this._resultInfo = quizResultInfo;

		this._widget.alpha = 1;

		// Ranks other than S, A and B leave the sprite as it is in the prefab.
		switch(quizResultInfo.rank)
		{
			case "S":
				this._spriteRank.spriteName = "quiz_img_s";
				break;

			case "A":
				this._spriteRank.spriteName = "quiz_img_a";
				break;

			case "B":
				this._spriteRank.spriteName = "quiz_img_b";
				break;
		}


		// The "@d" marker in the localized text is replaced by the reward, formatted with no
		// decimals.
		string tmp = csGameManager.GetString("QZ000002");
		this._labelTickets.text = tmp.Replace("@d", quizResultInfo.ticketsReward.ToString("0"));

		tmp = csGameManager.GetString("QZ000003");
		this._labelPoints.text = tmp.Replace("@d", quizResultInfo.pointsReward.ToString("0"));

		// Runs only after the server has answered, so the selections were already sent.
		this._userSelect.RemoveContinueKeys();

		// レスポンスのみからキャラクター画像を取ってきます・・・・
		this._texCharacter.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + quizResultInfo.characterImage);
		// Resizes the texture widget to the native size of the loaded image.
		this._texCharacter.MakePixelPerfect();
	}
	#endregion
}
