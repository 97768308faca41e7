/*
 * Shows the coin total as stars, one per 100 coins, plus a slider and optional percentage label
 * for the remainder. Update polls the coin total each frame. A rise plays the bar animation and
 * then a two-second tween whose evUpdate sweeps the slider from the old remainder to the new one,
 * while a drop sets the star count and slider at once. _prevCoin and _targetCoin are shared by
 * Update and evUpdate, so a change during a tween retargets it.
 */
using UnityEngine;

public class csThiefCoinHoshiCount : MonoBehaviour {

    private const float kDuration = 2f;

    [SerializeField]
    private UILabel _labelHoshi;

    [SerializeField]
    private UISlider _sliderHoshikuzu;

    [SerializeField]
    [Header("Show Percentage")]
    private UILabel percentageLabel;

    [SerializeField]
    private csThiefCoinBarAnimation _barAni;

    [SerializeField]
    private csThiefCoinStarAnimation _starAni;

    private int _prevCoin;
    private int _targetCoin;
    private int _nowCoin;

    private bool _isAnimationNow;
    public bool IsAnimationNow { get { return _isAnimationNow; } }

    private bool _isPlus, _isWaitStarAnimation;

    private int _prevHoshi;

    /// <summary>
    /// Without a game manager the display starts at 0. Because the previous and target values are
    /// equal, evUpdate(1f) shows the current remainder; for example, 250 coins show 2 stars and 50
    /// on the slider.
    /// </summary>
    private void Awake()
    {
        csGameManager gameMgr = C.GM();

        if (gameMgr == null)
        {
            _prevCoin = _targetCoin = 0;
        }
        else
        {
            _prevCoin = _targetCoin = gameMgr.GameInfo.StatusInfo.Coin;
        }

        evUpdate(1f);

        int num = _targetCoin / 100;
        _starAni.setStarCount(num.ToString());
    }

    private void Start()
    {
        _starAni.setAlphaZero();
        _barAni.setAlphaZero();
    }

    private void Update()
    {
        int targetCoin = C.GM().GameInfo.StatusInfo.Coin;
        if(_targetCoin != targetCoin)
        {
            _isPlus = (_targetCoin < targetCoin);
            _prevCoin = _targetCoin;
            _prevHoshi = _prevCoin / 100;
            _targetCoin = targetCoin;

            _isAnimationNow = true;

            if (_isPlus)
            {
                int start = _prevCoin % 100;
                int next = _targetCoin % 100;

                // isOver means the remainder wrapped past 100. Going from 180 to 230 gives start
                // 80 and next 30, so the star animation waits until evUpdate sees the wrap. Equal
                // remainders, as in 150 to 250, skip the bar, but the star animation still fires
                // below because the hundreds differ.
                bool isOver = start > next;

                if(start != next)
                {
                    _barAni.startBarAnimation(() =>
                    {
                        _barAni.startPlusAni();
                        startItween();
                    });
                }
                else
                {
                    _isAnimationNow = false;
                }

                if (isOver == false)
                {
                    int prePlus = _prevCoin / 100;
                    int nextPlus = _targetCoin / 100;

                    if (prePlus != nextPlus)
                    {
                        _starAni.startPlusAni(nextPlus.ToString());
                    }
                }
                else
                {
                    _isWaitStarAnimation = true;
                }

                // The sound plays on every increase except in the STORY scene state.
                if (C.GM().eSceneState != csGameManager.SceneState.STORY)
                {
                    C.GM().SoundMgr.play(C.STR_PATH_SOUND_PROJECT + "/SE_GAME_003");
                }
            }
            else
            {
                int num = _targetCoin / 100;
                _starAni.setStarCount(num.ToString());

                evUpdate(1f);
                _isAnimationNow = false;
            }

        }
    }

    private void startItween()
    {
        // Stops any tween on this object first, so a new increase restarts the sweep from val 0.
        iTween.Stop(base.gameObject);
        iTweenManager.PlayWithHashTable(
            string.Empty,
            0f,
            1f,
            kDuration,
            0f,
            "evUpdate",
            iTween.EaseType.easeOutQuad.ToString(),
            iTween.LoopType.none,
            this.gameObject,
            "evEnd",
            this.gameObject
        );
    }

    private void evUpdate(float val)
    {
        int prev = _prevCoin % 100;
        int next = _targetCoin % 100;

        // Unwraps the target so the sweep always climbs. For 80 to 30, next becomes 130, so tmp
        // runs from 80 to 130 and per wraps from 99 to 0. At that point per < prev fires the
        // deferred star animation, showing 2 for a 230 target.
        if (next < prev)
        {
            next += 100;
        }

        int tmp = Mathf.CeilToInt(prev + (next - prev) * (val));

        int per = tmp % 100;

        _sliderHoshikuzu.value = per / 100.0f;

        if(percentageLabel != null)
        {
            percentageLabel.text = per.ToString();
        }

        if (_isWaitStarAnimation == true)
        {
            if (per < prev)
            {
                _isWaitStarAnimation = false;
                int plus = _targetCoin / 100;

                _starAni.startPlusAni(plus.ToString());
            }
        }
    }

    private void evEnd()
    {
        // Clears the busy flag and stops the bar's plus animation that the bar callback started.
        _isAnimationNow = false;
        _barAni.stopPlusAni();
    }
}
