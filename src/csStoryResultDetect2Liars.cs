/*
 * Runs the screen where the player picks which of three characters lied, and then which of that
 * character's three speeches. Start requests the selection data, and receiveData parses it and
 * hands it to FinishLoad, which sets the portraits and plays the opening. _phase moves through the
 * LiarsPhase values, with each Waiting phase set only in an animation's completion callback, so
 * input is ignored while animating. OnPrev steps back one choice by replaying the animation in
 * reverse, or leaves for reinvestigation. OnDicision sends the final choice, and the server reply
 * moves to the story or home.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 見破れ「犯人Lv2」嘘つき選択画面
/// </summary>
public class csStoryResultDetect2Liars : csStoryResultBase
{
    [SerializeField]
    private UITexture textureCharacter1;
    [SerializeField]
    private UITexture textureCharacter2;
    [SerializeField]
    private UITexture textureCharacter3;

    [SerializeField]
    private UITexture textureSelected;

    [SerializeField]
    private UILabel labelSpeech1;
    [SerializeField]
    private UILabel labelSpeech2;
    [SerializeField]
    private UILabel labelSpeech3;

    [SerializeField]
    private csStoryResultDetect2LiarsAnimation animation;

    public enum LiarsPhase
    {
        Opening,
        WaitingSelectCharacter,
        CharacterSelected, 
        WaitingSelectSpeech,
        SpeechSelected,
        WaitingDone,
        Done,
    }

    /// <summary>
    /// Input handlers act only in the matching Waiting phase. Intermediate phases mark an animation
    /// in progress.
    /// </summary>
    private LiarsPhase _phase;

    /// <summary>
    /// Set by Init. It must be set before Start, which reads DetectData.StageID.
    /// </summary>
    protected csStoryResultSwapData _data;

    /// <summary>
    /// Both indices are in the range 0 to 2, set by the three button handlers.
    /// </summary>
    private int selectCharacterIndex;
    private int selectSpeechIndex;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        GM.SoundMgr.playBGM("Project/Detect/Sound/bgm_thinkingtime");

        sendGetLiarSelection();
    }

    public override void Init(csStoryResultSwapData data)
    {
        _data = data;
    }

    /// <summary>
    /// Requires GM.SwapData to be a csStoryResultSwapData and liarList to hold at least three
    /// entries, one per portrait.
    /// </summary>
    protected void FinishLoad(string liarId, List<csStoryResultLiarInfo> liarList, List<csStoryResultSpeechInfo> speechList)
    {
        csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
        swapData.setLiarList(liarId, liarList, speechList);

        textureCharacter1.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[0].ThumbChar);
        textureCharacter2.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[1].ThumbChar);
        textureCharacter3.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[2].ThumbChar);

        _phase = LiarsPhase.Opening;
        // The opening's completion opens character selection. For IsLiarsFromBad, the tutorial
        // check is run with a completion that calls OnDicision.
        animation.PlayOpening(() =>
        {
            _phase = LiarsPhase.WaitingSelectCharacter;

            if (_data.DetectData.IsLiarsFromBad)
            {
                csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2LiarsFromBadEnding, _data.LiarId, (csTutorialMasterInfo info) =>
                {
                    OnDicision();
                });
            }
        }, 
        false);
    }

    /// <summary>
    /// Keeps only the speeches of the chosen character, sorted by SpeechId. Label n then shows list
    /// entry n-1, and OnDicision rebuilds the same list so the index maps back to the same speech.
    /// At least three speeches must match.
    /// </summary>
    private void SetSpeeches(int index)
    {
        List<csStoryResultSpeechInfo> speechList = _data.SpeechList.FindAll((csStoryResultSpeechInfo x) =>
        {
            return x.CharNo == _data.LiarList[index].CharNo;
        });
        speechList.Sort((a, b) =>
        {
            return a.SpeechId.CompareTo(b.SpeechId);
        });

        labelSpeech1.text = speechList[0].Speech;
        labelSpeech2.text = speechList[1].Speech;
        labelSpeech3.text = speechList[2].Speech;
    }

    /// <summary>
    /// Waiting for a character sends the reinvestigation request. The later phases replay the
    /// previous selection animation in reverse and land back in the prior Waiting phase.
    /// </summary>
    public void OnPrev()
    {
        if (animation.isAnimating)
            return;

        if (_phase == LiarsPhase.WaitingSelectCharacter)
        {
            sendReturnReinvestigation();
        }
        else if (_phase == LiarsPhase.WaitingSelectSpeech)
        {
            _phase = LiarsPhase.CharacterSelected;
            animation.PlaySelectCharacter(selectCharacterIndex, () =>
            {
                _phase = LiarsPhase.WaitingSelectCharacter;
            }, true);
        }
        else if (_phase == LiarsPhase.WaitingDone)
        {
            _phase = LiarsPhase.SpeechSelected;
            animation.PlaySelectSpeech(selectSpeechIndex, () =>
            {
                _phase = LiarsPhase.WaitingSelectSpeech;
            }, true);
        }
    }

    /// <summary>
    /// Acts only in WaitingDone. Setting Done first means a repeated call sends nothing.
    /// </summary>
    public void OnDicision()
    {
        if (_phase == LiarsPhase.WaitingDone)
        {
            _phase = LiarsPhase.Done;

            List<csStoryResultSpeechInfo> speechList = _data.SpeechList.FindAll((csStoryResultSpeechInfo x) =>
            {
                return x.CharNo == _data.LiarList[selectCharacterIndex].CharNo;
            });
            speechList.Sort((a, b) =>
            {
                return a.SpeechId.CompareTo(b.SpeechId);
            });

            string liarId = _data.LiarId;
            // The list is filtered and sorted as in SetSpeeches, so selectSpeechIndex picks the
            // speech the player saw in that label.
            int liarCharNo = _data.LiarList[selectCharacterIndex].CharNo;
            string liarSpeechId = speechList[selectSpeechIndex].SpeechId;
            sendEndLiarSelection(liarId, liarCharNo, liarSpeechId);
        }
    }

    public void OnSelectCharacter1()
    {
        OnSelectCharacter(0);
    }

    public void OnSelectCharacter2()
    {
        OnSelectCharacter(1);
    }

    public void OnSelectCharacter3()
    {
        OnSelectCharacter(2);
    }

    public void OnSelectCharacter(int index)
    {
        if (animation.isAnimating)
            return;

        if (_phase == LiarsPhase.WaitingSelectCharacter)
        {
            _phase = LiarsPhase.CharacterSelected;

            selectCharacterIndex = index;

            // Index 0 uses the first portrait, 1 the second, and any other value the third.
            Texture texture = index == 0 ? textureCharacter1.mainTexture : index == 1 ? textureCharacter2.mainTexture : textureCharacter3.mainTexture;
            textureSelected.mainTexture = texture;

            SetSpeeches(index);

            animation.PlaySelectCharacter(selectCharacterIndex, () =>
            {
                _phase = LiarsPhase.WaitingSelectSpeech;

                // Speech selection opens only after the character animation completes, and the
                // tutorial check runs at that point.
                csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2SelectLiar, _data.LiarId);
            }, false);
        }
    }

    public void OnSelectSpeech1()
    {
        OnSelectSpeech(0);
    }

    public void OnSelectSpeech2()
    {
        OnSelectSpeech(1);
    }

    public void OnSelectSpeech3()
    {
        OnSelectSpeech(2);
    }

    public void OnSelectSpeech(int index)
    {
        if (animation.isAnimating)
            return;

        if (_phase == LiarsPhase.WaitingSelectSpeech)
        {
            _phase = LiarsPhase.SpeechSelected;

            selectSpeechIndex = index;
            animation.PlaySelectSpeech(selectSpeechIndex, () =>
            {
                // WaitingDone is what OnDicision requires.
                _phase = LiarsPhase.WaitingDone;

                csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2SelectSpeech, _data.LiarId);
            }, false);
        }
    }

    /// <summary>
    /// 嘘つき選択情報取得
    /// </summary>
    private void sendGetLiarSelection()
    {
        string stageId = _data.DetectData.StageID;

        string[] param = 
        {
            "sce_stage_id", stageId
        };
        GM.NetMgr.SendPacket
            (param, csNetManager.Url_Type.DTGetLiarSelection, this.gameObject, receiveData);
    }

    /// <summary>
    /// 嘘つき選択終了
    /// </summary>
    private void sendEndLiarSelection(string liarId, int liarCharNo, string liarSpeechId)
    {
        // liarId is the sce_stage_id read from the DTGetLiarSelection reply and stored through
        // setLiarList.
        string[] param = 
        {
            "sce_stage_id",     liarId, 
            "liar_char_no",     liarCharNo.ToString(), 
            "liar_speech_id",   liarSpeechId
        };
        GM.NetMgr.SendPacket
            (param, csNetManager.Url_Type.DTEndLiarSelection, this.gameObject, receiveData);
    }

    /// <summary>
    /// 調査に戻る
    /// </summary>
    private void sendReturnReinvestigation()
    {
        string stageId = _data.DetectData.StageID;

        string[] param = 
        {
            "sce_stage_id", stageId
        };
        GM.NetMgr.SendPacket
            (param, csNetManager.Url_Type.DTReturnReinvestigation, this.gameObject, receiveData);
    }

    /// <summary>
    /// 通信結果
    /// </summary>
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
            return false;

        JSONObject jso = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(jso))
        {
            switch(type)
            {
            case csNetManager.Url_Type.DTGetLiarSelection:
                {
                    List<csStoryResultLiarInfo> liarList = new List<csStoryResultLiarInfo>();
                    List<csStoryResultSpeechInfo> speechList = new List<csStoryResultSpeechInfo>();
                    // Maps char_no to judgement so that each speech can copy its character's
                    // judgement. A duplicate char_no keeps the last entry's value.
                    Dictionary<int, string> charJudgement = new Dictionary<int, string>();

                    // ステージID
                    string stage_id = jsoUtil.jsoStringRead(jso, "res_data", "sce_stage_id");

                    // 犯人部分の処理
                    int liar_char_cnt = jsoUtil.jsoIntRead(jso, "res_data", "liar_char_cnt");
                    for (int i = 0; i < liar_char_cnt; i++)
                    {
                        int char_no = jsoUtil.jsoIntRead(jso, "res_data", "liar_char", i, "char_no");
                        string char_survey = jsoUtil.jsoStringRead(jso, "res_data", "liar_char", i, "char_survey");
                        string teiki = jsoUtil.jsoStringRead(jso, "res_data", "liar_char", i, "judgement");
						string thumb_char = jsoUtil.jsoStringRead(jso, "res_data", "liar_char", i, "char_thumb_char");
						string thumb_speech = jsoUtil.jsoStringRead(jso, "res_data", "liar_char", i, "char_thumb_speech");

                        csStoryResultLiarInfo liarInfo = new csStoryResultLiarInfo();
                        liarInfo.Init(char_no, char_survey, teiki, thumb_char, thumb_speech);

                        liarList.Add( liarInfo );
                        charJudgement[char_no] = teiki;
                    }

                    // 嘘セリフ部分の処理
                    int liar_speech_cnt = jsoUtil.jsoIntRead(jso, "res_data", "liar_speech_cnt");
                    for (int i = 0; i < liar_speech_cnt; i++)
                    {
                        string speech_id = jsoUtil.jsoStringRead(jso, "res_data", "liar_speech", i, "speech_id");
                        int char_no = jsoUtil.jsoIntRead(jso, "res_data", "liar_speech", i, "char_no");
                        string speech = jsoUtil.jsoStringRead(jso, "res_data", "liar_speech", i, "speech");
                        // The judgement is taken from the liar_char entry with the same char_no.
                        string teiki;
                        // When no liar_char entry has this char_no, TryGetValue leaves teiki null.
                        charJudgement.TryGetValue(char_no, out teiki);

                        csStoryResultSpeechInfo speechInfo = new csStoryResultSpeechInfo();
                        speechInfo.Init(speech_id, char_no, speech, teiki);

                        speechList.Add( speechInfo );
                    }

                    FinishLoad(stage_id, liarList, speechList);
                }
                break;

            case csNetManager.Url_Type.DTEndLiarSelection:
                {
                    string stageStatus = jsoUtil.jsoStringRead(jso, "res_data", "u_sce_status");
                    string sceMasterId = jsoUtil.jsoStringRead(jso, "res_data", "sce_master_id");
                    string stageTitle = jsoUtil.jsoStringRead(jso, "res_data", "stage_title");
                    int needHpTicket = jsoUtil.jsoIntRead(jso, "res_data", "consumed_hp");

                    GM.GameInfo.CurrentStoryInfo.setSceneMasterId(sceMasterId);
                    GM.GameInfo.CurrentStoryInfo.StageTitle = stageTitle;
                    GM.GameInfo.CurrentStoryInfo.NeedHPTicket = needHpTicket;

                    string state = string.Empty;
                    // Only a master id the length of "01_01_01_01_01" yields a state. For
                    // "02_03_04_05_06" the state is "02_03_04", and any other length leaves it
                    // empty.
                    if (!string.IsNullOrEmpty(sceMasterId) && sceMasterId.Length == "01_01_01_01_01".Length)
                    {
                        state = sceMasterId.Substring(0, "01_01_01".Length);
                    }
                    // The completion of moveToStory goes to the home scene.
                    GameHandlerDetect.moveToStory(state, needHpTicket, false, false, false, 0, () =>
                    {
                        GM.MoveSceneHome();
                    });
                }
                break;

            case csNetManager.Url_Type.DTReturnReinvestigation:
                {
                    csStoryResultSwapData swapData = GM.SwapData as csStoryResultSwapData;
                    string stageId = swapData.DetectData.StageID;

					// Builds new swap data of type DetectReinvestigation that carries the current
					// stage id, and switches scene without stacking.
					csStoryResultSwapData inputData = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.DetectReinvestigation);
					inputData.DetectData.setReinvestigationStageId(stageId);
					GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, inputData);
                }
                break;
            }
        }

        return true;
    }
}
