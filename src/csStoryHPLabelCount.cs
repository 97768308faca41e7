/*
 * Shows the player's HP recovery countdown either as a text label or as a gauge sprite, and
 * cross-fades between the two layouts when the mode is toggled. Awake reads a target time from the
 * shared status info: the next single recovery when _isOnceTimer is set, otherwise the full
 * recovery. resetLabelStats then uses the current HP to pick a loop: either a fixed string that
 * re-checks itself every half second, or refresh polling the countdown every half second. When
 * refresh's time check returns false, it either asks the server for fresh HP, whose reply in
 * receiveData rewrites the shared status and restarts the cycle, or just reloads the target time.
 */
using System;
using UnityEngine;
using TorrinexUtils;

public class csStoryHPLabelCount : MonoBehaviour
{
    /// <summary>
    /// Raised from receiveData after a MyGetHp reply has been applied; when no handler is attached,
    /// updateSelf runs instead.
    /// </summary>
    public delegate void FinishedCount();
    public event FinishedCount evFinishedCount;

    /// <summary>
    /// Each value's integer index selects the entry of _widgets faded in for that mode; COUNT is
    /// only the modulus used to cycle through the modes.
    /// </summary>
    public enum HpCountKind
    {
        Gauge, // ゲージ
        Label, // ラベル
        COUNT,
    }

    /// <summary>
    /// Static, so a mode change made on one instance is picked up by every instance the next time
    /// it runs updateHpCountMode.
    /// </summary>
    static HpCountKind _hpCountMode = HpCountKind.Gauge;
    /// <summary>
    /// Set while a cross-fade tween runs; OnChangeHpCountMode and updateHpCountMode do nothing
    /// until evEndHpCountMode clears it.
    /// </summary>
    bool _isHpCountAnimating;

    /// <summary>
    /// Gauge width in pixels when RepairPercent is 1; refresh scales it, so 0.5 gives a width of
    /// 60.
    /// </summary>
    static float kWIDTH_GAUGE = 120.0f;

    string _targetTime;
    /// <summary>
    /// Indexed by HpCountKind: element 0 is shown for Gauge and element 1 for Label, and any
    /// further element is always faded out.
    /// </summary>
    [SerializeField]	UIWidget[]   _widgets;			// ラベルとゲージの[レイアウトのベースになっているWidget]
    [SerializeField]    UILabel  _labelCountLabel;
    [SerializeField]    UISprite _spriteCountGauge;
    [SerializeField]    UILabel  _labelStatus;
    [SerializeField]    bool     _isAutoSendRefreshApi = true;
    /// <summary>
    /// Chooses which recovery time from the status info is tracked, and whether an ended countdown
    /// may call the server for fresh HP.
    /// </summary>
    [SerializeField]    bool     _isOnceTimer          = true;
    [SerializeField]    string   _labelStringKey;
    [SerializeField] string _labelFullStringKey;

    /// <summary>
    /// Computed by csTimeChecker from the current target time with 10800 as its second argument,
    /// and read by refresh to size the gauge.
    /// </summary>
    public float RepairPercent
    {
        get
        {
            return csTimeChecker.getInstance.getTimeLeft(_targetTime, 10800L);
        }
    }

    private void Awake()
    {
        string time = _isOnceTimer ? C.GM().GameInfo.StatusInfo.NextHPRecoveryDateTime : C.GM().GameInfo.StatusInfo.FullHPRecoveryDateTime;
        setTargetTime(time);
        // Calling the tween callback directly with 1 snaps the widgets to the current mode with no
        // animation.
        evUpdateHpCountMode(1);
    }

    public void setTargetTime(string time)
    {
        _targetTime = time;
    }

    public void OnChangeHpCountMode()
    {
        if (!_isHpCountAnimating)
        {
            // Steps through the values before COUNT: Gauge (0) becomes 1, Label (1) becomes (1 +
            // 1) % 2 = 0, Gauge again.
            _hpCountMode = (HpCountKind)(((int)_hpCountMode + 1) % (int)HpCountKind.COUNT);
            updateHpCountMode();
        }
    }

    private void OnEnable()
    {
        resetLabelStats();
    }

    private void OnDisable()
    {
        // Cancels the half-second resetLabelStats or refresh polling while the component is
        // inactive; OnEnable starts it again through resetLabelStats.
        CancelInvoke();
    }

    void updateHpCountMode()
    {
        if (!_isHpCountAnimating)
        {
            bool isUpdate = false;
            // A tween starts only if some widget's alpha differs from its target (1 for the
            // focused index, 0 otherwise), so the repeated calls from the polling loop don't
            // restart a finished fade.
            for (int iTap = 0; iTap < _widgets.Length; iTap++)
            {
                bool isFocus = ((int)_hpCountMode == iTap);
                float alpha = isFocus ? 1.0f : 0.0f;
                UIWidget widget = _widgets[iTap];
                if (widget.alpha != alpha)
                {
                    isUpdate = true;
                    break;
                }
            }
            if (isUpdate)
            {
                _isHpCountAnimating = true;
                // Passes evUpdateHpCountMode and evEndHpCountMode by name as the update and
                // completion callbacks; the animating flag stays set until the completion callback
                // runs.
                iTweenManager.PlayWithHashTable(0, 1, 0.25f, 0, "evUpdateHpCountMode", iTween.EaseType.linear.ToString(),
                    iTween.LoopType.none,
                    this.gameObject, "evEndHpCountMode", this.gameObject);
            }
        }
    }

    /// <summary>
    /// The focused widget gets alpha v and every other widget 1 - v, so at v = 0.25 the new layout
    /// is at 0.25 and the old one at 0.75.
    /// </summary>
    void evUpdateHpCountMode(float v)
    {
        for (int iTap = 0; iTap < _widgets.Length; iTap++)
        {
            bool isFocus = ((int)_hpCountMode == iTap);
            UIWidget widget = _widgets[iTap];
            widget.alpha = isFocus ? v : (1.0f - v);
        }
    }

    void evEndHpCountMode()
    {
        _isHpCountAnimating = false;
    }

    /// <summary>
    /// Picks the same status field as Awake, so a target time updated by receiveData or elsewhere
    /// is picked up.
    /// </summary>
    void updateSelf()
    {
        string time = _isOnceTimer ? C.GM().GameInfo.StatusInfo.NextHPRecoveryDateTime : C.GM().GameInfo.StatusInfo.FullHPRecoveryDateTime;
        setTargetTime(time);
    }

	/// <summary>
	/// Runs from OnEnable, from receiveData and from its own InvokeRepeating loop. HP above 5, or
	/// an empty target time, shows a fixed string and keeps polling this method. HP below 5
	/// switches to polling refresh. HP of exactly 5 reaches the final else, which shows the same
	/// strings as the above-5 branch.
	/// </summary>
	public void resetLabelStats()
    {
        updateHpCountMode();

        if (5 < C.GM().GameInfo.StatusInfo.HP)
        {
            _labelCountLabel.text = csGameManager.GetString("CM000017");
            if (_labelStatus != null)
            {
                _labelStatus.text = csGameManager.GetString("CM000083");
            }

            // Each branch cancels every pending Invoke on this component before scheduling a new
            // repeat, so only one polling loop is left running.
            CancelInvoke();
            updateSelf();
            InvokeRepeating("resetLabelStats", 0.5f, 0.5f);
            return;
        }


		// With no target time there is nothing to count down; the loop keeps calling updateSelf so
		// a later status update is noticed.
		if (string.IsNullOrEmpty(_targetTime))
		{
            _labelCountLabel.text = csGameManager.GetString("CM000017");

            CancelInvoke();
            updateSelf();
            InvokeRepeating("resetLabelStats", 0.5f, 0.5f);

            return;
        }

        if (C.GM().GameInfo.StatusInfo.HP < 5)
        {
            refresh();
            if (_labelStatus != null)
            {
                _labelStatus.text = csGameManager.GetString("CM000084");
            }
            CancelInvoke();
            InvokeRepeating("refresh", 0.5f, 0.5f);
        }
        else
        {
            _labelCountLabel.text = csGameManager.GetString("CM000017");
            if (_labelStatus != null)
            {
                _labelStatus.text = csGameManager.GetString("CM000083");
            }
            CancelInvoke();
            updateSelf();
            InvokeRepeating("resetLabelStats", 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// Polled every 0.5 seconds while HP is below 5.
    /// </summary>
    void refresh()
    {
        long time = 0;
        string timeStr = string.Empty;
        // getTimeLeft fills timeStr and time. On true, timeStr goes into the label, replacing "@s"
        // in the localized string when a key is set for the current timer kind. On false, the
        // branches below either request new HP or reload the target time.
        bool isTimeOver = csTimeChecker.getInstance.getTimeLeft(_targetTime, out timeStr, out time);

        if (isTimeOver)
        {
            if (_labelCountLabel != null)
            {
                if (_isOnceTimer && !string.IsNullOrEmpty(_labelStringKey))
                {
                    _labelCountLabel.text = csGameManager.GetString(_labelStringKey).Replace("@s", timeStr);
                }
                else if (!_isOnceTimer && !string.IsNullOrEmpty(_labelFullStringKey))
                {
                    _labelCountLabel.text = csGameManager.GetString(_labelFullStringKey).Replace("@s", timeStr);
                }
                else
                {
                    _labelCountLabel.text = timeStr;
                }
            }
        }
        else if(_isOnceTimer && _isAutoSendRefreshApi)
        {
            // Single-recovery timers with auto refresh fetch the current HP from the server;
            // receiveData then rebuilds the display.
            sendMyGetHp();
        }
        else
        {
            updateSelf();
            // Schedules resetLabelStats without cancelling the refresh loop; the next
            // resetLabelStats run cancels all invokes before choosing a new loop.
            InvokeRepeating("resetLabelStats", 0.5f, 0.5f);
        }


        // ReferenceEquals tests only for a true null reference and skips the engine's overloaded
        // == on destroyed objects.
        if (!object.ReferenceEquals(_spriteCountGauge, null))
        {
            _spriteCountGauge.width = Mathf.RoundToInt(kWIDTH_GAUGE * RepairPercent);
        }
    }

    void sendMyGetHp()
    {
        // MyGetHp is sent with an empty parameter array.
        string[] _params = new string[0];
        C.GM().NetMgr.SendPacket(_params, csNetManager.Url_Type.MyGetHp, this.gameObject,
                                       new Func<csNetManager.Url_Type, string, bool>(receiveData));
    }

    /// <summary>
    /// Returns false only for a null or empty body; any other body returns true, even when the
    /// result check fails and nothing is applied.
    /// </summary>
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
            return false;

        JSONObject jso = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(jso))
        {
            switch (type)
            {
                case csNetManager.Url_Type.MyGetHp:
                    {
                        // Stops polling before the shared HP and both recovery times are
                        // overwritten; resetLabelStats below schedules a new loop from the fresh
                        // values.
                        CancelInvoke();
                        csGameManager GM = C.GM();
                        csGameManager.parsingCoin(jso);
                        int hp = jsoUtil.jsoIntRead(jso, "res_data", "hp");
                        string nextTime = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_time");
                        string fullNextTime = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_max_time");
                        GM.GameInfo.StatusInfo.HP = hp;
                        GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = nextTime;
                        GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = fullNextTime;
                        resetLabelStats();

                        if(evFinishedCount != null){
                            evFinishedCount();
                        }
                        else {
                            updateSelf();
                        }
                    } break;
            }
        }

        return true;
    }
}
