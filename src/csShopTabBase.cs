/*
 * Base for shop tabs: holds the csShopPage that owns the tab and offers empty virtual Remove and
 * Reload hooks. Start fetches the shared csGameManager into GM when it isn't already set, then
 * starts DelayReload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


//--------------------------------------------------------------------------------
/// <summary>
/// ショップ＞各 タブ ベース
/// </summary>
//--------------------------------------------------------------------------------
public class csShopTabBase : MonoBehaviour
{
    //=========================================================================
    // Variable.
    //=========================================================================
    protected csGameManager GM;



    [SerializeField]
    private csShopPage _shopPage;


    //=========================================================================
    // Property.
    //=========================================================================
    public csShopPage ShopPage
    {
        get { return _shopPage;	}
    }

    //=========================================================================
    protected virtual void	Start()
    {		
        // GM is looked up once and kept for derived tabs.
        if (GM == null)
        {
            GM = SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>();
        }
        
        StartCoroutine(DelayReload());
    }
    
    //=========================================================================
	private	IEnumerator	DelayReload()
    {
        // 初期設定ではレイアウトが崩れる可能性があるので、リロードしてみる.
        yield return null;

        // Called one frame after Start, never from inside Start itself.
        Reload();
    }
    
    //=========================================================================
    public	virtual		void	Remove()
    {
    }
    
    //=========================================================================
    public	virtual		void	Reload()
    {
    }
}
