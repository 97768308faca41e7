/*
 * Drives one entry in a side-story list. The owner hands it a ThiefSideMasterData record and the
 * entry's position through initData, then listens on evItemSelect. OnItemSelect forwards the
 * stored record to every subscriber. Start, OnEnable and the public refresh method all route to
 * refreshView, so the view is redrawn whenever the entry first runs or is shown again. A story
 * save manager is created once in Awake and kept for the life of the component.
 */
using UnityEngine;

public class csSideStoryPageItem : MonoBehaviour
{
    public delegate void ItemSelect(ThiefSideMasterData data);
    public delegate void NeedRefresh(ThiefSideMasterData data);
    
    private const string kSPRITENAME_FRAME01 = "img_ss_frame_01";
    private const string kSPRITENAME_FRAME02 = "img_ss_frame_02";
    private const string kANINAME_ROTATECARD = "RotateCard";
    private const string kANINAME_ROTATECARD_STOP = "RotateCardStop";
    

    [SerializeField] private UIWidget _widget;


    [SerializeField] private csStoryMapThiefNetaCard _cardThumbnail;
    [SerializeField] private UITexture _texCardBack;
    [SerializeField] private GameObject _objCards;
    [SerializeField] private UITexture _texThumbnail;
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UISprite _spriteFrame;
    [SerializeField] private UISprite _spriteDeco;
    [SerializeField] private UISprite _spriteStatusBG;
    [SerializeField] private UISprite _spriteInvestigation;
    [SerializeField] private UISprite _spriteOpen;
    [SerializeField] private UISprite _spriteReadyInvestigation;
    [SerializeField] private UISprite _spriteLock;

    [SerializeField] private UISlider _sliderProgress;

    [SerializeField] private UISprite _spritePurchaseHalf;
    [SerializeField] private UISprite _spritePurchase;

    private ThiefSideMasterData _data;

    [SerializeField] private csStoryMapThiefPlayBtn _spritePlayBtn;
    [SerializeField] private Animation _anim;
    [SerializeField] private GameObject _objStars;
    private csStorySaveManager _saveManager;

    private bool _isNeedRefreshData;

    public event ItemSelect evItemSelect;
    public event NeedRefresh evNeedRefresh;

    public ThiefSideMasterData Data { get { return _data; }}

    void Awake()
    {
        _saveManager = csStorySaveManager.createSaveManager();
    }

	void Start () 
    {
        refreshView();
	}

    void OnDestroy()
    {
        // Drops the evItemSelect subscribers so that the destroyed entry keeps none of them
        // referenced.
        evItemSelect = null;
    }

    /// <summary>
    /// Stores the record and shows the decoration sprite on every third entry, where idx % 3 == 2:
    /// indexes 2, 5 and 8 get it, while 0, 1, 3 and 4 do not.
    /// </summary>
    public void initData(ThiefSideMasterData data, int idx)
    {        
        _data = data;
        _spriteDeco.gameObject.SetActive(idx % 3 == 2);
    }

    void OnEnable()
    {
        refreshView();
    }

    void Update()
    {
    }

    private void refreshView()
    {
    }

    /// <summary>
    /// Does nothing until initData has supplied a record, so a click before set-up raises no event.
    /// Otherwise it passes the same record to the evItemSelect subscribers.
    /// </summary>
    public void OnItemSelect()
    {
        if (object.ReferenceEquals(_data, null))
        {
            return;
        }
        if (evItemSelect != null)
        {
            evItemSelect(_data);
        }
    }

    public void refresh()
    {
        refreshView();
    }
}
