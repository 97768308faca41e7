/*
 * Asks whether to spend points to read a story, and spends them. Show stores the scene master id
 * and the needed points, and Start fills the labels from them. Confirming completes at once when
 * no points are needed, opens the not-enough-points popup when AsPoint is short, or sends a
 * point-use request. A successful reply sets the needed points to zero and presses confirm again,
 * so completion always runs through the zero-points branch.
 */
using System;
using UnityEngine;

public class csSumatoriBuyOrReadASPopup : csPopupComponentBase
{

    #region SERIALIZE
    [Header("Label")]
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelMessage;

    [SerializeField]
    private UILabel _labelNeedPoint;

    [SerializeField]
    private UILabel _labelBtnYes;

    [SerializeField]
    private UILabel _labelBtnNo;

    #endregion

    public Action OnComplete;
    internal string _sceneMasterId;
    internal int _needPoint;

    public static csSumatoriBuyOrReadASPopup Show(string sceneMasterId, int needPoint, Action confirmCallback, Action CancelCallback)
    {
        const string resPath = "Popup";
        const string resName = "SumatoriBuyOrReadASPopup";
        var comp = csAssistFunc.LoadTargetProjectPrefab<csSumatoriBuyOrReadASPopup>(C.MAINROOT(), resPath, resName);
        // OnComplete is assigned, not appended, so it replaces any earlier handler.
        comp.OnComplete = confirmCallback;
        comp.te = CancelCallback;
        int depth = csAssistFunc.getForegroundDepth();
        comp.GetComponent<UIPanel>().depth = ++depth;

        //内部情報
        comp._sceneMasterId = sceneMasterId;
        comp._needPoint = needPoint;
        return comp;
    }

    protected override void Start()
    {


        base.Start();

        this.refreshLabel();
    }

    //ラベル更新
    private void refreshLabel()
    {
        //シーンマスターから、データ取得
        string sceStageId = null;

        // The stage id is the first eight characters, the length of "00_00_00", so "12_34_56_7"
        // becomes "12_34_56"; null, empty or ids of eight characters or fewer are used unchanged.
        if (!string.IsNullOrEmpty(this._sceneMasterId)
           && this._sceneMasterId.Length > "00_00_00".Length)
        {
            sceStageId = this._sceneMasterId.Substring(0, "00_00_00".Length);
        }
        else
        {
            sceStageId = this._sceneMasterId;
        }

        SumatoriStageData sssData = GM.StrMgr.SceStage.getSumatoriStageData(sceStageId);


        if (sssData != null )
        {
            this._labelMessage.text = sssData.SubTitle;
        }
        else
        {
            this._labelMessage.text = string.Empty;
        }
        // With needPoint 300 the "%d" placeholder in string ST000021 becomes "300"; zero or less
        // clears the label.
        if (_needPoint > 0)
        {

            //タイトル　300pt消費して「(タイトル名)」を読むかい？
            //文言「300pt消費して読む」はバックエンドから渡される値に以下を表示する。
            // "（数字）"部分は変数として取得される値に置き換え
            //本文：この続きを読むには300ptが必要です。ポイント数が足りています、ポイントを消費しますか？
            string text = csGameManager.GetString("ST000021");
            this._labelNeedPoint.text = text.Replace("%d", _needPoint.ToString());
        }
        else
        {
            this._labelNeedPoint.text = string.Empty;
        }

    }

    public void OnPressedCancelButton()
    {
        if (this.te != null)
        {
            this.te();
        }
        this.OnBack();
    }

    public void OnPressedConfirmButton()
    {
        if (this._needPoint == 0)
        {
            if (this.OnComplete != null)
            {
                this.OnComplete();
            }

            this.OnBack();
        }
        else
        {
            // When the needed points exceed AsPoint, the shortage popup is shown and its callback
            // calls refreshLabel.
            if (this._needPoint > C.GM().GameInfo.StatusInfo.AsPoint)
            {
                //ポイントを消費できない場合
                csSumatoriYouHaveNoPoint.Show(this._needPoint, () =>
                    {
                        //終了したので、更新するポイントをもう一度みせる
                        this.refreshLabel();
                    });

            }
            else
            {
                //整形
                string stageId = this._sceneMasterId.Substring(0, "00_00_00".Length);
                //サーバーへ通信で好きなストーリーの閲覧権限厚い
                this.sendUsePoint(stageId);
            }
        }
    }


    //     好きなストーリーの閲覧権限厚い　取得
    private void sendUsePoint(string stageId)
    {
        // The request names only the stage; replies go to receiveData, with no error callback
        // given.
        string[] aPack = { "sce_stage_id", stageId };

        GM.NetMgr.SendPacket(aPack, csNetManager.Url_Type.STUserPointToAnotherStory, gameObject, this.receiveData);
    }

    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject jsonObj = new JSONObject(jsonStr);

        // データ取得成功
        if (jsoUtil.jsoResultCheck(jsonObj))
        {
            switch (type)
            {
                case csNetManager.Url_Type.STUserPointToAnotherStory:
                    {
                        // Setting _needPoint to 0 before calling OnPressedConfirmButton sends that
                        // call down the zero-points branch, which runs OnComplete and closes;
                        // parsingCoin first updates the coin data from the reply.
                        this._needPoint = 0;
                        csGameManager.parsingCoin(jsonObj);
                        //面倒なので額面だけ変えて
                        this.refreshLabel();
                        //押す
                        this.OnPressedConfirmButton();
                    }
                    break;
            }
        }

        return true;
    }

}
