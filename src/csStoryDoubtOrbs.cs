/*
 * Shows a row of orb sprites in which the first DoubtOrbCnt are on and the rest off, and reports
 * orb positions by index. Setting DoubtOrbCnt does not redraw; CommitView applies the count, and
 * Start calls it once.
 */
using UnityEngine;

///
/// Class Name : csStoryDoubtOrbs
/// 
/// DESCRIPTION : 疑惑ビジュアルController


/// <exclude />
public class csStoryDoubtOrbs : csStoryUserStatusPartsBase
{
    [SerializeField]
    private UISprite[] _doubtOrbs;

    private int _doubtOrbCnt = 0;
    public int DoubtOrbCnt
    {
        get { return _doubtOrbCnt; }
        // Call CommitView after setting this to update the sprites.
        set { _doubtOrbCnt = value; }
    }

    [SerializeField]
    private string _doubtOrbOn = "doubt_icon_on";

    [SerializeField]
    private string _doubtOrbOff = "doubt_icon_off";

    // Use this for initialization
    void Start()
    {
        CommitView();
    }

    public void CommitView()
    {
        for (int ii = 0; ii < _doubtOrbs.Length; ++ii)
        {
            UISprite s = _doubtOrbs[ii];
            // For example, a count of 2 with 5 orbs turns on orbs 0 and 1 and turns off 2 through
            // 4.
            s.spriteName = ii >= _doubtOrbCnt ? _doubtOrbOff : _doubtOrbOn;
        }
    }

    public Vector2 GetOrbCenter(int idx)
    {
        // A negative index clamps to the first orb, and one past the end clamps to the last; the
        // result is the orb's local x and y.
        if (idx < 0)
            idx = 0;

        if (idx < _doubtOrbs.Length)
        {
            Vector2 ret = new Vector2(_doubtOrbs[idx].gameObject.transform.localPosition.x, _doubtOrbs[idx].gameObject.transform.localPosition.y);
            return ret;
        }
        else
        {
            Vector2 ret = new Vector2(_doubtOrbs[_doubtOrbs.Length - 1].gameObject.transform.localPosition.x, _doubtOrbs[_doubtOrbs.Length - 1].gameObject.transform.localPosition.y);
            return ret;
        }
    }

    public Vector2 GetCurrentOrbCenter()
    {
        // The index equal to the count is the first orb that is off; when every orb is on, this
        // clamps to the last orb.
        Vector2 ret = GetOrbCenter(_doubtOrbCnt);

        return GetOrbCenter(_doubtOrbCnt);
    }
}
