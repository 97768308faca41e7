/*
 * Animates a label toward the player's coin count, clamped at zero. Start runs a linear count-up
 * from the cached _gem, which is still 0, to the current value. Each frame, UpdateView compares
 * the cache with the live count and, when they differ, replays the effect from the old value to
 * the new one and then updates the cache.
 */
using UnityEngine;

public class csGemLabelCount : MonoBehaviour
{
    [SerializeField]
    private csLabelCountupEffect _countupEffect;

    private int _gem;

    private csGameManager _gm;

    public csGameManager GM
    {
        get
        {
            if (_gm == null)
            {
                _gm = C.GM();
            }
            return this._gm;
        }
    }

    public int Gem
    {
        get
        {
			// A negative coin count reads as 0, so the label never counts toward a negative
			// target.
			int ncoin = GM.GameInfo.StatusInfo.Coin;
			if( ncoin < 0 ){
				ncoin = 0;
			}
			return ncoin;
        }
    }

    void Start()
    {
        this._countupEffect.Play((float)_gem, (float)this.Gem, 0f, iTween.EaseType.linear, iTween.LoopType.none);
        this._gem = this.Gem;
    }

    void Update()
    {
        this.UpdateView();
    }

    private void UpdateView()
    {
        if(this._gem != this.Gem)
        {
            this._countupEffect.Play((float)this._gem, (float)this.Gem);
            this._gem = this.Gem;
        }
    }
}
