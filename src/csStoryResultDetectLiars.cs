/*
 * Extends the shared liar-selection result screen. It requests the stage's suspects and speeches,
 * turns the reply into liar and speech lists for FinishLoad, and fades into the speeches view when
 * a liar is picked. Its back button either returns home for the one stage ID with no
 * reinvestigation, or asks the server to return to reinvestigation and opens that result screen on
 * reply. The animation event overrides act only on the Prev and Reminisce values of _nextScene.
 */
using System.Collections.Generic;
using UnityEngine;

public class csStoryResultDetectLiars : csStoryResultLiars
{
	[SerializeField] private UILabel _labelPrevBtn;
	[SerializeField] private GameObject _objBackBtn;

	private bool _isNotReinvestigation = false;

	#region MonoBehaviour
	protected override void Start()
	{
		base.Start();

		GM.SoundMgr.playBGM("Project/Detect/Sound/bgm_thinkingtime");

		csStoryResultSwapData swap = (GM.SwapData as csStoryResultSwapData);
		string id = swap.DetectData.StageID;
		// Only stage 00_01_01 gets the home label and a hidden back button; every other stage ID
		// offers the return to reinvestigation.
		if (id.Equals("00_01_01"))
		{
			_isNotReinvestigation = true;
			_labelPrevBtn.text = csGameManager.GetString("RT000018"); /* HOMEに戻る */
		}
		else
		{
			_labelPrevBtn.text = csGameManager.GetString("RT000017"); /* 再捜査処 へ */
		}

		_objBackBtn.SetActive(!_isNotReinvestigation);
	}
	#endregion

	#region UI
	public void OnReturnReinvestigation()
	{
		if (_isNotReinvestigation)
		{
			GM.MoveSceneHome();
		}
		else
		{
			sendReturnReinvestigation();
		}
	}
	protected override void OnSelectLiar(int idx)
	{
		// A selection made while an animation is playing is ignored.
		if (this.IsPlaying()) return;

		csStoryResultSwapData swap = (GM.SwapData as csStoryResultSwapData);
		// An index at or beyond the liar count does nothing.
		if (idx < swap.LiarList.Count)
		{
			csStoryResultLiarInfo liar = swap.LiarList[idx];
			(GM.SwapData as csStoryResultSwapData).selectLiar(liar);

			// The speeches view is loaded while the screen is faded out, and the fade-out object
			// is removed before fading back in.
			csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation animOut) =>
			{
				LoadViewWithType(csStoryResult.StoryResultType.DetectSpeeches);

				if (animOut != null)
				{
					animOut.Remove();
				}

				csMoveSceneAnimation.FadeInAlpha();
			});
		}
	}
	#endregion

	#region net
	protected override void sendGetLiarSelection()
	{
		string sceStageId = _data.DetectData.StageID;
		string[] sendData =
		{
			"sce_stage_id", sceStageId
		};
		GM.NetMgr.SendPacket(sendData, csNetManager.Url_Type.DTGetLiarSelection, this.gameObject, receiveData);
	}
	private void sendReturnReinvestigation()
	{
		string sceStageId = _data.DetectData.StageID;
		string[] sendData =
		{
			"sce_stage_id", sceStageId
		};
		GM.NetMgr.SendPacket(sendData, csNetManager.Url_Type.DTReturnReinvestigation, this.gameObject, receiveData);
	}
	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return false;
		}

		JSONObject json = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(json))
		{
			switch (type)
			{
				case csNetManager.Url_Type.DTGetLiarSelection:
					//GET_LIAR_SELECTION
					{
						List<csStoryResultLiarInfo> list = new List<csStoryResultLiarInfo>();
						List<csStoryResultSpeechInfo> speechList = new List<csStoryResultSpeechInfo>();
						// Maps each char_no to its judgement so speeches can take it over; if a
						// char_no repeats, the later entry's value is kept.
						Dictionary<int, string> judgementByChar = new Dictionary<int, string>();

						string sce_stage_id = jsoUtil.jsoStringRead(json, "res_data", "sce_stage_id");                             /* 本シナリオ番号				        例)1_1_1 */

						int liar_char_cnt = jsoUtil.jsoIntRead(json, "res_data", "liar_char_cnt");
						for (int i = 0; i < liar_char_cnt; i++)
						{
							int char_no = jsoUtil.jsoIntRead(json, "res_data", "liar_char", i, "char_no");                          /* キャラクター番号 */
							string char_survey = jsoUtil.jsoStringRead(json, "res_data", "liar_char", i, "char_survey");           /* 容疑者名 */
							string judgement = jsoUtil.jsoStringRead(json, "res_data", "liar_char", i, "judgement");                /* 有罪判断 N:未判断 Y:有罪判断済み */
							string char_thumb_char = jsoUtil.jsoStringRead(json, "res_data", "liar_char", i, "char_thumb_char");    /* 容疑者サマネ */
							string char_thumb_speech = jsoUtil.jsoStringRead(json, "res_data", "liar_char", i, "char_thumb_speech");/* 発言サマネ */

							csStoryResultLiarInfo liar = new csStoryResultLiarInfo();
							liar.Init(char_no, char_survey, judgement, char_thumb_char, char_thumb_speech);
							judgementByChar[char_no] = judgement;

							list.Add(liar);
						}

						int liar_speech_cnt = jsoUtil.jsoIntRead(json, "res_data", "liar_speech_cnt");
						for (int i = 0; i < liar_speech_cnt; i++)
						{
							string speech_id = jsoUtil.jsoStringRead(json, "res_data", "liar_speech", i, "speech_id");            /* スピーチマスタ番号 */
							int char_no = jsoUtil.jsoIntRead(json, "res_data", "liar_speech", i, "char_no");                                 /* 容疑者番号 */
							string speech = jsoUtil.jsoStringRead(json, "res_data", "liar_speech", i, "speech");                   /* 発言データ */
							// Reads judgement from the liar_char entry with the same char_no, not from
							// liar_speech.
							string judgement;                /* 発言者関連付ける */
							// A speech whose char_no matches no liar gets an empty judgement.
							if (!judgementByChar.TryGetValue(char_no, out judgement))
							{
								judgement = string.Empty;
							}

							csStoryResultSpeechInfo item = new csStoryResultSpeechInfo();
							item.Init(speech_id, char_no, speech, judgement);
							speechList.Add(item);
						}

						// Hands the stage ID and both lists, in server order, to the base screen.
						FinishLoad(sce_stage_id, list, speechList);
					}
					break;
				case csNetManager.Url_Type.DTReturnReinvestigation:
					//RETURN REINVESTIGATION
					{
						csStoryResultSwapData swap = (GM.SwapData as csStoryResultSwapData);
						// The stage ID comes from the current swap data, and the new result screen
						// replaces this one without stacking.
						string sceStageId = swap.DetectData.StageID;

						csStoryResultSwapData reinv = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0,
																				csStoryResult.StoryResultType.DetectReinvestigation);
						reinv.DetectData.setReinvestigationStageId(sceStageId);
						GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, reinv);
					}
					break;
			}
		}
		return true;
	}
	#endregion

	#region Event
	public override void evStartAnimation()
	{
		// Prev fades out and then goes to the previous scene, and Reminisce loads the reminisce
		// view; Speeches and None do nothing here.
		switch (_nextScene)
		{
			case NextSceneType.Prev:
				csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation anim) =>
				{
					GM.MovePrevScene();
				});
				break;
			case NextSceneType.Reminisce:
				StoryResult.LoadReminisce();
				break;
			case NextSceneType.Speeches:
				//do nothing.
				break;
			case NextSceneType.None:
				break;
		}
	}

	public override void evEndAnimation()
	{
		// Every listed case is empty, so the end of an animation triggers no move.
		switch (_nextScene)
		{
			case NextSceneType.Prev:
				break;
			case NextSceneType.Reminisce:
				break;
			case NextSceneType.Speeches:
				//do nothing.
				break;
			case NextSceneType.None:
				break;
		}
	}
	#endregion
}
