/// <summary>
/// Uses the SceneInitType from the incoming swap data as the starting tab, and initializes the shop
/// page with it for projects other than THIEF and SUMATORI.
/// </summary>
public class csShop : csSceneBase
{
	public enum ShopPageTab
	{
		Gem,
		Item,
		ItemDetail,
		ItemPackage,
	}
    private ShopPageTab _initTab;

    private csSceneSwapData _swapData;

    protected override void Awake()
    {
        base.Awake();

        _swapData = GM.CheckSwapData<csSceneSwapData>();
        if (_swapData != null)
        {
            // Without swap data, _initTab keeps its default, Gem.
            _initTab = (ShopPageTab)_swapData.SceneInitType;
        }

        if(C.kPROJECT != C.PROJECT.THIEF) {
			if(C.kPROJECT != C.PROJECT.SUMATORI) {
				csShopPage page = ObjectPage.GetComponent<csShopPage>();
				page.Init(_initTab);
			}
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }
}
