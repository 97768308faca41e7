/*
 * Keeps a count-up label in step with the status KitaPoint value. Start animates linearly from
 * _kitaPoint, which is 0 at that point, up to the current value. Every frame, UpdateView checks
 * for a change and animates from the cached value to the new one before storing it, so each change
 * is animated once.
 */
using UnityEngine;

public class csKitaPointLabelCount : MonoBehaviour
{
    [SerializeField]
    private csLabelCountupEffect _countupEffect;

    private int _kitaPoint;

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

    public int KitaPoint
    {
        get
        {
			// Negative stored values read as 0; for example, -5 in StatusInfo makes the label
			// target 0.
			int nkitaPoint = GM.GameInfo.StatusInfo.KitaPoint;
			if( nkitaPoint < 0 ){
				nkitaPoint = 0;
			}
			return nkitaPoint;
        }
    }

    void Start()
    {
        this._countupEffect.Play((float)this._kitaPoint, (float)this.KitaPoint, 0f, iTween.EaseType.linear, iTween.LoopType.none);
        this._kitaPoint = this.KitaPoint;
    }

    void Update()
    {
        this.UpdateView();
    }

    private void UpdateView()
    {
        // Both Play and the cache update read KitaPoint again, so they see the same value only
        // because nothing changes it within this frame.
        if(this._kitaPoint != this.KitaPoint)
        {
            this._countupEffect.Play((float)this._kitaPoint, (float)this.KitaPoint);
            this._kitaPoint = this.KitaPoint;
        }
    }
}
