/*
 * Mirrors the player's level on a count-up label. Start animates linearly from the cached _level,
 * still 0, to the current level. Update then polls each frame, and whenever the live level differs
 * from the cache it animates from the cached value to the new one and stores the new value.
 */
using UnityEngine;

public class csLevelLabelCount : MonoBehaviour
{
    [SerializeField]
    private csLabelCountupEffect _countupEffect;

    private int _level;

    private csGameManager _gm;

    public csGameManager GM
    {
        get
        {
            if (null == _gm)
            {
                _gm = C.GM();
            }
            return this._gm;
        }
    }

    public int UserLevel
    {
        get
        {
			// Values below zero are reported as 0, so neither the first count-up nor any later one
			// targets a negative level.
			int nlevel = GM.GameInfo.StatusInfo.Level;
			if( nlevel < 0 ){
				nlevel = 0;
			}
			return nlevel;
        }
    }

    void Start()
    {
        this._countupEffect.Play((float)this._level, (float)this.UserLevel, 0f, iTween.EaseType.linear, iTween.LoopType.none);
        this._level = this.UserLevel;
    }

    void Update()
    {
        this.UpdateView();
    }

    private void UpdateView()
    {
        if(this._level != this.UserLevel)
        {
            this._countupEffect.Play((float)this._level, (float)this.UserLevel);
            this._level = this.UserLevel;
        }
    }
}
