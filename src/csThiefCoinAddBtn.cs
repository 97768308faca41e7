/*
 * Opens the coin list popup, passing null to its factory.
 */
using UnityEngine;

public class csThiefCoinAddBtn : MonoBehaviour {
    public void OnShowCoinPop()
    {
        csCoinListPopup.createInstanceFromPrefab(null);
    }
}
