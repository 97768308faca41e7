using UnityEngine;

/// <summary>
/// Ticket repair with coins, opened from the money edition's header: asks to restore tickets with
/// the coins in hand; Add raises evComplete.
/// </summary>
public class csCoinToHpFromShopPopup : csHpChargePopupBase
{
	protected override string Message()
	{
		return csGameManager.GetString("IT000002") + "\n" + _coin;
	}
}
