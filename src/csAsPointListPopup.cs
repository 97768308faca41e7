/*
 * Loads the point-list shop popup prefab, gives it the close callback, and sets its panel one
 * depth above the current foreground popup. Its slot filler binds each item slot to the point list
 * by index. Slots past the end of the list get a null info. Every slot gets evBuyCoin from the
 * base class as its tap handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class csAsPointListPopup : csCoinListBase
{
    public static csAsPointListPopup createInstanceFromPrefab(ClosePopup ev = null)
    {
        csAsPointListPopup component = csAssistFunc.LoadTargetProjectPrefab<csAsPointListPopup>(C.MAINROOT(), "Shop", "PointListPopup");
        if (component != null)
        {
            component.setData(ev);
        }

        int depth = csPopup.getForegroundDepth();
        UIPanel panel = component.GetComponent<UIPanel>();
        panel.depth = depth + 1;

        return component;
    }

    protected override void setCoinDataToItem()
    {
        List<csCoinInfo> points = GM.StrMgr.Coin.getPointList();
        for (int i = 0; i < _items.Length; i++)
        {
            csCoinListItem item = _items[i];
            if (i < points.Count)
            {
                item.setCoinInfo(points[i], evBuyCoin);
            }
            else
            {
                item.setCoinInfo(null, evBuyCoin);
            }
        }
    }
}
