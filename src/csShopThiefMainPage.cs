/*
 * Shop main menu: Awake sets the subtitle from the SH000024 string after base Awake, and each
 * button handler either goes back a scene or opens a list popup; the HP handler only writes a
 * debug log.
 */
using UnityEngine;


//--------------------------------------------------------------------------------
/// <summary>
/// ショップ メイン画面
/// </summary>
//--------------------------------------------------------------------------------
public class csShopThiefMainPage : csFullSCComponentBase
{
    [SerializeField]
    private UILabel subtitleLabel;

    //=========================================================================
    protected virtual void Awake()
    {
        base.Awake();


        subtitleLabel.text = csGameManager.GetString("SH000024");

    }
    
    //=========================================================================
    public void OnBack()
    {
        GM.MovePrevScene();
    }
    
    //=========================================================================
    public void OnCoins()
    {
        csCoinListPopup.createInstanceFromPrefab();
    }
    
    //=========================================================================
    public void OnHP()
    {
        MyDebug.Log("HP");
    }
    
    //=========================================================================
    public void OnPerfect()
    {
        csPerfectItemListPopup.createInstanceFromPrefab();
    }
    
    //=========================================================================
    public void OnBeginner()
    {
        // Reads the id list text stored under this key as spelled and opens the perfect-item list
        // with it and a null first argument; OnPerfect opens the same popup with no arguments.
        string itemIdsText = GM.StrMgr.KeyItems.getString("begineer_item_coin_ids");
        csPerfectItemListPopup.createInstanceFromPrefab(null, itemIdsText);
    }
}
