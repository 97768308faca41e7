/*
 * Base for gacha popups that plays a how-to sequence and closes with a fade. RoundHowTo fades the
 * panel in while the character slides 25 units right. It then shows the first message in a frame
 * that fades in while sliding 12 units, stays in that phase while touches advance through the
 * messages, and finally fades the panel out. OnTouchUpHowTo and OnSkipHowTo change _howToPhase,
 * which the coroutine polls each frame, so InitHowTo must fill the message list before RoundHowTo
 * runs. EndGacha closes through OnBack and then raises evGachaComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csThiefGachaPopupBase : csPopupComponentBase
{
    [SerializeField]
    UIPanel _panelHowTo;
    [SerializeField]
    UISprite _spriteHowToCharacter;
    [SerializeField]
    UISprite _spriteHowToMessageFrame;
    [SerializeField]
    TypeEffect _howToTypeEffect;

    /// <summary>
    /// Shared between RoundHowTo and the touch handlers; the coroutine reads it every frame to
    /// decide whether to stay in the message phase.
    /// </summary>
    private HowToPhase _howToPhase = HowToPhase.Krista;
    private int _howToMessageIndex = 0;
    [SerializeField]
    UIWidget _widget;
    [SerializeField]
    UIPanel _panel;
    UIPanel _closePanel;

    /// <summary>
    /// Vector3.zero here means the start position has not been recorded yet.
    /// </summary>
    private Vector3 _baseHowToCharacterPosition = Vector3.zero;
    private Vector3 _baseHowToMessageFramePosition = Vector3.zero;
    private List<string> _howToMessageList = new List<string>();

    public delegate void GachaComplete();
    public event GachaComplete evGachaComplete;

    private enum HowToPhase
    {
        Krista = 0,
        Frame = 1,
        NextMessage = 2,
        End = 3,
    }

    public UIPanel PanelHowTo
    {
        get { return _panelHowTo; }
    }

    protected void InitHowTo(string keys)
    {
        _panelHowTo.alpha = 0.0f;

        _howToMessageList.Clear();
        // Keys are colon-separated; for example, "A:B" yields two messages, looked up by GetString
        // in that order.
        string[] keyArray = keys.Split(':');
        foreach (string key in keyArray)
        {
            string value = csGameManager.GetString(key);
            _howToMessageList.Add(value);
        }
        _howToMessageIndex = 0;

        _spriteHowToMessageFrame.alpha = 0.0f;
        _howToTypeEffect.SetText(string.Empty);

        _howToPhase = HowToPhase.Krista;
    }


    protected void ResetHowTo()
    {
    }

    private bool PlayFirstMessage()
    {
        int index = 0;
        // With no messages it returns false and leaves the index unchanged.
        if (index < _howToMessageList.Count)
        {
            _howToTypeEffect.SetText(_howToMessageList[index]);
            _howToMessageIndex = index;
            return true;
        }

        return false;
    }

    private bool PlayNextMessage()
    {
        // Advances from the current message. Past the last one it returns false, and the index
        // stays on the last message.
        int index = _howToMessageIndex + 1;
        if (index < _howToMessageList.Count)
        {
            _howToTypeEffect.SetText(_howToMessageList[index]);
            _howToMessageIndex = index;
            return true;
        }

        return false;
    }

    protected IEnumerator RoundHowTo()
    {
        _howToPhase = HowToPhase.Krista;
        {
            float progress = 0.0f;

            // Recorded only on the first run, 25 units left of where the sprite stood, so the
            // slide ends back at that original spot.
            if (Vector3.Equals(_baseHowToCharacterPosition, Vector3.zero))
            {
                _baseHowToCharacterPosition = _spriteHowToCharacter.transform.localPosition;
                float newX = _baseHowToCharacterPosition.x - 25.0f;
                _baseHowToCharacterPosition = new Vector3(newX, _baseHowToCharacterPosition.y, _baseHowToCharacterPosition.z);
            }

            while (progress < 1.0f)
            {
                // A rate of 2.5 per second makes the fade-in take 0.4 seconds. Clamp01 stops
                // progress at exactly 1, so the loop ends on the final pose.
                progress = Mathf.Clamp01(progress + 2.5f * Time.deltaTime);
                float ease = Easing.easeOutCubic(0.0f, 1.0f, progress);

                float alpha = ease;
                _panelHowTo.alpha = alpha;

                float newX = _baseHowToCharacterPosition.x + 25.0f * ease;
                _spriteHowToCharacter.transform.localPosition = new Vector3(newX, _baseHowToCharacterPosition.y, _baseHowToCharacterPosition.z);
                yield return null;
            }
        }

        _howToPhase = HowToPhase.Frame;
        {
            float progress = 0.0f;

            if (Vector3.Equals(_baseHowToMessageFramePosition, Vector3.zero))
            {
                _baseHowToMessageFramePosition = _spriteHowToMessageFrame.transform.localPosition;
                float newX = _baseHowToMessageFramePosition.x - 12.0f;
                _baseHowToMessageFramePosition = new Vector3(newX, _baseHowToMessageFramePosition.y, _baseHowToMessageFramePosition.z);
            }

            // With no messages the phase goes to End at once, so the frame loop is skipped and the
            // panel fades out.
            if (!PlayFirstMessage())
            {
                _howToPhase = HowToPhase.End;
            }

            while (_howToPhase == HowToPhase.Frame || _howToPhase == HowToPhase.NextMessage)
            {
                if (_howToPhase == HowToPhase.NextMessage)
                {
                    // A touch that moved to the next message restarts the frame's fade and slide
                    // from zero.
                    progress = 0.0f;
                    _howToPhase = HowToPhase.Frame;
                }
                // A rate of 2.857143 per second takes about 0.35 seconds. Once progress reaches 1,
                // the loop keeps yielding each frame at the final pose until a touch or a skip
                // changes the phase.
                progress = Mathf.Clamp01(progress + 2.857143f * Time.deltaTime);
                float ease = Easing.easeOutQuad(0.0f, 1.0f, progress);

                float alpha = ease;
                _spriteHowToMessageFrame.alpha = alpha;
                float newX = _baseHowToMessageFramePosition.x + 12.0f * ease;
                _spriteHowToMessageFrame.transform.localPosition = new Vector3(newX, _baseHowToMessageFramePosition.y, _baseHowToMessageFramePosition.z);
                yield return null;
            }
        }

        _howToPhase = HowToPhase.End;
        {
            float progress = 0.0f;
            while (progress < 1.0f)
            {
                // Fades out at 5 per second, taking 0.2 seconds. The frame's alpha is capped by
                // the panel's, so the frame is never brighter than the panel.
                progress = Mathf.Clamp01(progress + 5.0f * Time.deltaTime);
                float ease = Easing.easeOutCubic(0.0f, 1.0f, progress);

                float alpha = 1.0f - ease;
                _panelHowTo.alpha = alpha;
                _spriteHowToMessageFrame.alpha = Mathf.Min(alpha, _spriteHowToMessageFrame.alpha);
                yield return null;
            }
        }
    }

    public void OnSkipHowTo()
    {
        Debug.Log("OnSkipHowTo");
        // Only sets the phase, and RoundHowTo sees it on its next frame. During the first fade-in
        // it has no effect, because the phase is set to Frame once that fade ends.
        _howToPhase = HowToPhase.End;
    }

    public void OnTouchUpHowTo()
    {
        // Touches count only in the message phase. If the type effect's boolDon is true the next
        // message starts; otherwise Stop is called on the effect.
        if (_howToPhase == HowToPhase.Frame)
        {
            if (_howToTypeEffect.boolDon)
            {
                _howToPhase = HowToPhase.NextMessage;
                // Past the last message the phase becomes End, which ends the frame loop in
                // RoundHowTo.
                if (!PlayNextMessage())
                {
                    _howToPhase = HowToPhase.End;
                }
            }
            else
            {
                _howToTypeEffect.Stop();
            }
        }
    }
    public UIWidget Widget
    {
        get { return _widget; }
    }

    public UIPanel Panel
    {
        get { return _panel; }
    }

    protected static csThiefGachaPopupBase createInstanceFromPrefab(string prefabName)
    {
        csThiefGachaPopupBase prefab = csAssistFunc.LoadTargetProjectPrefab<csThiefGachaPopupBase>(C.MAINROOT(), "Common", prefabName);
        prefab.Init();
        return prefab;
    }

    private static GameObject getPopup(string prefabName)
    {
        GameObject mainRoot = GameObject.FindWithTag("MainRoot");
        string path = C.STR_PATH_PREFABS_PROJECT + "/Common/" + prefabName;
        return createInstance(mainRoot, path, -300f);
    }

    protected virtual void Init()
    {
        // Puts the how-to panel two depths above the main panel so it draws over it.
        _panelHowTo.depth = _panel.depth + 2;
    }

    protected virtual void Reset()
    {
    }

    void OnDestroy()
    {
        evGachaComplete = null;
    }

    protected void PlayGacha()
    {
        StartCoroutine(GachaLoop());
    }

    protected virtual void EndGacha()
    {
        // OnBack is called before the event, so subscribers run after the close has started.
        OnBack();
        if (evGachaComplete != null)
        {
            evGachaComplete();
        }
    }

    /// <summary>
    /// The base version only plays the how-to round; derived popups can override it to add steps.
    /// </summary>
    protected virtual IEnumerator GachaLoop()
    {
        yield return StartCoroutine(RoundHowTo());
        yield break;
    }

    override protected void startCloseAnimation()
    {
        // 現在のalpha値によって、処理を振り分ける
        _closePanel = base.gameObject.GetComponent<UIPanel>();
        // Only a visible panel gets the 0.3-second linear fade. A missing panel or an alpha of 0
        // closes at once.
        if (_closePanel != null &&
            _closePanel.alpha > 0.0f)
        {
            iTweenManager.PlayWithHashTable(0.0f, 1.0f,
                                        0.3f, 0.0f,
                                        "evUpdate", iTween.EaseType.linear.ToString(), iTween.LoopType.none,
                                        base.gameObject, "evEnd", base.gameObject);
        }
        else
        {
            // 閉じるアニメーションをスキップ
            evEnd();
        }
    }

    override protected void evUpdate(float v)
    {
        // The tween value from 0 to 1 maps to alpha from 1 to 0; for example, 0.25 gives 0.75.
        float vv = 1.0f - v;
        if (_closePanel != null)
        {
            _closePanel.alpha = vv;
        }
    }

    override protected void evEnd()
    {
        close();
    }
}
