/*
 * Shows the login bonus popup under MainRoot at Z -300. showPopup stores a key through Init. Start
 * fills the labels from the login bonus info, substitutes the count placeholders, toggles
 * _kiraObject by completion state, and loads a thumbnail from a local file in the LOGINBONUS
 * folder. OnBack raises evLoginBonusComplete before the base handling, and subscribers are cleared
 * on destroy.
 */
using UnityEngine;
using System;

public class csLoginBonusPopup : csPopupComponentBase
{
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelDays;
    [SerializeField]
    private UILabel _labelContent;
    [SerializeField]
    private UITexture _textureThumbnail;
    [SerializeField]
    private GameObject _kiraObject;

    public delegate void LoginBonusComplete();
    private LoginBonusComplete _onLoginBonusComplete;

    public event LoginBonusComplete evLoginBonusComplete
    {
        add
        {
            _onLoginBonusComplete += value;
        }
        remove
        {
            _onLoginBonusComplete -= value;
        }
    }

    string _key = string.Empty;

    public static csLoginBonusPopup showPopup(string key)
    {
        GameObject obj = getPopup();
        if (obj != null)
        {
            csLoginBonusPopup pop = obj.GetComponent<csLoginBonusPopup>();
            pop.Init(key);
        }
        return obj.GetComponent<csLoginBonusPopup>();
    }

    private static GameObject getPopup()
    {
        GameObject parent = GameObject.FindWithTag("MainRoot");
        string path = C.STR_PATH_PREFABS_PROJECT + "/Common/LoginBonusPopup";
        return createInstance(parent, path, -300);
    }

    void OnDestroy()
    {
        _onLoginBonusComplete = null;
    }

    protected override void Start()
    {
        base.Start();

        string strContent = GM.GameInfo.LoginbonusInfo.Content;
        // Placeholders are replaced in turn. For example, "@cnt1 to @cnt2, @left left" with counts
        // 2, 3 and 5 becomes "2 to 3, 5 left".
        strContent = strContent.Replace("@cnt1", GM.GameInfo.LoginbonusInfo.ItemsCountBefore.ToString());
        strContent = strContent.Replace("@cnt2", GM.GameInfo.LoginbonusInfo.ItemsCount.ToString());
        strContent = strContent.Replace("@left", GM.GameInfo.LoginbonusInfo.DayLeftCount.ToString());
        _labelContent.text = strContent;
        _labelDays.text = GM.GameInfo.LoginbonusInfo.DaysCount.ToString();
        _kiraObject.SetActive(GM.GameInfo.LoginbonusInfo.IsComplete);

        // The thumbnail is loaded synchronously during Start and assigned directly to the
        // UITexture.
        Texture2D _img = ResourcesLoadFromLocal.loadTexFromDocZmgFile("LOGINBONUS/" + GM.GameInfo.LoginbonusInfo.Thumbnail);
        _textureThumbnail.mainTexture = _img;
    }

    /// <summary>
    /// Listeners run before base.OnBack, while the popup still exists.
    /// </summary>
    public override void OnBack()
    {
        if (_onLoginBonusComplete != null)
            _onLoginBonusComplete();

        base.OnBack();
    }

    public void Init(string key)
    {
        _key = key;
    }
}
