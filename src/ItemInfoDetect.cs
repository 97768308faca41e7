using UnityEngine;

/// <summary>
/// アイテム情報クラス
/// CStatus.cs から分離するために新規作成
/// </summary>
public class ItemInfoDetect : ItemInfo {
    /// <summary>指輪：右 藁人形の数</summary>
    [SerializeField]
    private int _rupe;

    public ItemInfoDetect()
    {
    }

	/// <summary>指輪：右 藁人形の数</summary>
	public int Rupe 	
	{
        get { return _rupe; }
        // Negative values are clamped to 0, so the count never goes below zero through this
        // setter.
        set {
            _rupe = value;
            if (_rupe < 0)
                _rupe = 0;
        }
	} 

    /// <summary>
    /// ItemInfo内部データクリア処理
    /// 新規追加したルペ数もクリアする
    /// </summary>
    public override void clearData()
    {
        base.clearData();
        _rupe = 0;
    }
}
