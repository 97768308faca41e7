using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class csInformationPersonItem : csThiefListItemBase 
{
    /// <summary>
    /// List内の人物項目が押されたことを通知するデリゲート
    /// </summary>
    public delegate void InformationPersonItem(csInformationPersonItem item);
    /// <summary>
    /// List内の人物項目が押されたことを通知するイベント
    /// </summary>
    public event InformationPersonItem evItemTouched;

    [SerializeField] private UILabel _labelName;
    [SerializeField] private UITexture _textureThumbnail;
    [SerializeField] private UITexture _textureThumbnailMonotone;
    [SerializeField] private GameObject _objNew;

    /// <summary>
    /// キャラクタ番号
    /// </summary>
    public int charNo;
    /// <summary>
    /// リスト上のsirial no
    /// </summary>
    public int index;
    private csInformationPerson _informationPerson;
    private csCharProfileInfo _charProfileInfo;
    private bool _isClear;
    public csInformationPerson InformationPerson
    {
        get { return _informationPerson; }
        set { _informationPerson = value; }
    }
    public csCharProfileInfo CharProfileInfo { get { return _charProfileInfo; } }
    public bool IsClear { get { return _isClear; } }
    public static csInformationPersonItem createInstanceFromPrefab()
    {
        csInformationPersonItem item = C.MAINROOT().LoadTargetProjectPrefab<csInformationPersonItem>("Information", "InformationPersonItem");
        return item;
    }
    // Use this for initialization
    void Start()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 人物のプロフィール情報をセットして項目を表示する
    /// </summary>
    public void Show(List<string> clearStageList)
    {
        // The profile is looked up from charNo and the cleared stages; when the lookup returns
        // null the item stays inactive and no field below is set.
        _charProfileInfo = C.GM().StrMgr.CharProfile.getThiefLatestProfile(charNo, clearStageList);
        if (_charProfileInfo != null)
        {
            this.gameObject.SetActive(true);
            // The item counts as cleared when its profile has no unlock stage, or when that stage
            // ID appears in clearStageList; for example, an UnlockStageId of "S2" with a list of
            // {"S1","S2"} gives true, while an empty list gives false unless the ID is empty.
            _isClear = string.IsNullOrEmpty(_charProfileInfo.UnlockStageId) || !string.IsNullOrEmpty(clearStageList.Find(x => x.Equals(_charProfileInfo.UnlockStageId)));
            if (_isClear)
            {
                _labelName.text = _charProfileInfo.Listname;
            }
            else
            {
                // Uncleared characters show a fixed localized string instead of their list name.
                _labelName.text = csGameManager.GetString("CM000137");
            }
            _textureThumbnail.mainTexture = (Texture)ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _charProfileInfo.Thumbnail);// zmg中にある画像
            _textureThumbnail.MakePixelPerfect();
            // Both textures share one image, and only one of them is shown at a time, chosen by
            // _isClear.
            _textureThumbnailMonotone.mainTexture = _textureThumbnail.mainTexture;
            _textureThumbnailMonotone.MakePixelPerfect();
            _textureThumbnail.gameObject.SetActive(_isClear);
            _textureThumbnailMonotone.gameObject.SetActive(!_isClear);
        }
    }
    void OnDestroy()
    {
        // Dropping the subscribers here keeps the destroyed item from keeping listeners
        // referenced.
        evItemTouched = null;
    }
    public void CheckThisItem()
    {
        if (_objNew != null)
        {
            _objNew.SetActive(false);
        }
        // This needs a prior successful Show, because _charProfileInfo is read here; CharNo 7
        // gives the key "kuserkeythiefnewperson007", stored with itself as the value.
        var strUserSettingKey = "kuserkeythiefnewperson" + _charProfileInfo.CharNo.ToString("000");
        PlayerPrefs.SetString(strUserSettingKey, strUserSettingKey);
    }
    /// <summary>
    /// item操作時のコールドバック
    /// </summary>
    public void OnTouched()
    {
        // The null check lets a touch on an item with no subscribers do nothing.
        if (evItemTouched != null)
        {
            evItemTouched(this);
        }
    }
}
