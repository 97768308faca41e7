/*
 * Info popup for one product. The factory loads the prefab, stores the product and a callback, and
 * raises the panel above the foreground. Start loads the product thumbnail and logs when the info
 * or the texture is missing. OnClose and OnBuy both report to the callback, with false or true,
 * before calling OnBack.
 */
using UnityEngine;

public class csPerfectItemInfoPopup : csPopupComponentBase
{
    public delegate void ClosePopup(bool isSelectBuy);
    private ClosePopup _evClosePopup;

    [SerializeField]
    private UITexture _texThumbnail;

    private csCoinInfo _coinInfo;

    public static csPerfectItemInfoPopup createInstanceFromPrefab(csCoinInfo coininfo, ClosePopup ev = null)
    {
        csPerfectItemInfoPopup component = csAssistFunc.LoadTargetProjectPrefab<csPerfectItemInfoPopup>(C.MAINROOT(), "Shop", "PerfectItemInfoPopup");
        if (component != null)
        {
            component.setData(coininfo, ev);
        }

        int depth = csPopup.getForegroundDepth();
        UIPanel panel = component.GetComponent<UIPanel>();
        panel.depth = depth + 1;
        return component;
    }

    protected override void Start()
    {
        base.Start();

        if (_coinInfo != null)
        {
            // The path is "THUMB/" plus the product's Thumbnail value, the same form the list
            // items use.
            var thumbnailPath = "THUMB/" + _coinInfo.Thumbnail;
            _texThumbnail.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(thumbnailPath);
            if (_texThumbnail.mainTexture == null)
            {
                MyDebug.Log("FAIL TO LOAD t_coins thumbnail ... path is = " + thumbnailPath);
            }
        }
        else
        {
            MyDebug.Log(" COIN INFO IS NULL ");
        }
    }

    /// <summary>
    /// The factory calls this right after loading, ahead of Start, so _coinInfo is already set when
    /// the thumbnail loads.
    /// </summary>
    private void setData(csCoinInfo info, ClosePopup ev)
    {
        _coinInfo = info;
        _evClosePopup = ev;
    }

    public void OnClose()
    {
        if (_evClosePopup != null)
        {
            _evClosePopup(false);
        }
        OnBack();
    }

    public void OnBuy()
    {
        if (_evClosePopup != null)
        {
            _evClosePopup(true);
        }
        OnBack();
    }

}
